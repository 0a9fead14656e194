/*
 * Code-behind for the tabbed page. When a tab is chosen, it loads that tab's PDF into a fresh
 * viewer and records the tab as the model's current one. On load it selects the model's first tab,
 * which sends that tab through the same selection path.
 */
using DALMELIO.Framework;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.Viewer
{
    /// <summary>
    /// TabDocumentPage.xaml 的交互逻辑
    /// </summary>
    public partial class TabDocumentPage : DALMELIO.Framework.Page
    {
        public TabDocumentPage()
        {
            InitializeComponent();
        }

        

        /// <summary>
        /// 切换PDF
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Queued through the dispatcher, so the work runs after this handler returns. Each tab
            // switch builds a new viewer and replaces the one the tab held before.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                NavBar nav = (sender as TabControl)?.SelectedItem as NavBar;
                TabDocumentPageModel pageModel = this.DataContext as TabDocumentPageModel;
                if (nav != null && pageModel != null)
                {
                    nav.Viewer = pageModel.OpenPDF(nav.FilePath);
                    pageModel.CurNavBar = nav;
                }
            }));
            // Marks the routed event as handled so it does not bubble on to ancestor elements.
            if (e != null)
            {
                e.Handled = true;
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var pageModel = DataContext as TabDocumentPageModel;
                if (pageModel != null)
                {
                    tablecontrol.SelectedItem = pageModel.TabItems[0];
                }
                e.Handled = true;
            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow(ex);
            }
        }
    }
}
