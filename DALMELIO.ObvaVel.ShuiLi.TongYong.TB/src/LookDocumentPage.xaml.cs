/*
 * Document tab page: when a tab is selected, it opens that tab's PDF through
 * DocumentHelper.OpenPDF and makes itself the workbench's WorkPad.
 */
using DALMELIO.Framework;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// LookDocumentPage.xaml 的交互逻辑
    /// </summary>
    public partial class LookDocumentPage : UserControl
    {
        public LookDocumentPage()
        {
            InitializeComponent();
            
        }

        private void TabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                var tab = sender as TabControl;
                if (tab?.SelectedItem is NavBar nav)
                {
                    if (File.Exists(nav.FilePath))
                    {
                        // A viewer is opened on every selection and replaces the previous one.
                        // WorkPad is set even when the file is missing.
                        nav.Viewer = DocumentHelper.OpenPDF(nav.FilePath, true, true);
                    }
                    ServiceManager.WorkBenchService.WorkPad = this;
                }
            });
            e.Handled = true;
        }
    }
}
