using DALMELIO.Framework;
using System.Collections.ObjectModel;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// 第二步封装类类
    /// </summary>
    public class EvaluationSettingInfo : NotifyModel
    {
        private string _设置最高限价;
        /// <summary>
        /// 设置最高限价
        /// </summary>
        public string 设置最高限价
        {
            get { return _设置最高限价; }
            set
            {
                if (string.Equals(_设置最高限价, value, System.StringComparison.Ordinal))
                    return;
                _设置最高限价 = value;
                RaisePropertyChanged("设置最高限价");
            }
        }
        private string _费率模式最高限价;
        /// <summary>
        /// 费率模式最高限价
        /// </summary>
        public string 费率模式最高限价
        {
            get { return _费率模式最高限价; }
            set
            {
                if (string.Equals(_费率模式最高限价, value, System.StringComparison.Ordinal))
                    return;
                _费率模式最高限价 = value;
                RaisePropertyChanged("费率模式最高限价");
            }
        }
        private string _最高限价;
        /// <summary>
        /// 最高限价
        /// </summary>
        public string 最高限价
        {
            get { return _最高限价; }
            set
            {
                if (string.Equals(_最高限价, value, System.StringComparison.Ordinal))
                    return;
                _最高限价 = value;
                RaisePropertyChanged("最高限价");
            }
        }
        private string _评审项评分是否采用百分制;
        /// <summary>
        /// 评审项评分是否采用百分制
        /// </summary>
        public string 评审项评分是否采用百分制
        {
            get { return _评审项评分是否采用百分制; }
            set
            {
                if (string.Equals(_评审项评分是否采用百分制, value, System.StringComparison.Ordinal))
                    return;
                _评审项评分是否采用百分制 = value;
                RaisePropertyChanged("评审项评分是否采用百分制");
            }
        }
        private string _分值列头;
        /// <summary>
        /// 分值列头
        /// </summary>
        public string 分值列头
        {
            get { return _分值列头; }
            set
            {
                if (string.Equals(_分值列头, value, System.StringComparison.Ordinal))
                    return;
                _分值列头 = value;
                RaisePropertyChanged("分值列头");
            }
        }
        private string _计算价取值方法;
        /// <summary>
        /// 计算价取值方法
        /// </summary>
        public string 计算价取值方法
        {
            get { return _计算价取值方法; }
            set
            {
                if (string.Equals(_计算价取值方法, value, System.StringComparison.Ordinal))
                    return;
                _计算价取值方法 = value;
                RaisePropertyChanged("计算价取值方法");
            }
        }
        private string _计算规则 = "系统内置计算规则";
        /// <summary>
        /// 计算规则
        /// </summary>
        public string 计算规则
        {
            get { return _计算规则; }
            set
            {
                if (string.Equals(_计算规则, value, System.StringComparison.Ordinal))
                    return;
                _计算规则 = value;
                RaisePropertyChanged("计算规则");
            }
        }
        private string _其他内容;
        /// <summary>
        /// 其他内容
        /// </summary>
        public string 其他内容
        {
            get { return _其他内容; }
            set
            {
                if (string.Equals(_其他内容, value, System.StringComparison.Ordinal))
                    return;
                _其他内容 = value;
                RaisePropertyChanged("其他内容");
            }
        }

        private string _计算价下浮率;
        /// <summary>
        /// 计算价下浮率
        /// </summary>
        public string 计算价下浮率
        {
            get { return _计算价下浮率; }
            set
            {
                if (string.Equals(_计算价下浮率, value, System.StringComparison.Ordinal))
                    return;
                _计算价下浮率 = value;
                RaisePropertyChanged("计算价下浮率");
            }
        }
        private string _上浮扣分;
        /// <summary>
        /// 上浮扣分
        /// </summary>
        public string 上浮扣分
        {
            get { return _上浮扣分; }
            set
            {
                if (string.Equals(_上浮扣分, value, System.StringComparison.Ordinal))
                    return;
                _上浮扣分 = value;
                RaisePropertyChanged("上浮扣分");
            }
        }
        private string _下浮扣分;
        /// <summary>
        /// 下浮扣分
        /// </summary>
        public string 下浮扣分
        {
            get { return _下浮扣分; }
            set
            {
                if (string.Equals(_下浮扣分, value, System.StringComparison.Ordinal))
                    return;
                _下浮扣分 = value;
                RaisePropertyChanged("下浮扣分");
            }
        }
        private ObservableCollection<RuleSetting> _评委打分汇总规则设置;
        /// <summary>
        /// 评委打分汇总规则设置
        /// </summary>
        public ObservableCollection<RuleSetting> 评委打分汇总规则设置
        {
            get { return _评委打分汇总规则设置; }
            set
            {
                if (Equals(_评委打分汇总规则设置, value))
                    return;
                _评委打分汇总规则设置 = value;
                RaisePropertyChanged("评委打分汇总规则设置");
            }
        }
        private ObservableCollection<RuleSetting2> _平均值计算规则设置;
        /// <summary>
        /// 平均值计算规则设置
        /// </summary>
        public ObservableCollection<RuleSetting2> 平均值计算规则设置
        {
            get { return _平均值计算规则设置; }
            set
            {
                if (Equals(_平均值计算规则设置, value))
                    return;
                _平均值计算规则设置 = value;
                RaisePropertyChanged("平均值计算规则设置");
            }
        }
    }
    public class RuleSetting2 : NotifyModel
    {
        private string _下区间;
        /// <summary>
        /// 下区间
        /// </summary>
        public string 下区间
        {
            get { return _下区间; }
            set
            {
                if (string.Equals(_下区间, value, System.StringComparison.Ordinal))
                    return;
                _下区间 = value;
                RaisePropertyChanged("下区间");
            }
        }
        private string _上区间;
        /// <summary>
        /// 上区间
        /// </summary>
        public string 上区间
        {
            get { return _上区间; }
            set
            {
                if (string.Equals(_上区间, value, System.StringComparison.Ordinal))
                    return;
                _上区间 = value;
                RaisePropertyChanged("上区间");
            }
        }
        private string _去掉最高数目;
        /// <summary>
        /// 去掉最高数目
        /// </summary>
        public string 去掉最高数目
        {
            get { return _去掉最高数目; }
            set
            {
                if (string.Equals(_去掉最高数目, value, System.StringComparison.Ordinal))
                    return;
                _去掉最高数目 = value;
                RaisePropertyChanged("去掉最高数目");
            }
        }
        private string _去掉最低数目;
        /// <summary>
        /// 去掉最低数目
        /// </summary>
        public string 去掉最低数目
        {
            get { return _去掉最低数目; }
            set
            {
                if (string.Equals(_去掉最低数目, value, System.StringComparison.Ordinal))
                    return;
                _去掉最低数目 = value;
                RaisePropertyChanged("去掉最低数目");
            }
        }

        private bool _第一条;
        /// <summary>
        /// 是否为第一条
        /// </summary>
        public bool 第一条
        {
            get { return _第一条; }
            set
            {
                if (_第一条 == value)
                    return;
                _第一条 = value;
                RaisePropertyChanged("最后一条");
                RaisePropertyChanged("非最后一条");
                RaisePropertyChanged("第一条");
            }
        }

        /// <summary>
        /// 控制是否删除按钮可用,对应中间条目是否可用
        /// </summary>
        public bool 中间条目
        {
            get { return CanDelete; }
        }

        /// <summary>
        /// 最后一条
        /// </summary>
        public bool 最后一条
        {
            get { return !CanDelete && !第一条; }
        }
        /// <summary>
        /// 非最后一条
        /// </summary>
        public bool 非最后一条
        {
            get { return !最后一条; }
        }

        private bool _canDelete;
        /// <summary>
        /// 是否可删除
        /// </summary>
        public bool CanDelete
        {
            get { return _canDelete; }
            set
            {
                if (_canDelete == value)
                    return;
                _canDelete = value;
                RaisePropertyChanged("中间条目");
                RaisePropertyChanged("最后一条");
                RaisePropertyChanged("非最后一条");
                RaisePropertyChanged("CanDelete");
            }
        }
    }
    public class RuleSetting : NotifyModel
    {
        private string _下区间;
        /// <summary>
        /// 下区间
        /// </summary>
        public string 下区间
        {
            get { return _下区间; }
            set
            {
                if (string.Equals(_下区间, value, System.StringComparison.Ordinal))
                    return;
                _下区间 = value;
                RaisePropertyChanged("下区间");
            }
        }
        private string _上区间;
        /// <summary>
        /// 上区间
        /// </summary>
        public string 上区间
        {
            get { return _上区间; }
            set
            {
                if (string.Equals(_上区间, value, System.StringComparison.Ordinal))
                    return;
                _上区间 = value;
                RaisePropertyChanged("上区间");
            }
        }
        private string _去掉最高数目;
        /// <summary>
        /// 去掉最高数目
        /// </summary>
        public string 去掉最高数目
        {
            get { return _去掉最高数目; }
            set
            {
                if (string.Equals(_去掉最高数目, value, System.StringComparison.Ordinal))
                    return;
                _去掉最高数目 = value;
                RaisePropertyChanged("去掉最高数目");
            }
        }
        private string _去掉最低数目;
        /// <summary>
        /// 去掉最低数目
        /// </summary>
        public string 去掉最低数目
        {
            get { return _去掉最低数目; }
            set
            {
                if (string.Equals(_去掉最低数目, value, System.StringComparison.Ordinal))
                    return;
                _去掉最低数目 = value;
                RaisePropertyChanged("去掉最低数目");
            }
        }

        private bool _第一条;
        /// <summary>
        /// 是否为第一条
        /// </summary>
        public bool 第一条
        {
            get { return _第一条; }
            set
            {
                if (_第一条 == value)
                    return;
                _第一条 = value;
                RaisePropertyChanged("最后一条");
                RaisePropertyChanged("非最后一条");
                RaisePropertyChanged("第一条");
            }
        }

        /// <summary>
        /// 控制是否删除按钮可用,对应中间条目是否可用
        /// </summary>
        public bool 中间条目
        {
            get { return CanDelete; }
        }

        /// <summary>
        /// 最后一条
        /// </summary>
        public bool 最后一条
        {
            get { return !CanDelete && !第一条; }
        }
        /// <summary>
        /// 非最后一条
        /// </summary>
        public bool 非最后一条
        {
            get { return !最后一条; }
        }

        private bool _canDelete;
        /// <summary>
        /// 是否可删除
        /// </summary>
        public bool CanDelete
        {
            get { return _canDelete; }
            set
            {
                if (_canDelete == value)
                    return;
                _canDelete = value;
                RaisePropertyChanged("中间条目");
                RaisePropertyChanged("最后一条");
                RaisePropertyChanged("非最后一条");
                RaisePropertyChanged("CanDelete");
            }
        }
    }
}
