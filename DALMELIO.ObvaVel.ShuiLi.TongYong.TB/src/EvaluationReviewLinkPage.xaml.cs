/*
 * Code-behind for a WPF page that, once loaded, asks its DataContext to build its items if that
 * context is an EvaluationReviewLinkPageModel, and logs any failure instead of letting it
 * propagate.
 */
using System;
using DALMELIO.Framework;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// 评审项，废标，不足分条款页面的交互逻辑
    /// </summary>
    public partial class EvaluationReviewLinkPage : DALMELIO.Framework.Page
    {
        public EvaluationReviewLinkPage()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var pageModel = DataContext as EvaluationReviewLinkPageModel;
                // A missing DataContext, or one of another type, is skipped without any message.
                if (pageModel != null) pageModel.InitializeItems();
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
            }
        }
    }
}
