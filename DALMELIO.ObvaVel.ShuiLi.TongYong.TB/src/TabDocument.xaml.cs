/*
 * Nested tab control that shows a NavBar's children. Selecting a child builds another TabDocument
 * when that child has children of its own, or a PdfBrowser for its file, so the nesting can go any
 * number of levels. CurrentNav follows that chain down to the deepest selected node.
 */
using DALMELIO.Framework;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Controls;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// TabDocument.xaml 的交互逻辑
    /// </summary>
    public partial class TabDocument : UserControl
    {

        public NavBar? CurrentNav()
        {
            var item = tablecontrol.SelectedValue as NavBar;
            if (item != null && item.Viewer is TabDocument)
                return (item.Viewer as TabDocument)!.CurrentNav();
            return item;
        }

        public TabDocument(ObservableCollection<NavBar> items)
        {
            InitializeComponent();

            var model = new DocPreviewPageModel() { TabItems = items };
            this.DataContext = model;

            // The count check keeps an empty list from throwing on [0]; setting SelectedValue
            // picks the first child.
            if(model.TabItems.Count > 0)
                tablecontrol.SelectedValue = model.TabItems[0];
        }

        private void TabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                var tab = sender as TabControl;
                if (tab?.SelectedItem is NavBar nav)
                {
                    if (nav.ChdItems != null && nav.ChdItems.Count > 0)
                    {
                        nav.Viewer = new TabDocument(nav.ChdItems);
                    }
                    else if (File.Exists(nav.FilePath))
                    {
                        var viewer = new PdfBrowser();
                        viewer.LoadFile(nav.FilePath!); //加载文档
                        nav.Viewer = viewer;
                    }
                }
            });
            if (e != null) e.Handled = true;
        }
    }
}
