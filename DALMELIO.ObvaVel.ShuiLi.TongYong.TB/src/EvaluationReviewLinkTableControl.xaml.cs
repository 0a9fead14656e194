/*
 * Shows or hides the fourth column of the dtlist grid once the control has loaded, based on 是否合格制
 * of the bound model's Step.
 */
#region

using System.Windows;
using System.Windows.Controls;
using DALMELIO.Framework;

#endregion

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB {
    /// <summary>
    /// EvaluationReviewLinkTableControl.xaml 的交互逻辑
    /// </summary>
    public partial class EvaluationReviewLinkTableControl : UserControl {
        public EvaluationReviewLinkTableControl() {
            InitializeComponent();
            Loaded += (sender, args) => {
                try {
                    // This runs only on Loaded, so a later DataContext or Step change does not
                    // update the column; a null model or Step leaves it as declared.
                    if ((DataContext as EvaluationReviewLinkTablePageModel)?.Step != null) {
                        dtlist.Columns[3].Visibility = (DataContext as EvaluationReviewLinkTablePageModel).Step.是否合格制
                            ? Visibility.Collapsed
                            : Visibility.Visible;
                    }
                } catch (System.Exception e) {
                    // Errors are logged and shown with an empty extra message.
                    ServiceManager.LogAndShow(e, "");
                }
            };
        }
    }

}
