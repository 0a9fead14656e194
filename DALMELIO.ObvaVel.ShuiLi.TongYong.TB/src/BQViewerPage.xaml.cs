/*
 * Code-behind for the viewer page. When the tab selection changes, and once on load, it opens the
 * selected BQNavBar's document through a queued dispatcher call that logs any failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Framework;
using Page = DALMELIO.Framework.Page;
using UserControl = System.Windows.Controls.UserControl;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// BQViewerPage.xaml 的交互逻辑
    /// </summary>
    public partial class BQViewerPage : Page
    {
        public BQViewerPage()
        {
            InitializeComponent();
        }
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // BeginInvoke queues the open to run after the selection change has been handled. An
            // error there, such as an unsupported file type, is logged but not shown.
            Dispatcher.BeginInvoke(new Action(
            () =>
            {
                try
                {
                    var navBar = (sender as TabControl).SelectedItem as BQNavBar;
                    if (navBar != null)
                    {
                        navBar.OpenDocument();
                    }
                }
                catch (Exception ex)
                {
                    ServiceManager.LoggerFacade.Error(ex);
                }
            }));
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Called with the tab control and null arguments, so the tab selected at load also
                // opens its document.
                TabControl_SelectionChanged(tablecontrol, null);
            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow(ex, "");
            }
        }
    }
}
