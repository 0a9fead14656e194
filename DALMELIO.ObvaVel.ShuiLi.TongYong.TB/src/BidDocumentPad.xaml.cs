/*
 * Shows the current solution's bid documents as PDF tabs and lets the user export, print or open
 * the one in view. Tabs are built from fixed paths under the work directory. Selecting a tab
 * creates its viewer later on the dispatcher: a nested TabDocument for a node with children,
 * otherwise a PdfBrowser. The buttons all act on the node returned by CurrentNav, which walks down
 * nested TabDocument viewers.
 */
using DALMELIO.Framework;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// BidDocumentPad.xaml 的交互逻辑
    /// </summary>
    public partial class BidDocumentPad : Window
    {
        public BidDocumentPad()
        {
            InitializeComponent();

            var workdir = ServiceManager.SlnService.CurrentSln.WorkDir;

            var navbars = new ObservableCollection<NavBar>();

            navbars.Add(new NavBar() { Title = "商务标", FilePath = Path.Combine(workdir, "示范文本", "商务标.pdf"), ExportName = "商务标.pdf" });
            navbars.Add(new NavBar() { Title = "技术标", FilePath = Path.Combine(workdir, "示范文本", "技术标.pdf"), ExportName = "技术标.pdf" });
            // The third tab appears only when 项目类型 is "施工" and the signed list file already
            // exists. Its TipText makes HasTipText true, so a title longer than six characters
            // would be shortened; "投标清单" has four characters and shows in full.
            if (DataModel<Model>.Current.项目信息.项目类型 == "施工" && File.Exists(Path.Combine(workdir, "投标清单", "签章投标清单.pdf")))
                navbars.Add(new NavBar() { Title = "投标清单", TipText = "投标清单", FilePath = Path.Combine(workdir, "投标清单", "签章投标清单.pdf"), ExportName = "投标清单.pdf" });

            DataContext = new DocPreviewPageModel() { TabItems = navbars };
            tablecontrol.SelectedIndex = 0;
            // The handler is called directly with a null event so the first tab's viewer is built
            // without waiting for a SelectionChanged event; this is why the handler checks e
            // before setting Handled.
            TabControl_SelectionChanged(tablecontrol, null!);
        }

        private void TabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The work is queued on the dispatcher, so it runs after this handler has returned.
            this.Dispatcher.BeginInvoke(() =>
            {
                var tab = sender as TabControl;
                if (tab?.SelectedItem is NavBar nav)
                {
                    // A node with children gets a fresh TabDocument on every selection. A file
                    // node keeps the PdfBrowser from its first selection because of the Viewer
                    // null check, and a missing file leaves Viewer null.
                    if (nav.ChdItems != null && nav.ChdItems.Count > 0)
                    {
                        nav.Viewer = new TabDocument(nav.ChdItems);
                    }else if (File.Exists(nav.FilePath) && nav.Viewer == null)
                    {
                        var viewer = new PdfBrowser();
                        viewer.LoadFile(nav.FilePath!); //加载文档
                        nav.Viewer = viewer;
                    }
                }
            });
            if (e != null) e.Handled = true;
        }

        /// <summary>
        /// Returns the selected top-level NavBar. When that node's viewer is a TabDocument, it
        /// returns that control's CurrentNav instead, recursing through any depth of nesting. It
        /// returns null when nothing is selected.
        /// </summary>
        public NavBar? CurrentNav()
        {
            var item = tablecontrol.SelectedValue as NavBar;
            if (item != null && item.Viewer is TabDocument)
                return (item.Viewer as TabDocument)!.CurrentNav();
            return item;
        }

        private void buttonExprot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = CurrentNav();
                if (item == null || string.IsNullOrEmpty(item.FilePath) || !File.Exists(item.FilePath))
                    throw new Exception("文件不存在");

                var sfd = new SaveFileDialog() { Filter = "pdf|*.pdf" };
                // A top-level node is saved as solution name, dash, ExportName, and a child uses
                // its Title, which may already be shortened. With solution name S and the 商务标 tab
                // this gives "S-商务标.pdf".
                if (item.Parent == null)
                    sfd.FileName = $"{ServiceManager.SlnService.CurrentSln.SlnName}-{item.ExportName}";
                else
                    sfd.FileName = $"{ServiceManager.SlnService.CurrentSln.SlnName}-{item.Title}";

                if (sfd.ShowDialog() == true)
                {
                    // The old file is removed first; Copy with overwrite then writes the new one.
                    // The document itself picked as the target is already there and stays.
                    if (!string.Equals(Path.GetFullPath(sfd.FileName), Path.GetFullPath(item.FilePath), StringComparison.OrdinalIgnoreCase))
                    {
                        if (File.Exists(sfd.FileName))
                            File.Delete(sfd.FileName);
                        File.Copy(item.FilePath, sfd.FileName, true);
                    }
                    MessageBox.Show("文件导出成功");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the missing-file check above, is logged and shown in a
                // message box; nothing propagates out of the click handler.
                ServiceManager.LoggerFacade.Error("查看标书-导出", ex);
                MessageBox.Show($"导出失败：{ex.Message}");
            }
        }

        private void buttonPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Prints the file of the innermost selected node. When that node's viewer is not a
                // PdfBrowser, a new one is created just to print.
                var item = CurrentNav();
                if (item == null || string.IsNullOrEmpty(item.FilePath) || !File.Exists(item.FilePath))
                    throw new Exception("文件不存在");

                // The tabs' viewers are not in DocumentHelper's cache, so the print goes to the tab's own viewer.
                (item.Viewer as PdfBrowser ?? new PdfBrowser()).PrintFile(Path.GetFullPath(item.FilePath!));
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error("查看标书-打印", ex);
                MessageBox.Show($"打印失败：{ex.Message}");
            }
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error("查看标书-关闭", ex);
            }
        }

        private void buttonOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = CurrentNav();
                if (item == null || string.IsNullOrEmpty(item.FilePath) || !File.Exists(item.FilePath))
                    throw new Exception("文件不存在");

                System.Diagnostics.Process.Start(Path.GetFullPath(item.FilePath!));
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error("查看标书-打开", ex);
                MessageBox.Show($"打开失败：{ex.Message}");
            }
        }
    }
}
