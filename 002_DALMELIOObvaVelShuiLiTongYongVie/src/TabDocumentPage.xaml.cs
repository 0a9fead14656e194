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
            Dispatcher.BeginInvoke(new Action(() =>
            {
                NavBar nav = (sender as TabControl)?.SelectedItem as NavBar;
                TabDocumentPageModel pageMode = this.DataContext as TabDocumentPageModel;
                if (nav != null && pageMode != null)
                {
                    nav.Viewer = pageMode.OpenPDF(nav.FilePath);
                    pageMode.CurNavBar = nav;
                }
            }));
            if (e != null)
            {
                e.Handled = true;
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var mode = DataContext as TabDocumentPageModel;
                if (mode != null)
                {
                    tablecontrol.SelectedItem = mode.TabItems[0];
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
