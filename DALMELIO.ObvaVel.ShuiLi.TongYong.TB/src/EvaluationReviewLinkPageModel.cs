/*
 * Builds the tabs of the review-link page: one tab per non-price review step of the evaluation
 * method in use. Each tab holds an EvaluationReviewLinkTableControl bound to its own
 * EvaluationReviewLinkTablePageModel.
 */
using DALMELIO.Framework;
using System;
using System.Collections.ObjectModel;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    class EvaluationReviewLinkPageModel : WpfPageModel
    {
        private ObservableCollection<EvaluationReviewLinkTabItemModel> _items;
        public ObservableCollection<EvaluationReviewLinkTabItemModel> Items
        {
            get { return _items; }
            set
            {
                if (object.Equals(_items, value))
                    return;

                _items = value;
                RaisePropertyChanged("Items");
            }
        }
        private int _selectedIndex;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex == value)
                    return;
                _selectedIndex = value;
                RaisePropertyChanged("SelectedIndex");
            }
        }

        public EvaluationReviewLinkPageModel()
        {
            InitializeItems();
        }

        /// <summary>
        /// Each call replaces Items with a new collection, so calling it again rebuilds all tabs
        /// from the current data model.
        /// </summary>
        public void InitializeItems()
        {
            Items = new ObservableCollection<EvaluationReviewLinkTabItemModel>();
            // Only "综合评估法" picks the comprehensive-assessment steps; any other value, null
            // included, picks the 经评审的最低投标价法 steps.
            var steps = DataModel<Model>.Current.项目信息.评标办法 == "综合评估法" ?
                DataModel<Model>.Current.评标办法.综合评估法评审步骤 : DataModel<Model>.Current.评标办法.经评审的最低投标价法评审步骤;
            if (steps != null)
            {
                foreach (var step in steps)
                {
                    // Steps flagged 是否投标报价 get no tab.
                    if (!step.是否投标报价)
                    {
                        var table = new EvaluationReviewLinkTableControl();
                        table.DataContext = new EvaluationReviewLinkTablePageModel(step);
                        Items.Add(new EvaluationReviewLinkTabItemModel()
                        {
                            Header = step.评审步骤名称,
                            Content = table
                        });
                    }
                }
            }
            // The check uses steps, not Items, so with only price steps Items is empty while
            // SelectedIndex still becomes 0. Because the field already starts at 0, this call
            // raises no change during construction.
            if (steps != null && steps.Count > 0)
                SelectedIndex = 0;
        }

        public override int SumErrorCount()
        {
            return 0;
        }
    }
}
