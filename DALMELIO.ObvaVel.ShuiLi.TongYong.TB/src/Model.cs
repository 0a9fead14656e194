/*
 * Holds the bid project's data and the change-aware item types it is built from. Model gathers
 * project info, evaluation settings, the bid-opening table, the evaluation method, the two
 * template trees and the bill list. Module.SyncZBData fills the first four from the tender
 * package, and InitWorkBench hands 商务标 and 技术标 to template pages. BQItem and Evaluation share one
 * setter pattern: compare with the stored value, return early when equal, otherwise store and
 * raise PropertyChanged under the property's name. Any data change reported by the base model
 * clears the 是否已转换 flag.
 */
using DALMELIO.Framework;
using System.Collections.ObjectModel;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    public class Model : DataModel<Model>
    {
        public Model():base()
        {
            // 是否已转换 comes from the base model. Clearing it on every DataChanged disables Module's
            // 生成投标书 and 查看标书 tools, which require it to be true, until something sets it again.
            DataChanged += d => 是否已转换 = false;
        }
        /// <summary>
        /// 项目信息
        /// </summary>
        public ProjectInfo 项目信息 { get; set; }
        /// <summary>
        /// 评审要求
        /// </summary>
        public EvaluationSettingInfo 参数设置信息 { get; set; }

        /// <summary>
        /// SyncZBData writes the bid name into element 0's 列内容, so the table taken from the tender
        /// data needs at least one row or the sync throws.
        /// </summary>
        public ObservableCollection<BidOpening> 开标一览表 { get; set; }

        /// <summary>
        /// 评标办法
        /// </summary>
        public Evaluation 评标办法 { get; set; }

        /// <summary>
        /// 商务标模板
        /// </summary>
        public ObservableCollection<TemplateNode> 商务标 { get; set; }
        /// <summary>
        /// 技术标模板
        /// </summary>
        public ObservableCollection<TemplateNode> 技术标 { get; set; }
        /// <summary>
        /// 投标清单列表
        /// </summary>
        public ObservableCollection<BQItem> 投标清单 { get; set; }
    }

    /// <summary>
    /// One row of 投标清单. Each property raises PropertyChanged only when the value really changes, so
    /// bound views are not refreshed when the same value is assigned again.
    /// </summary>
    public class BQItem : NotifyModel
    {
        private string _类型;
        /// <summary>
        /// 类型
        /// </summary>
        public string 类型
        {
            get
            {
                return _类型;
            }
            set
            {
                // Ordinal comparison is case-sensitive and culture-free. Changing "abc" to "ABC"
                // raises a notification, while assigning null over null returns early.
                if (string.Equals(this._类型, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this._类型 = value;
                // The literal must match the property name exactly, because bindings listen for
                // this string; renaming the property without updating it silently stops updates.
                this.RaisePropertyChanged("类型");
            }
        }

        private string _名称;
        /// <summary>
        /// 名称
        /// </summary>
        public string 名称
        {
            get
            {
                return _名称;
            }
            set
            {
                if (string.Equals(this._名称, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this._名称 = value;
                this.RaisePropertyChanged("名称");
            }
        }

        private bool _是否需要导入;
        /// <summary>
        /// 是否需要导入 True false
        /// </summary>
        public bool 是否需要导入
        {
            get
            {
                return _是否需要导入;
            }
            set
            {
                // Booleans compare by value, so setting false on a fresh item raises nothing
                // because the field already defaults to false.
                if (_是否需要导入 == value)
                {
                    return;
                }
                this._是否需要导入 = value;
                this.RaisePropertyChanged("是否需要导入");
            }
        }

        private string _ImportFileExt;
        public string ImportFileExt
        {
            get
            {
                return _ImportFileExt;
            }
            set
            {
                if (string.Equals(this._ImportFileExt, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this._ImportFileExt = value;
                this.RaisePropertyChanged("ImportFileExt");
            }
        }

        private string _ImportFileExt2;
        public string ImportFileExt2
        {
            get
            {
                return _ImportFileExt2;
            }
            set
            {
                if (string.Equals(this._ImportFileExt2, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this._ImportFileExt2 = value;
                this.RaisePropertyChanged("ImportFileExt2");
            }
        }

        private bool _IsImported;
        public bool IsImported
        {
            get
            {
                return _IsImported;
            }
            set
            {
                if (_IsImported == value)
                {
                    return;
                }
                this._IsImported = value;
                this.RaisePropertyChanged("IsImported");
            }
        }

        private string _FilePath;
        public string FilePath
        {
            get
            {
                return _FilePath;
            }
            set
            {
                if (string.Equals(this._FilePath, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                this._FilePath = value;
                this.RaisePropertyChanged("FilePath");
            }
        }

    }

    /// <summary>
    /// Evaluation method as read from the tender package. SyncZBData replaces the whole object, so
    /// these lists arrive already filled rather than through these setters one by one.
    /// </summary>
    public class Evaluation : NotifyModel
    {
        private ObservableCollection<ScoresComposition> _综合评估法评审步骤;
        public ObservableCollection<ScoresComposition> 综合评估法评审步骤
        {
            get
            {
                return _综合评估法评审步骤;
            }
            set
            {
                // ObservableCollection does not override Equals, so this is a reference check. A
                // different collection with equal items still notifies, while adding or removing
                // items in the held collection bypasses the setter and is reported only by the
                // collection's own CollectionChanged.
                if (object.Equals(this._综合评估法评审步骤, value))
                {
                    return;
                }
                this._综合评估法评审步骤 = value;
                this.RaisePropertyChanged("综合评估法评审步骤");
            }
        }


        private ObservableCollection<ScoresComposition> _经评审的最低投标价法评审步骤;
        public ObservableCollection<ScoresComposition> 经评审的最低投标价法评审步骤
        {
            get
            {
                return _经评审的最低投标价法评审步骤;
            }
            set
            {
                if (object.Equals(this._经评审的最低投标价法评审步骤, value))
                {
                    return;
                }
                this._经评审的最低投标价法评审步骤 = value;
                this.RaisePropertyChanged("经评审的最低投标价法评审步骤");
            }
        }

        private ObservableCollection<EvaluationAbolishItem> _无效标条款;
        public ObservableCollection<EvaluationAbolishItem> 无效标条款
        {
            get
            {
                return _无效标条款;
            }
            set
            {
                if (object.Equals(this._无效标条款, value))
                {
                    return;
                }
                this._无效标条款 = value;
                this.RaisePropertyChanged("无效标条款");
            }
        }
    }
}
