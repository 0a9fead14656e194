/*
 * Backs the evaluation settings page. EvaluationSettingPageModel exposes fields of
 * DataModel<Model>.Current.参数设置信息 as bindable properties and reads and writes that shared model
 * directly, so apart from DataSource it keeps no copy of its own. It also derives visibilities and
 * labels from those values and from 项目信息. Each setter ignores an unchanged value, writes through,
 * then raises change notifications for the derived properties that read it, so dependent controls
 * refresh together. On load the page calls InitDataSource to pick the step list for the current
 * 评标办法 and adjusts two grid columns, and a ListBox hands wheel scrolling to its ancestors.
 */
using DALMELIO.Framework;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    class EvaluationSettingPageModel : WpfPageModel
    {
        /// <summary>
        /// 是否设置最高限价
        /// </summary>
        public string 设置最高限价
        {
            get
            {
                return DataModel<Model>.Current.参数设置信息.设置最高限价;
            }
            set
            {
                // Ordinal comparison treats null and null as equal, so assigning the same text
                // again raises nothing.
                if (string.Equals(设置最高限价, value, StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.参数设置信息.设置最高限价 = value;
                // Both quote visibilities read 设置最高限价, so they are notified with it. For example,
                // switching from "否" to "是" while 报价方式 is "金额报价" turns 金额报价是否显示 from Collapsed to
                // Visible.
                RaisePropertyChanged("金额报价是否显示");
                RaisePropertyChanged("费率报价是否显示");
                RaisePropertyChanged("设置最高限价");
            }
        }

        /// <summary>
        /// 金额报价是否显示
        /// </summary>
        public Visibility 金额报价是否显示
        {
            get
            {
                // Visible only when the cap flag is exactly "是" and the quote mode is exactly
                // "金额报价". Any other text, including null, collapses it.
                if (设置最高限价 != "是" || DataModel<Model>.Current.项目信息.报价方式 != "金额报价")
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// 费率报价是否显示
        /// </summary>
        public Visibility 费率报价是否显示
        {
            get
            {
                // Mirror of 金额报价是否显示 for "费率报价". At most one of the two is Visible at a time,
                // because 报价方式 cannot equal both strings.
                if (设置最高限价 != "是" || DataModel<Model>.Current.项目信息.报价方式 != "费率报价")
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// 费率模式最高限价
        /// </summary>
        public string 费率模式最高限价
        {
            get
            {
                return DataModel<Model>.Current.参数设置信息.费率模式最高限价;
            }
            set
            {
                if (string.Equals(费率模式最高限价, value, StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.参数设置信息.费率模式最高限价 = value;
                RaisePropertyChanged("费率模式最高限价");
            }
        }

        /// <summary>
        /// 最高限价
        /// </summary>
        public string 最高限价
        {
            get
            {
                return DataModel<Model>.Current.参数设置信息.最高限价;
            }
            set
            {
                if (string.Equals(最高限价, value, StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.参数设置信息.最高限价 = value;
                // 大写最高限价 is computed from 最高限价 on every read, so it must be notified here or its
                // bound text would show the old amount.
                RaisePropertyChanged("大写最高限价");
                RaisePropertyChanged("最高限价");
            }
        }

        /// <summary>
        /// 大写最高限价
        /// </summary>
        public string 大写最高限价
        {
            // Puts whatever EcanRMB.CmycurD returns for the current 最高限价 text between full-width
            // brackets, after a "大写:" prefix. Nothing is cached.
            get { return "（大写:" + EcanRMB.CmycurD(this.最高限价) + "）"; }
        }

        /// <summary>
        /// 报价方式单位
        /// </summary>
        public string 报价方式单位
        {
            get
            {
                // Returns "%" for every mode other than an exact "金额报价", including "费率报价", empty
                // and null. Returns "元" only for "金额报价".
                if (DataModel<Model>.Current.项目信息.报价方式 != "金额报价")
                {
                    return "%";
                }
                return "元";
            }
        }

        /// <summary>
        /// 评审项评分是否采用百分制
        /// </summary>
        public string 评审项评分是否采用百分制
        {
            get { return DataModel<Model>.Current.参数设置信息.评审项评分是否采用百分制; }
            set
            {
                // Changing this flag does not touch 分值列头 or the grid header, which Page_Loaded
                // sets from this flag only when the page loads.
                if (string.Equals(评审项评分是否采用百分制, value, StringComparison.Ordinal)) return;
                DataModel<Model>.Current.参数设置信息.评审项评分是否采用百分制 = value;
                RaisePropertyChanged("评审项评分是否采用百分制");
            }
        }

        /// <summary>
        /// 分值列头
        /// </summary>
        public string 分值列头
        {
            get { return DataModel<Model>.Current.参数设置信息.分值列头; }
            set
            {
                if (string.Equals(分值列头, value, StringComparison.Ordinal)) return;
                DataModel<Model>.Current.参数设置信息.分值列头 = value;
                RaisePropertyChanged("分值列头");
            }
        }

        /// <summary>
        /// 报价计算规则
        /// </summary>
        public string 计算规则
        {
            get
            {
                return DataModel<Model>.Current.参数设置信息.计算规则;
            }
            set
            {
                if (string.Equals(计算规则, value, StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.参数设置信息.计算规则 = value;

                // All three rule-area visibilities depend on 计算规则, so each is re-read after it
                // changes. For example, choosing "其他" collapses the built-in and average areas and
                // shows the free-text one.
                RaisePropertyChanged("平均值计算规则可见性");
                RaisePropertyChanged("系统内置计算规则可见性");
                RaisePropertyChanged("计算规则其他可见性");
                RaisePropertyChanged("计算规则");
            }
        }

        /// <summary>
        /// 其他计算规则输入框
        /// </summary>
        public string 其他内容
        {
            get
            {
                return DataModel<Model>.Current.参数设置信息.其他内容;
            }
            set
            {
                if (string.Equals(其他内容, value, StringComparison.Ordinal))
                {
                    return;
                }

                DataModel<Model>.Current.参数设置信息.其他内容 = value;
                RaisePropertyChanged("其他内容");
            }
        }

        /// <summary>
        /// 计算价取值方法
        /// </summary>
        public string 计算价取值方法
        {
            get
            {
                return DataModel<Model>.Current.参数设置信息.计算价取值方法;
            }
            set
            {
                if (string.Equals(计算价取值方法, value, StringComparison.Ordinal))
                {
                    return;
                }

                DataModel<Model>.Current.参数设置信息.计算价取值方法 = value;

                // Only the average-rule area reads 计算价取值方法, so it is the only derived property
                // notified here.
                RaisePropertyChanged("平均值计算规则可见性");
                RaisePropertyChanged("计算价取值方法");
            }
        }

        /// <summary>
        /// 计算价下浮率
        /// </summary>
        public string 计算价下浮率
        {
            get
            {
                return DataModel<Model>.Current.参数设置信息.计算价下浮率;
            }
            set
            {
                if (string.Equals(计算价下浮率, value, StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.参数设置信息.计算价下浮率 = value;
                RaisePropertyChanged("计算价下浮率");
            }
        }

        /// <summary>
        /// 上浮扣分
        /// </summary>
        public string 上浮扣分
        {
            get
            {
                return DataModel<Model>.Current.参数设置信息.上浮扣分;
            }
            set
            {
                if (string.Equals(上浮扣分, value, StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.参数设置信息.上浮扣分 = value;
                RaisePropertyChanged("上浮扣分");
            }
        }

        /// <summary>
        /// 下浮扣分
        /// </summary>
        public string 下浮扣分
        {
            get
            {
                return DataModel<Model>.Current.参数设置信息.下浮扣分;
            }
            set
            {
                if (string.Equals(下浮扣分, value, StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.参数设置信息.下浮扣分 = value;
                RaisePropertyChanged("下浮扣分");
            }
        }

        /// <summary>
        /// 投标报价设置可见性
        /// </summary>
        public string 投标报价设置可见性
        {
            get
            {
                // Returns text rather than a Visibility value. When bound to a Visibility
                // property, WPF converts "Collapsed" or "Visible" to the enum. Any 评标办法 other than
                // exactly "综合评估法" collapses the area.
                if (DataModel<Model>.Current.项目信息.评标办法 != "综合评估法") return "Collapsed";
                else return "Visible";
            }
            set
            {
                // The setter stores nothing. A differing value only makes bindings re-read the
                // getter, which follows 评标办法.
                if (string.Equals(投标报价设置可见性, value, StringComparison.Ordinal)) return;
                RaisePropertyChanged("投标报价设置可见性");
            }
        }

        /// <summary>
        /// 平均值可见性
        /// </summary>
        public Visibility 平均值计算规则可见性
        {
            get
            {
                // Both conditions must hold: 计算价取值方法 is "采用平均值作为计算价" and 计算规则 is "系统内置计算规则". With
                // the built-in rule but another method, only 系统内置计算规则可见性 is Visible.
                if (计算价取值方法 != "采用平均值作为计算价" ||
                    计算规则 != "系统内置计算规则")
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// 系统内置规则可见性
        /// </summary>
        public Visibility 系统内置计算规则可见性
        {
            get
            {
                if (计算规则 != "系统内置计算规则")
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// 计算规则其他可见性
        /// </summary>
        public Visibility 计算规则其他可见性
        {
            get
            {
                if (计算规则 != "其他")
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }


        /// <summary>
        /// 评审项数据源
        /// </summary>
        private ObservableCollection<ScoresComposition> _dataSource;
        /// <summary>
        /// Unlike the other properties, this one keeps its own field. InitDataSource fills it with
        /// a collection held by DataModel&lt;Model&gt;.Current.评标办法, so both refer to the same
        /// instance and item edits show up in that model's list.
        /// </summary>
        public ObservableCollection<ScoresComposition> DataSource
        {
            get { return _dataSource; }
            set
            {
                // ObservableCollection does not override Equals, so this compares references and
                // only assigning a different instance raises DataSource.
                if (Equals(_dataSource, value)) return;
                _dataSource = value;
                RaisePropertyChanged("DataSource");
            }
        }

        /// <summary>
        /// 评委打分及汇总规则设置
        /// </summary>
        public ObservableCollection<RuleSetting> 评委打分汇总规则设置
        {
            get { return DataModel<Model>.Current.参数设置信息.评委打分汇总规则设置; }
            set
            {
                // Only replacing the collection in 参数设置信息 notifies here. Adding or removing rows
                // is reported by the collection itself.
                if (Equals(DataModel<Model>.Current.参数设置信息.评委打分汇总规则设置, value)) return;
                DataModel<Model>.Current.参数设置信息.评委打分汇总规则设置 = value;
                RaisePropertyChanged("评委打分汇总规则设置");
            }
        }

        /// <summary>
        /// 平均值计算规则设置
        /// </summary>
        public ObservableCollection<RuleSetting2> 平均值计算规则设置
        {
            get { return DataModel<Model>.Current.参数设置信息.平均值计算规则设置; }
            set
            {
                if (Equals(DataModel<Model>.Current.参数设置信息.平均值计算规则设置, value)) return;
                DataModel<Model>.Current.参数设置信息.平均值计算规则设置 = value;
                RaisePropertyChanged("平均值计算规则设置");
            }
        }


        public void InitDataSource()
        {
            // Any 评标办法 other than exactly "综合评估法", including null, selects 经评审的最低投标价法评审步骤.
            DataSource = DataModel<Model>.Current.项目信息.评标办法 == "综合评估法" ? DataModel<Model>.Current.评标办法.综合评估法评审步骤 : DataModel<Model>.Current.评标办法.经评审的最低投标价法评审步骤;
        }

        public override int SumErrorCount()
        {
            // Always reports zero errors for this page model.
            return 0;
        }
    }


    /// <summary>
    /// EvaluationSettingPage.xaml 的交互逻辑
    /// </summary>
    public partial class EvaluationSettingPage : DALMELIO.Framework.Page
    {
        public EvaluationSettingPage()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Columns are addressed by position, so reordering the grid's columns changes which
            // ones these lines affect. Column 4 is shown only for "综合评估法".
            try
            {
                //根据不同评标办法 加载相对应的数据源
                dtlist.Columns[4].Visibility = DataModel<Model>.Current.项目信息.评标办法 == "综合评估法" ? Visibility.Visible : Visibility.Hidden;

                // With any other DataContext, the step list and the score header are left as they
                // were.
                var config = DataContext as EvaluationSettingPageModel;
                if (config != null)
                {
                    config.InitDataSource();
                    // "是" gives the header "分值（%）", and any other value, null included, gives
                    // "分值（分）". The header is set only here, so a later change to the flag shows
                    // only after the page loads again.
                    dtlist.Columns[5].Header = (config.评审项评分是否采用百分制 == "是") ? "分值（%）" : "分值（分）";
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a load error leaves the page on screen in
                // whatever state it reached.
                ServiceManager.LoggerFacade.Error(ex);
            }
        }
        
        /// <summary>
        /// listbox 滚轮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // Marking the preview handled stops the ListBox's own scrolling. The copy of the
                // wheel event raised on the ListBox then bubbles from it to its ancestors, so an
                // enclosing scroller moves instead.
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = UIElement.MouseWheelEvent,
                    Source = sender
                };
                (sender as ListBox).RaiseEvent(eventArg);
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
            }
        }
    }
}
