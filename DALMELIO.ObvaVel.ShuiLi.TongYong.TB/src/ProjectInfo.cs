using DALMELIO.Framework;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// 第一步封装类类
    /// </summary>
    public class ProjectInfo : NotifyModel
    {
        private string _项目名称;

        /// <summary>
        /// 项目名称
        /// </summary>
        public string 项目名称
        {
            get { return _项目名称; }
            set
            {
                if (string.Equals(_项目名称, value, System.StringComparison.Ordinal))
                    return;
                _项目名称 = value;
                RaisePropertyChanged("项目名称");
            }
        }
        private string _项目编号;

        /// <summary>
        /// 项目编号
        /// </summary>
        public string 项目编号
        {
            get { return _项目编号; }
            set
            {
                if (string.Equals(_项目编号, value, System.StringComparison.Ordinal))
                    return;
                _项目编号 = value;
                RaisePropertyChanged("项目编号");
            }
        }
        private string _标段名称;

        /// <summary>
        /// 标段名称
        /// </summary>
        public string 标段名称
        {
            get { return _标段名称; }
            set
            {
                if (string.Equals(_标段名称, value, System.StringComparison.Ordinal))
                    return;
                _标段名称 = value;
                RaisePropertyChanged("标段名称");
            }
        }
        private string _标段编号;
        /// <summary>
        /// 标段编号
        /// </summary>
        public string 标段编号
        {
            get { return _标段编号; }
            set
            {
                if (string.Equals(_标段编号, value, System.StringComparison.Ordinal))
                    return;
                _标段编号 = value;
                RaisePropertyChanged("标段编号");
            }
        }
        private string _项目类型;

        /// <summary>
        /// 项目类型
        /// </summary>
        public string 项目类型
        {
            get { return _项目类型; }
            set
            {
                if (string.Equals(_项目类型, value, System.StringComparison.Ordinal))
                    return;
                _项目类型 = value;
                RaisePropertyChanged("项目类型");
            }
        }
        private string _报价方式;

        /// <summary>
        /// 报价方式
        /// </summary>
        public string 报价方式
        {
            get { return _报价方式; }
            set
            {
                if (string.Equals(_报价方式, value, System.StringComparison.Ordinal))
                    return;
                _报价方式 = value;
                RaisePropertyChanged("报价方式");
            }
        }
        private string _技术标是否暗标;

        /// <summary>
        /// 技术标是否暗标
        /// </summary>
        public string 技术标是否暗标
        {
            get { return _技术标是否暗标; }
            set
            {
                if (string.Equals(_技术标是否暗标, value, System.StringComparison.Ordinal))
                    return;
                _技术标是否暗标 = value;
                RaisePropertyChanged("技术标是否暗标");
            }
        }
        private string _是否接受联合体投标;
        /// <summary>
        /// 是否接受联合体投标
        /// </summary>
        public string 是否接受联合体投标
        {
            get { return _是否接受联合体投标; }
            set
            {
                if (string.Equals(_是否接受联合体投标, value, System.StringComparison.Ordinal))
                    return;
                _是否接受联合体投标 = value;
                RaisePropertyChanged("是否接受联合体投标");
            }
        }
        private string _评标办法;
        /// <summary>
        /// 评标办法
        /// </summary>
        public string 评标办法
        {
            get { return _评标办法; }
            set
            {
                if (string.Equals(_评标办法, value, System.StringComparison.Ordinal))
                    return;
                _评标办法 = value;
                RaisePropertyChanged("评标办法");
            }
        }
        private string _招标人名称;
        /// <summary>
        /// 招标人名称
        /// </summary>
        public string 招标人名称
        {
            get { return _招标人名称; }
            set
            {
                if (string.Equals(_招标人名称, value, System.StringComparison.Ordinal))
                    return;
                _招标人名称 = value;
                RaisePropertyChanged("招标人名称");
            }
        }
        private string _招标代理名称;
        /// <summary>
        /// 招标代理名称
        /// </summary>
        public string 招标代理名称
        {
            get { return _招标代理名称; }
            set
            {
                if (string.Equals(_招标代理名称, value, System.StringComparison.Ordinal))
                    return;
                _招标代理名称 = value;
                RaisePropertyChanged("招标代理名称");
            }
        }
        private string _投标单位名称;
        /// <summary>
        /// 投标单位名称
        /// </summary>
        public string 投标单位名称
        {
            get { return _投标单位名称; }
            set
            {
                if (string.Equals(_投标单位名称, value, System.StringComparison.Ordinal))
                    return;
                _投标单位名称 = value;
                RaisePropertyChanged("投标单位名称");
            }
        }
        private string _是否联合体投标;
        /// <summary>
        /// 是否联合体投标
        /// </summary>
        public string 是否联合体投标
        {
            get { return _是否联合体投标; }
            set
            {
                if (string.Equals(_是否联合体投标, value, System.StringComparison.Ordinal))
                    return;
                _是否联合体投标 = value;
                RaisePropertyChanged("是否联合体投标");
            }
        }
        private string _确定中标候选人方式;
        /// <summary>
        /// 确定中标候选人方式
        /// </summary>
        public string 确定中标候选人方式
        {
            get { return _确定中标候选人方式; }
            set
            {
                if (string.Equals(_确定中标候选人方式, value, System.StringComparison.Ordinal))
                    return;
                _确定中标候选人方式 = value;
                RaisePropertyChanged("确定中标候选人方式");
            }
        }
        private string _推荐候选人家数;
        /// <summary>
        /// 推荐候选人家数
        /// </summary>
        public string 推荐候选人家数
        {
            get { return _推荐候选人家数; }
            set
            {
                if (string.Equals(_推荐候选人家数, value, System.StringComparison.Ordinal))
                    return;
                _推荐候选人家数 = value;
                RaisePropertyChanged("推荐候选人家数");
            }
        }
    }
}
