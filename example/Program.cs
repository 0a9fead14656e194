// The host's part, no more: load a module as the command line says and show its workbench in one window.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DALMELIO.Framework;
using DALMELIO.ObvaVel.ShuiLi.TongYong.TB;
using DALMELIO.ObvaVel.ShuiLi.TongYong.Viewer;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// This text is the error message when the arguments fit none of the three forms that Start
        /// accepts.
        /// </summary>
        private const string Usage = "Example.exe 招标文件.SYZB [工作目录] | Example.exe 方案目录 | Example.exe --view 文件";

        /// <summary>
        /// WPF needs its UI thread in a single-threaded apartment, so windows cannot be created
        /// without this.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            var app = new Application();
            try
            {
                var bench = Start(args);
                // Start runs first, so empty arguments throw the usage error before
                // args[args.Length - 1] is read. The title uses the last argument, so "--view
                // d:\a\b.pdf" gives "Example - b.pdf".
                return app.Run(new MainWindow(bench, "Example - " + Path.GetFileName(args[args.Length - 1])));
            }
            catch (Exception ex)
            {
                // Any failure in Start, or one that escapes the window's message loop, is shown in
                // a message box, and the process exits with 1.
                MessageBox.Show(ex.Message, "Example");
                return 1;
            }
        }

        /// <summary>Loads the module the arguments name; returns the workbench service whose pads are shown.</summary>
        private static WorkBenchService Start(string[] args)
        {
            // The viewer form needs exactly two arguments. It opens the file in the viewer module
            // and returns the viewer workbench, not the TB module's.
            if (args.Length == 2 && args[0] == "--view")
            {
                var viewer = new GViewerRegionModule();
                if (!viewer.AcceptSln(args[1])) throw new ArgumentException("查看器不接受此文件: " + args[1]);
                ServiceManager.ViewerWorkBenchService.WorkPad = WorkBenchService.CreateView(viewer.AcceptAndOpen(args[1]));
                return ServiceManager.ViewerWorkBenchService;
            }
            // Any other "--" option, or "--view" with the wrong count, ends here with the usage
            // text.
            if (args.Length < 1 || args.Length > 2 || args[0].StartsWith("--")) throw new ArgumentException(Usage);
            var tb = new Module();
            // An existing folder is opened as a solution. Anything else is treated as a tender
            // file.
            if (Directory.Exists(args[0]))
            {
                ServiceManager.SlnService.OpenSln(tb, args[0]);
            }
            else
            {
                // The path is made absolute so that the default work folder below becomes an
                // absolute path beside the file.
                var zb = Path.GetFullPath(args[0]);
                // All checks, including the CA name, run before NewSln, so a rejected file leaves
                // no new solution folder.
                if (!tb.AcceptZBFile(zb)) throw new ArgumentException("不是本模块的招标文件: " + zb);
                if (!tb.VerifyZBFile(zb)) throw new ArgumentException("招标文件已损坏: " + zb);
                var bidder = tb.ReadCAName();
                if (string.IsNullOrEmpty(bidder)) throw new InvalidOperationException("未读到CA锁内企业名称 (DALMELIO_CA_NAME)");
                // For example, "D:\bids\X.SYZB" with no second argument gives the work folder
                // "D:\bids\X".
                var dir = args.Length > 1 ? args[1] : Path.Combine(Path.GetDirectoryName(zb), Path.GetFileNameWithoutExtension(zb));
                ServiceManager.SlnService.NewSln(tb, dir);
                tb.SyncZBData(zb, bidder);
            }
            // Both branches meet here, and this fills ServiceManager.WorkBenchService, whose pads
            // MainWindow reads.
            tb.InitWorkBench();
            return ServiceManager.WorkBenchService;
        }
    }

    /// <summary>Menus, tool buttons, the work pad and the popped-up pad over it; a timer polls what changes.</summary>
    internal class MainWindow : Window
    {
        private readonly WorkBenchService _bench;
        private readonly ContentControl _work = new ContentControl();
        private readonly ContentControl _popped = new ContentControl();
        private readonly Border _popup;
        /// <summary>
        /// Each element is paired with its visibility expression, and Refresh evaluates every pair
        /// again.
        /// </summary>
        private readonly List<KeyValuePair<UIElement, Func<bool>>> _visibles = new List<KeyValuePair<UIElement, Func<bool>>>();

        public MainWindow(WorkBenchService bench, string title)
        {
            _bench = bench;
            Title = title;
            Width = 1200;
            Height = 800;
            var menu = new Menu();
            // Menus and tool buttons are built only once, here. After this, only their visibility,
            // the work pad and the popped-up pad follow changes in the bench.
            foreach (var nav in bench.NavPads) menu.Items.Add(MenuFor(nav));
            var tools = new ToolBar();
            foreach (var tool in bench.ToolPads)
            {
                tools.Items.Add(Watch(new Button { Content = tool.Title, Command = tool.Command, Margin = new Thickness(2) }, tool.VisibleExpr));
            }
            var panel = new DockPanel();
            DockPanel.SetDock(menu, Dock.Top);
            DockPanel.SetDock(tools, Dock.Top);
            panel.Children.Add(menu);
            panel.Children.Add(tools);
            // The DockPanel's last child fills the space left below the menu and the toolbar.
            panel.Children.Add(_work);
            var box = new Border { Background = Brushes.White, Padding = new Thickness(8), Child = _popped, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            // This is a half-transparent black overlay (alpha 0x80), with the popped-up pad
            // centred on it.
            _popup = new Border { Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)), Child = box };
            var grid = new Grid();
            grid.Children.Add(panel);
            // The overlay is added after the panel in the same grid cell, so it is drawn over it.
            grid.Children.Add(_popup);
            Content = grid;
            // Changes are polled every 500 ms instead of being signalled, so on-screen state may
            // lag by up to half a second.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
            timer.Tick += (s, e) => Refresh();
            timer.Start();
            // The first Refresh runs at once, so the pads show without waiting for the first tick.
            Refresh();
        }

        private MenuItem MenuFor(NavMenu nav)
        {
            var item = new MenuItem { Header = nav.Title };
            foreach (var sub in nav.Items) item.Items.Add(MenuFor(sub));
            // Only leaf items open a page when clicked. Items with children only hold their
            // submenu.
            if (nav.Items.Count == 0)
            {
                item.Click += (s, e) =>
                {
                    _bench.OpenPage(nav);
                    // Marking the routed Click handled stops it from bubbling further up the menu
                    // tree.
                    e.Handled = true;
                };
            }
            return Watch(item, nav.VisibleExpr);
        }

        private T Watch<T>(T element, Func<bool> visibleExpr) where T : UIElement
        {
            // A null expression means the element is always visible and is not tracked.
            if (visibleExpr != null) _visibles.Add(new KeyValuePair<UIElement, Func<bool>>(element, visibleExpr));
            return element;
        }

        private void Refresh()
        {
            foreach (var v in _visibles) v.Key.Visibility = v.Value() ? Visibility.Visible : Visibility.Collapsed;
            // The contents are compared by reference and set only when the bench has swapped in
            // another pad.
            if (_popped.Content != _bench.PoppedUpPad) _popped.Content = _bench.PoppedUpPad;
            if (_work.Content != _bench.WorkPad) _work.Content = _bench.WorkPad;
            _popup.Visibility = _bench.PoppedUpPad == null ? Visibility.Collapsed : Visibility.Visible;
            // This asks WPF to re-query CanExecute for the tool buttons' commands, so their
            // enabled state follows changes that raise no event.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
