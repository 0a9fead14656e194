/*
 * The view model turns the current data model's project fields into bindable properties for the
 * basic info page. Each getter reads DataModel<Model>.Current afresh, and each setter writes there
 * only on a real change before raising notifications. Two bool flags are worked out from a stored
 * field, so that field's setter also notifies the flag. SumErrorCount adds the required joint-bid
 * field's validation to the counts of the rows in the opening summary collection.
 */
using DALMELIO.Framework;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// View model for the basic info page. It stores nothing itself: every property reads and
    /// writes DataModel&lt;Model&gt;.Current.项目信息, which must be loaded before the page binds.
    /// </summary>
    internal class BaseInfoPageModel : WpfPageModel
    {
        public string 项目名称
        {
            get
            {
                // The model is looked up on every read, so once Current or its 项目信息 is replaced,
                // the next read returns the new value. Controls bound to it only refresh if
                // something raises a notification. A null 项目信息 makes this getter throw
                // NullReferenceException.
                return DataModel<Model>.Current.项目信息.项目名称;
            }
            set
            {
                // The comparison is ordinal, so setting the same text raises no change
                // notification. The same holds for the other string properties.
                if (string.Equals(this.项目名称, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                // The store is written before the notification, so any handler that reads the
                // property back through the getter sees the new value.
                DataModel<Model>.Current.项目信息.项目名称 = value;
                this.RaisePropertyChanged("项目名称");
            }
        }
        public string 项目编号
        {
            get
            {
                return DataModel<Model>.Current.项目信息.项目编号;
            }
            set
            {
                if (string.Equals(this.项目编号, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.项目信息.项目编号 = value;
                this.RaisePropertyChanged("项目编号");
            }
        }
        public string 标段名称
        {
            get
            {
                return DataModel<Model>.Current.项目信息.标段名称;
            }
            set
            {
                if (string.Equals(this.标段名称, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.项目信息.标段名称 = value;
                this.RaisePropertyChanged("标段名称");
            }
        }
        public string 标段编号
        {
            get
            {
                return DataModel<Model>.Current.项目信息.标段编号;
            }
            set
            {
                if (string.Equals(this.标段编号, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.项目信息.标段编号 = value;
                this.RaisePropertyChanged("标段编号");
            }
        }
        public string 招标人名称
        {
            get
            {
                return DataModel<Model>.Current.项目信息.招标人名称;
            }
            set
            {
                if (string.Equals(this.招标人名称, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.项目信息.招标人名称 = value;
                this.RaisePropertyChanged("招标人名称");
            }
        }
        public string 招标代理名称
        {
            get
            {
                return DataModel<Model>.Current.项目信息.招标代理名称;
            }
            set
            {
                if (string.Equals(this.招标代理名称, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.项目信息.招标代理名称 = value;
                this.RaisePropertyChanged("招标代理名称");
            }
        }
        public string 项目类型
        {
            get
            {
                return DataModel<Model>.Current.项目信息.项目类型;
            }
            set
            {
                if (string.Equals(this.项目类型, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.项目信息.项目类型 = value;
                this.RaisePropertyChanged("项目类型");
            }
        }
        public string 报价方式
        {
            get
            {
                return DataModel<Model>.Current.项目信息.报价方式;
            }
            set
            {
                if (string.Equals(this.报价方式, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.项目信息.报价方式 = value;
                this.RaisePropertyChanged("报价方式");
            }
        }
        public string 技术标是否暗标
        {
            get
            {
                return DataModel<Model>.Current.项目信息.技术标是否暗标;
            }
            set
            {
                if (string.Equals(this.技术标是否暗标, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.项目信息.技术标是否暗标 = value;
                this.RaisePropertyChanged("技术标是否暗标");
            }
        }
        public string 是否接受联合体投标
        {
            get
            {
                return DataModel<Model>.Current.项目信息.是否接受联合体投标;
            }
            set
            {
                if (string.Equals(this.是否接受联合体投标, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.项目信息.是否接受联合体投标 = value;
                this.RaisePropertyChanged("是否接受联合体投标");
                // Both names are notified because 联合体投标是否显示 is computed from this field. For
                // example, changing "否" to "是" turns that flag from false to true, and without
                // this second call its binding would keep showing false.
                this.RaisePropertyChanged("联合体投标是否显示");
            }
        }
        /// <summary>
        /// Derived from 是否接受联合体投标 being "是". The setter stores nothing; it only raises a
        /// notification when the value differs.
        /// </summary>
        public bool 联合体投标是否显示
        {
            get
            {
                // The match is exact and ordinal, so null, "否" or "是 " with a trailing space all
                // give false.
                return DataModel<Model>.Current.项目信息.是否接受联合体投标 == "是";
            }
            set
            {
                // Setting true while the stored field is "否" passes this check because the getter
                // returns false. The notification is raised, yet a binding that reads the property
                // again still gets false.
                if (this.联合体投标是否显示 == value)
                {
                    return;
                }
                // No field is changed here. Only a change to 是否接受联合体投标 can make the getter return
                // something else.
                this.RaisePropertyChanged("联合体投标是否显示");
            }
        }
        /// <summary>
        /// This is the only property counted by SumErrorCount's own validation.
        /// </summary>
        [Required]
        public string 是否联合体投标
        {
            get
            {
                // The [Required] attribute applies to the value this getter returns. An import in
                // this program sets it to "否".
                return DataModel<Model>.Current.项目信息.是否联合体投标;
            }
            set
            {
                if (string.Equals(this.是否联合体投标, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.项目信息.是否联合体投标 = value;
                this.RaisePropertyChanged("是否联合体投标");
            }
        }
        public string 评标办法
        {
            get
            {
                return DataModel<Model>.Current.项目信息.评标办法;
            }
            set
            {
                if (string.Equals(this.评标办法, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.项目信息.评标办法 = value;
                this.RaisePropertyChanged("评标办法");
            }
        }
        public string 确定中标候选人方式
        {
            get
            {
                return DataModel<Model>.Current.项目信息.确定中标候选人方式;
            }
            set
            {
                if (string.Equals(this.确定中标候选人方式, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.项目信息.确定中标候选人方式 = value;
                // 推荐候选人家数是否显示 is derived from this value, so it is notified as well.
                this.RaisePropertyChanged("推荐候选人家数是否显示");
                this.RaisePropertyChanged("确定中标候选人方式");
            }
        }
        public string 推荐候选人家数
        {
            get
            {
                return DataModel<Model>.Current.项目信息.推荐候选人家数;
            }
            set
            {
                if (string.Equals(this.推荐候选人家数, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.项目信息.推荐候选人家数 = value;
                this.RaisePropertyChanged("推荐候选人家数");
            }
        }
        /// <summary>
        /// The property has no setter and no storage. Its only change notification is raised by the
        /// 确定中标候选人方式 setter, so a change that bypasses that setter leaves the flag stale in the
        /// view.
        /// </summary>
        public bool 推荐候选人家数是否显示
        {
            get
            {
                // True only when the method is exactly "推荐中标候选人".
                return this.确定中标候选人方式 == "推荐中标候选人";
            }
        }
        public ObservableCollection<BidOpening> 开标一览表
        {
            get
            {
                // Unlike the other properties, this reads the collection held on the model itself
                // rather than a field of 项目信息.
                return DataModel<Model>.Current.开标一览表;
            }
            set
            {
                // ObservableCollection does not override Equals, so this is a reference
                // comparison. A different collection with identical rows still counts as a change
                // and is stored and notified.
                if (object.Equals(this.开标一览表, value))
                {
                    return;
                }
                DataModel<Model>.Current.开标一览表 = value;
                this.RaisePropertyChanged("开标一览表");
            }
        }

        /// <summary>
        /// The error count is the errors on 是否联合体投标 plus each opening summary row's own count. For
        /// example, one missing joint-bid choice plus two row errors gives 3. The loop needs 开标一览表
        /// to be non-null.
        /// </summary>
        public override int SumErrorCount()
        {
            // nameof ties the listed name to the property, so a rename keeps the validation
            // pointed at it. Only this one property's errors are counted here.
            var errorCount = SumValidateErrors(new List<string>() { nameof(是否联合体投标) });
            foreach (var item in 开标一览表)
            {
                // Each row reports its own error count, which is added to the total. With an empty
                // collection the loop adds nothing, so a valid joint-bid field and no rows give 0.
                errorCount += item.SumErrorCount();
            }
            return errorCount;
        }

    }
}
