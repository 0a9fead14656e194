/*
 * Page model that gives the view the 无效标条款 collection of the current data model and two visibility
 * flags, each of which raises a change only when its value differs.
 */
using DALMELIO.Framework;
using System.Collections.ObjectModel;
using System.Windows;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    class EvaluationAbolishPageModel : WpfPageModel
    {
        /// <summary>
        /// Read from DataModel&lt;Model&gt;.Current on each access, so the binding gets whichever
        /// model is current when it reads.
        /// </summary>
        public ObservableCollection<EvaluationAbolishItem> DataSource => DataModel<Model>.Current.评标办法.无效标条款;

        private Visibility _isShow = Visibility.Collapsed;
        private Visibility _isShowSubAdd = Visibility.Collapsed;
        public EvaluationAbolishPageModel()
        {
        }
        public Visibility IsShow
        {
            get { return _isShow; }
            set
            {
                if (_isShow == value)
                    return;
                _isShow = value;
                RaisePropertyChanged("IsShow");
            }
        }

        public Visibility IsShowSubAdd
        {
            get { return _isShowSubAdd; }
            set
            {
                if (_isShowSubAdd == value)
                    return;
                _isShowSubAdd = value;
                RaisePropertyChanged("IsShowSubAdd");
            }
        }

        /// <summary>
        /// The page reports no errors.
        /// </summary>
        public override int SumErrorCount()
        {
            return 0;
        }
    }
}
