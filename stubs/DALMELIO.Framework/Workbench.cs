// Stand-in for the host workbench: the service locator, its services, menus, tools, commands and the
// region-module base classes. It lets the modules run; it does not rebuild the host program.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALMELIO.Framework
{
    public static class ServiceManager
    {
        public static Logger LoggerFacade { get; } = new Logger();

        public static WorkBenchService WorkBenchService { get; } = new WorkBenchService();

        public static WorkBenchService ViewerWorkBenchService { get; } = new WorkBenchService();

        public static SlnService SlnService { get; } = new SlnService();

        /// <summary>The setting DALMELIO_DEBUG (1 or true) turns debug mode on.</summary>
        public static bool IsDebug
        {
            get
            {
                var v = Environment.GetEnvironmentVariable("DALMELIO_DEBUG");
                return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>The errors of the page models of the workbench's menus; a hidden menu counts none.</summary>
        public static int ErrorCount => WorkBenchService.NavPads.Sum(menu => menu.SumErrorCount());

        public static void LogAndShow(this Exception ex, string message = "")
        {
            LoggerFacade.Error(message, ex);
            GMessageHelper.Show(message + ex.Message, 2, false);
        }
    }

    /// <summary>Writes to the log file named by DALMELIO_LOG, else framework.log in the temp folder.</summary>
    public class Logger
    {
        private static readonly object Sync = new object();

        private string LogFile => Environment.GetEnvironmentVariable("DALMELIO_LOG")
            ?? Path.Combine(Path.GetTempPath(), "DALMELIO", "framework.log");

        public void Error(object message)
        {
            Error(message, null);
        }

        public void Error(object message, Exception exception)
        {
            Write("ERROR", message, exception);
        }

        internal void Info(object message)
        {
            Write("INFO", message, null);
        }

        private void Write(string level, object message, Exception exception)
        {
            lock (Sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                File.AppendAllText(LogFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {message}{(exception == null ? "" : " " + exception)}{Environment.NewLine}");
            }
        }
    }

    public class WorkBenchService
    {
        public ObservableCollection<NavMenu> NavPads { get; } = new ObservableCollection<NavMenu>();

        public ObservableCollection<NavTool> ToolPads { get; } = new ObservableCollection<NavTool>();

        // Held as object, so the service loads where WPF is absent.
        private object _workPad;
        private object _poppedUpPad;

        public UserControl WorkPad
        {
            get { return (UserControl)_workPad; }
            set { _workPad = value; }
        }

        public UserControl PoppedUpPad
        {
            get { return (UserControl)_poppedUpPad; }
            set { _poppedUpPad = value; }
        }

        /// <summary>Shows the menu's page model in its view (XxxPageModel: XxxPage) as the work pad.</summary>
        public void OpenPage(NavMenu menu)
        {
            if (menu?.PageModel == null) return;
            WorkPad = CreateView(menu.PageModel);
        }

        /// <summary>The view of a page model: XxxPageModel's view is XxxPage, its DataContext the model.</summary>
        public static UserControl CreateView(object pageModel)
        {
            var type = pageModel.GetType();
            var name = type.FullName.Substring(0, type.FullName.Length - "Model".Length);
            var view = (UserControl)Activator.CreateInstance(type.Assembly.GetType(name, true));
            view.DataContext = pageModel;
            return view;
        }
    }

    public class NavMenu
    {
        public NavMenu(string title, WpfPageModel pageModel)
        {
            Title = title;
            PageModel = pageModel;
        }

        public string Title { get; }

        public WpfPageModel PageModel { get; }

        public List<NavMenu> Items { get; } = new List<NavMenu>();

        public Func<bool> VisibleExpr { get; set; }

        internal int SumErrorCount()
        {
            if (VisibleExpr != null && !VisibleExpr()) return 0;
            return (PageModel?.SumErrorCount() ?? 0) + Items.Sum(item => item.SumErrorCount());
        }
    }

    public class NavTool
    {
        public NavTool(string title)
        {
            Title = title;
        }

        public string Title { get; }

        public string IcoImage { get; set; }

        public ICommand Command { get; set; }

        public Func<bool> VisibleExpr { get; set; }
    }

    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action<object> execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }

    /// <summary>What every region module of the workbench offers.</summary>
    public abstract class GRegionModule
    {
        public abstract string Version { get; }
        public abstract string Region { get; }
        public abstract string Industry { get; }
        public abstract string SubIndustry { get; }
        public abstract string Profession { get; }
        public abstract string ExtZB { get; }
        public abstract string ExtTB { get; }
        public abstract string ExtKZJ { get; }
        public abstract List<string> UpdateServers { get; }
        public abstract string Template { get; }
        public abstract bool AcceptSln(string filePath);
        public abstract DataModelBase CreateModel();
        public abstract void InitWorkBench();
    }

    /// <summary>A bidding module: it turns a tender package into a bid solution.</summary>
    public abstract class GTBRegionModule : GRegionModule
    {
        public abstract bool AcceptZBFile(string zbfile);
        public abstract bool VerifyZBFile(string zbfile);
        public abstract bool SyncZBData(string zbfile, string bidName);
        public abstract string ReadCAName();
    }

    /// <summary>A viewer module: it opens packages read-only.</summary>
    public abstract class GViewerRegion : GRegionModule
    {
        public abstract List<string> Exts { get; }
        public abstract WpfPageModel AcceptAndOpen(string filepath);
    }

    /// <summary>A message box while a WPF application runs, else the log (a question is then not confirmed).</summary>
    public static class GMessageHelper
    {
        private static readonly string[] Captions = { "成功", "警告", "失败", "询问" };

        public static void ShowSuccessInfo(string message) { Show(message, 0); }
        public static void ShowWarningInfo(string message) { Show(message, 1); }
        public static void ShowFailInfo(string message) { Show(message, 2); }
        public static void Success(string message) { Show(message, 0); }

        public static void Question(string message, Action onConfirm)
        {
            if (Show(message, 3)) onConfirm();
        }

        /// <summary>Shows the message; true when it is confirmed.</summary>
        internal static bool Show(string message, int kind, bool log = true)
        {
            try
            {
                if (HasApplication()) return ShowBox(message, kind);
            }
            catch (Exception)
            {
                // No WPF here (it fails to load): the log takes the message.
            }
            if (log) ServiceManager.LoggerFacade.Info(Captions[kind] + ": " + message);
            return false;
        }

        private static bool HasApplication()
        {
            return Application.Current != null;
        }

        private static bool ShowBox(string message, int kind)
        {
            var images = new[] { MessageBoxImage.Information, MessageBoxImage.Warning, MessageBoxImage.Error, MessageBoxImage.Question };
            return Application.Current.Dispatcher.Invoke(() => MessageBox.Show(message, Captions[kind],
                kind == 3 ? MessageBoxButton.OKCancel : MessageBoxButton.OK, images[kind]) == MessageBoxResult.OK);
        }
    }

    public class ProgressBarTasker
    {
        public ProgressBarTasker(string title)
        {
            Title = title;
        }

        public string Title { get; }

        public int ConsumingTime { get; set; }

        public int Percent { get; set; }

        /// <summary>Runs the work off the caller's thread; a failure it lets through is logged.</summary>
        public Task StartAsync(Action work, bool showProgress = true)
        {
            return Task.Run(() =>
            {
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    ServiceManager.LoggerFacade.Error(Title, ex);
                }
            });
        }
    }
}
