/*
 * Builds the tab model for the list viewer. BQViewerPageModel turns each BQItem of one type into a
 * BQNavBar and attaches an import page model to it; BQEmptyPageModel, defined here, serves the
 * ordinary list items. A BQNavBar exposes its item's name, import state and a file path under the
 * solution's work directory, and OpenDocument loads that file into Content as an HTML or PDF
 * control. The import handlers convert or copy the chosen file to that path, then on the UI thread
 * reopen the document and set the nav bar's flags so bound views refresh. Error counts roll up
 * from each nav bar to the viewer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Framework;
using Microsoft.Win32;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// Bindable wrapper around one BQItem. The name and the import flag are read and written
    /// straight through to that entity, while UI state such as visibilities, commands and button
    /// titles is kept in fields here.
    /// </summary>
    public class BQNavBar : PageModelBase
    {
        #region 屬性

        /// <summary>
        /// 单个清单节点实体
        /// </summary>
        public BQItem BQItemEntity;

        public string Title
        {
            get { return BQItemEntity.名称; }
            set
            {
                // The new value is compared with the getter, which reads the entity, so an equal
                // name neither writes the entity nor raises a change.
                if (string.Equals(Title, value, StringComparison.Ordinal)) return;
                BQItemEntity.名称 = value;
                RaisePropertyChanged("Title");
            }
        }

        public string FilePath
        {
            // Resolves the entity's relative path against the current solution's work directory on
            // every read, so it follows changes to either. InitializeItems sets the relative part:
            // for example, 类型 "投标清单" and name "总说明" give WorkDir combined with 投标清单 and 总说明 plus
            // the PDF extension.
            get { return System.IO.Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, BQItemEntity.FilePath); }
        }

        /// <summary>
        /// Also gates the FilePath check in ValidateExpr: while this is false, a missing file is
        /// never reported.
        /// </summary>
        private bool _mustImport;

        /// <summary>
        /// 是否为启用导入状态,点击出现文件选择框
        /// </summary>
        public bool MustImport
        {
            get { return _mustImport; }
            set
            {
                if (_mustImport == value) return;
                _mustImport = value;
                RaisePropertyChanged("MustImport");
            }
        }

        private RelayCommand _reImportCommand;
        /// <summary>
        /// Set by the attached page model, so the bar's re-import button runs the same handler as
        /// the page's own import button. BQEmptyPageModel gives it its Excel handler, and
        /// 总说明PageModel gives it its file handler.
        /// </summary>
        public RelayCommand ReImportCommand
        {
            get { return _reImportCommand; }
            set
            {
                if (Equals(_reImportCommand, value)) return;
                _reImportCommand = value;
                RaisePropertyChanged("ReImportCommand");
            }
        }

        private RelayCommand _reImportBQCommand;
        /// <summary>
        /// Only BQEmptyPageModel sets this, pointing it at its file import handler.
        /// </summary>
        public RelayCommand ReImportBQCommand
        {
            get { return _reImportBQCommand; }
            set
            {
                if (Equals(_reImportBQCommand, value)) return;
                _reImportBQCommand = value;
                RaisePropertyChanged("ReImportBQCommand");
            }
        }

        private string _reImportBQTitle;
        public string ReImportBQTitle
        {
            get { return _reImportBQTitle; }
            set
            {
                if (string.Equals(_reImportBQTitle, value, StringComparison.Ordinal)) return;
                _reImportBQTitle = value;
                RaisePropertyChanged("ReImportBQTitle");
            }
        }

        /// <summary>
        /// Collapsed until a page model shows it. BQEmptyPageModel makes it visible in its
        /// constructor when the item was already imported, and again after each file import.
        /// </summary>
        private Visibility _reImportBQVisibility = Visibility.Collapsed;
        public Visibility ReImportBQVisibility
        {
            get { return _reImportBQVisibility; }
            set
            {
                if (_reImportBQVisibility == value) return;
                _reImportBQVisibility = value;
                RaisePropertyChanged("ReImportBQVisibility");
            }
        }

        /// <summary>
        /// 总说明PageModel shows it in its constructor and after each import, while BQEmptyPageModel's
        /// Excel import collapses it.
        /// </summary>
        private Visibility _reImportZSMVisibility = Visibility.Collapsed;
        public Visibility ReImportZSMVisibility
        {
            get { return _reImportZSMVisibility; }
            set
            {
                if (_reImportZSMVisibility == value) return;
                _reImportZSMVisibility = value;
                RaisePropertyChanged("ReImportZSMVisibility");
            }
        }
        /// <summary>
        /// Stored on the entity rather than here, so a new nav bar built on the same BQItem reads
        /// the same value. The setter returns early on an equal value, so the import handlers set
        /// it false and then true to force a change notification.
        /// </summary>
        public bool IsImportSuccess
        {
            get { return BQItemEntity.IsImported; }
            set
            {
                if (IsImportSuccess == value) return;
                BQItemEntity.IsImported = value;
                RaisePropertyChanged("IsImportSuccess");
            }
        }

        private UserControl _content;

        /// <summary>
        /// 选中节点时导入文件的内容（增加隐藏时可保存状态）
        /// </summary>
        public UserControl Content
        {
            get { return _content; }
            set
            {
                if (Equals(_content, value)) return;
                _content = value;
                RaisePropertyChanged("Content");
            }
        }

        private bool _canImport;
        public bool CanImport
        {
            // Both conditions must hold: the entity's 是否需要导入 flag and the local switch. Setting
            // the switch to true cannot enable import for an item whose flag is false.
            get { return BQItemEntity.是否需要导入 && _canImport; }
            set
            {
                if (_canImport == value) return;
                _canImport = value;
                // RefreshVisible's getter depends on CanImport, so it is announced as well.
                RaisePropertyChanged("RefreshVisible");
                RaisePropertyChanged("CanImport");
            }
        }
        private object _props;
        public object Props
        {
            get { return _props; }
            set
            {
                if (Equals(_props, value)) return;
                _props = value;
                RaisePropertyChanged("Props");
            }
        }
        public bool _RefreshVisible;
        public bool RefreshVisible
        {
            get
            {
                // Hidden whenever CanImport is false, whatever _RefreshVisible holds. For example,
                // _RefreshVisible true with 是否需要导入 false still gives false.
                if (CanImport == false) return false;
                return _RefreshVisible;
            }
            set
            {
                if (_RefreshVisible == value) return;
                _RefreshVisible = value;
                RaisePropertyChanged("RefreshVisible");
            }
        }

        /// <summary>
        /// 刷新导入按钮的标题
        /// </summary>
        private string _reImportTitle;
        public string ReImportTitle
        {
            get { return _reImportTitle; }
            set
            {
                if (string.Equals(_reImportTitle, value, StringComparison.Ordinal)) return;
                _reImportTitle = value;
                RaisePropertyChanged("ReImportTitle");
            }
        }
        #endregion

        #region ctor

        public BQNavBar(BQItem bq)
        {
            // The entity is stored without a null check, and Title, FilePath, IsImportSuccess and
            // CanImport all read through it.
            BQItemEntity = bq;
        }

        #endregion

        #region 方法

        /// <summary>
        /// Passed unchanged to OpenHtml when the file is HTML. SumErrorCount adds its errors when
        /// it is not null.
        /// </summary>
        public HtmlPageModel PageModel;
        public void OpenDocument()
        {
            // An empty or missing path returns without touching Content, which is the situation
            // before any import.
            if (string.IsNullOrEmpty(FilePath) || !System.IO.File.Exists(FilePath)) return;
            // DocumentHelper.IsType decides the type. HTML and PDF each build a new control that
            // replaces Content and raises its change; any other type throws, and the callers in
            // BQViewerPage and the import handlers catch and log it.
            if (DocumentHelper.IsType(FilePath, FileExt.HTML))
            {
                Content = DocumentHelper.OpenHtml(FilePath, PageModel,BQItemEntity.名称);
            }
            else if (DocumentHelper.IsType(FilePath, FileExt.PDF))
            {
                Content = DocumentHelper.OpenPDF(FilePath, true, true, BQItemEntity.名称);
            }
            else
            {
                throw new Exception(string.Format("不支持的文件类型[{0}]", FilePath));
            }
        }
        #endregion

        #region 验证

        protected override string ValidateExpr(string columnName)
        {
            // Only FilePath is validated, and only while MustImport is set. An empty string means
            // no error.
            if (columnName == "FilePath" && MustImport && !System.IO.File.Exists(FilePath))
                return "文件不存在";
            return string.Empty;
        }
        /// <summary>
        /// 计算本页自带或加载的htmlpage的错误数量，需包括所有可能产生错误的部分
        /// </summary>
        /// <returns></returns>
        public override int SumErrorCount()
        {
            int errorCount = 0;
            if (PageModel != null)
            {
                // Errors from the loaded HTML page are counted only when PageModel has been set.
                errorCount += PageModel.SumErrorCount();
            }
            //mustimport 控制是否启用检验
            errorCount += SumValidateErrors(new List<string> { "FilePath" });
            // The total is stored in the inherited ErrorCount as well as returned.
            ErrorCount = errorCount;
            return ErrorCount;
        }
        #endregion
    }

    /// <summary>
    /// 封面、总说明类型（空白清单名称为：封面、总说明）
    /// </summary>
    public class BQEmptyPageModel : WpfPageModel
    {
        #region 屬性

        /// <summary>
        /// 单个清单节点实体
        /// </summary>
        public BQNavBar 清单NavBar;

        /// <summary>
        /// Both strings read the entity on every get. ImportFileExt shows ImportFileExt2, the same
        /// list the dialog in ImportFileHandler filters on.
        /// </summary>
        public string ImportTitle { get { return "导入" + 清单NavBar.BQItemEntity.名称; } }

        public string ImportFileExt { get { return "支持导入文件格式：" + 清单NavBar.BQItemEntity.ImportFileExt2; } }

        private RelayCommand _importCommand;

        /// <summary>
        /// 选项卡命令(右键菜单）按钮
        /// </summary>
        public RelayCommand ImportCommand
        {
            get { return _importCommand; }
            set
            {
                if (Equals(_importCommand, value)) return;
                _importCommand = value;
                RaisePropertyChanged("ImportCommand");
            }
        }

        private RelayCommand _importExcelCommand;
        /// <summary>
        /// 选项卡命令(右键菜单）按钮
        /// </summary>
        public RelayCommand ImportExcelCommand
        {
            get { return _importExcelCommand; }
            set
            {
                if (Equals(_importExcelCommand, value)) return;
                _importExcelCommand = value;
                RaisePropertyChanged("ImportExcelCommand");
            }
        }
        #endregion

        #region ctor

        public BQEmptyPageModel(BQNavBar nb)
        {
            清单NavBar = nb;
            // Each command is created once and also handed to the nav bar, so the bar's re-import
            // buttons and this page call the same handlers.
            ImportCommand = new RelayCommand(ImportFileHandler);
            nb.ReImportBQCommand = ImportCommand;//传递到PageModel和view中区
            ImportExcelCommand = new RelayCommand(ImportExcelHandler);
            nb.ReImportCommand = ImportExcelCommand;
            // An item imported earlier shows its re-import button straight away instead of waiting
            // for a new import.
            if (nb.IsImportSuccess)
                清单NavBar.ReImportBQVisibility = System.Windows.Visibility.Visible;
        }
        #endregion

        #region 方法

        private void ImportFileHandler(object sender)
        {
            try
            {
                // ImportFileExt2 serves as both the label text and the pattern of a single filter
                // entry, so it must be a valid dialog pattern list.
                OpenFileDialog dlg = new OpenFileDialog { Filter = string.Format(@"文件({0})|{0}", 清单NavBar.BQItemEntity.ImportFileExt2) };
                bool? dialogResult = dlg.ShowDialog();
                // Cancelling the dialog yields false or null and leaves everything unchanged.
                if (dialogResult != true) return;
                var fileName = dlg.FileName;

                // ConsumingTime is 3 when the extension equals FileExt.PDF exactly and 10 for
                // every other file.
                var pbar = new ProgressBarTasker("导入文件") { ConsumingTime = (System.IO.Path.GetExtension(fileName) == FileExt.PDF ? 3 : 10) };
                // All work after the dialog runs in the tasker's delegate, which reports its own
                // failures. The outer catch therefore only sees errors from the dialog, from
                // creating the tasker or from starting it.
                pbar.StartAsync(() =>
                {
                    try
                    {
                        pbar.Percent = 20;
                        // The checks run DOCX, then PDF, then spreadsheet, and the first match
                        // decides. Any other type throws before a file is written.
                        if (DocumentHelper.IsType(fileName, FileExt.DOCX))
                        {
                            // IsWord is checked before conversion, so a locked or invalid document
                            // fails with its own message and nothing is written.
                            if (!DocumentHelper.IsWord(fileName))
                            {
                                throw new Exception("文件被其他软件占用或者不是有效的doc、docx格式！");
                            }
                            var wordHelper = new DALMELIO.Framework.WordHelper();
                            // Word conversion writes to the full path under the work directory, as
                            // the copy below does.
                            wordHelper.WordToPdf(fileName, 清单NavBar.FilePath);
                            // The Word original is kept beside the PDF: the node path with
                            // FileExt.PDF trimmed from its end and FileExt.DOCX appended.
                            DocumentHelper.FileCopy(fileName, 清单NavBar.FilePath.TrimEnd(FileExt.PDF, StringComparison.Ordinal) + FileExt.DOCX);
                        }
                        else if (DocumentHelper.IsType(fileName, FileExt.PDF))
                        {
                            // A PDF with a detected signature is rejected before it is copied.
                            if (DocumentHelper.IsSignature(fileName)) throw new Exception("文件中检测到签章！");
                            // The result is discarded. Because the call comes before the copy, a
                            // file it throws on goes to the catch and is not copied.
                            PDFHelper.GetOutlines(fileName, false);
                            DocumentHelper.FileCopy(fileName, 清单NavBar.FilePath);
                        }
                        else if (DocumentHelper.IsType(fileName, FileExt.XLSX) || DocumentHelper.IsType(fileName, FileExt.XLS))
                        {
                            // Spreadsheets are converted to the PDF, and the original is kept
                            // beside it as the Excel attachment.
                            new DALMELIO.Framework.WordHelper().WordToPdf(fileName, 清单NavBar.FilePath);
                            // The copy always takes the XLSX extension, so an XLS source is stored
                            // under the XLSX name as well.
                            DocumentHelper.FileCopy(fileName, 清单NavBar.FilePath.TrimEnd(FileExt.PDF, StringComparison.Ordinal) + FileExt.XLSX);
                        }
                        else
                        {
                            throw new Exception(String.Format("不支持的文件类型[{0}]", System.IO.Path.GetExtension(fileName)));
                        }
                        pbar.Percent = 90;
                        // Files are written before RaiseFileChanged, so listeners see the new
                        // content.
                        DataModel<Model>.Current.RaiseFileChanged();
                        // Dispatcher.Invoke runs the updates on the UI thread and waits for them,
                        // so the new viewer control is created there, and the progress reaches 100
                        // only after they finish.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            清单NavBar.OpenDocument();
                            清单NavBar.CanImport = true;
                            // Setting false and then true makes the setter raise IsImportSuccess
                            // even when the item was already imported.
                            清单NavBar.IsImportSuccess = false;
                            清单NavBar.IsImportSuccess = true;
                            清单NavBar.ReImportBQVisibility = Visibility.Visible;
                        });

                        pbar.Percent = 100;
                    }
                    catch (Exception e)
                    {
                        // The error is logged inside the delegate, and the warning is shown
                        // through the application dispatcher.
                        ServiceManager.LoggerFacade.Error(e);
                        Application.Current.Dispatcher.Invoke(
                            () =>
                            {
                                GMessageHelper.ShowWarningInfo("导入失败，原因：" + e.Message);
                            }
                        );
                    }
                }, false);
            }
            catch (Exception e)
            {
                ServiceManager.LoggerFacade.Error(e);
                GMessageHelper.ShowWarningInfo("导入文件失败，原因：" + e.Message);
            }
        }

        /// <summary>
        /// Imports only the spreadsheet attachment, without a progress tasker; the PDF and Content
        /// are left as they are.
        /// </summary>
        private void ImportExcelHandler(object sender)
        {
            try
            {
                // Filters on ImportFileExt, whereas ImportFileHandler uses ImportFileExt2.
                OpenFileDialog dlg = new OpenFileDialog { Filter = string.Format(@"文件({0})|{0}", 清单NavBar.BQItemEntity.ImportFileExt) };
                bool? dialogResult = dlg.ShowDialog();
                if (dialogResult != true) return;
                var excelFileName = dlg.FileName;
                try
                {
                    // Only XLS and XLSX pass. Any other choice throws into the inner catch, with
                    // its extension in the message.
                    if (DocumentHelper.IsType(excelFileName, FileExt.XLS) ||
                        DocumentHelper.IsType(excelFileName, FileExt.XLSX))
                    {
                        // Written to the same sibling path that ImportFileHandler uses for
                        // spreadsheets, so either import replaces the other's attachment.
                        DocumentHelper.FileCopy(excelFileName, 清单NavBar.FilePath.TrimEnd(FileExt.PDF, StringComparison.Ordinal) + FileExt.XLSX);
                        清单NavBar.CanImport = true;
                        清单NavBar.ReImportZSMVisibility = Visibility.Collapsed;
                        // Toggled false and then true so the change is raised even when the flag
                        // was already set.
                        清单NavBar.IsImportSuccess = false;
                        清单NavBar.IsImportSuccess = true;
                        DataModel<Model>.Current.RaiseFileChanged();
                        GMessageHelper.ShowSuccessInfo("Excel清单附件 导入成功");
                    }
                    else
                    {
                        throw new Exception(String.Format("不支持的文件类型[{0}]", System.IO.Path.GetExtension(excelFileName)));
                    }
                }
                catch (Exception e)
                {
                    // The inner catch reports spreadsheet failures with their own message, and the
                    // outer catch covers the dialog.
                    ServiceManager.LoggerFacade.Error(e);
                    GMessageHelper.ShowWarningInfo("导入电子表格失败，原因：" + e.Message);
                }
            }
            catch (Exception e)
            {
                ServiceManager.LoggerFacade.Error(e);
                GMessageHelper.ShowWarningInfo("导入文件失败，原因：" + e.Message);
            }
        }
        /// <summary>
        /// 计算本页自带或加载的htmlpage的错误数量，需包括所有可能产生错误的部分
        /// </summary>
        /// <returns></returns>
        public override int SumErrorCount()
        {
            // No errors of its own are counted.
            return 0;
        }
        #endregion
    }
    /// <summary>
    /// Holds the nav bars for one list type and the shared collection they are built from.
    /// </summary>
    public class BQViewerPageModel : WpfPageModel
    {
        /// <summary>
        /// 文档控件
        /// </summary>
        private UserControl _document;

        public UserControl Document
        {
            get { return _document; }
            set
            {
                if (Equals(_document, value)) return;
                _document = value;
                RaisePropertyChanged("Document");
            }
        }
        private TemplateNode _selectedNode;


        public TemplateNode SelectedNode
        {
            get { return _selectedNode; }
            set
            {
                if (Equals(_selectedNode, value)) return;
                _selectedNode = value;
                RaisePropertyChanged("SelectedNode");
            }
        }
        private string _bqType;

        public string BQType
        {
            get { return _bqType; }
            set
            {
                if (string.Equals(_bqType, value, StringComparison.Ordinal)) return;
                _bqType = value;
                RaisePropertyChanged("BQType");
            }
        }

        /// <summary>
        /// node对应的文件
        /// </summary>
        private ObservableCollection<BQItem> _清单 = DataModel<Model>.Current.投标清单;
        /// <summary>
        /// Read from DataModel&lt;Model&gt;.Current.投标清单 when the object is created. Field
        /// initialisers run before the constructor body, so InitializeItems sees it; replacing it
        /// later does not rebuild Nodes.
        /// </summary>
        public ObservableCollection<BQItem> 清单
        {
            get { return _清单; }
            set
            {
                if (Equals(_清单, value)) return;
                _清单 = value;
                RaisePropertyChanged("清单");
            }
        }

        private ObservableCollection<BQNavBar> _nodes;

        /// <summary>
        /// 导航栏清单节点封装
        /// </summary>
        public ObservableCollection<BQNavBar> Nodes
        {
            get { return _nodes; }
            set
            {
                if (Equals(_nodes, value)) return;
                _nodes = value;
                RaisePropertyChanged("Nodes");
            }
        }

        public BQViewerPageModel(string type)
        {
            // Nodes must exist before InitializeItems adds to it, and BQType must be set first
            // because it filters the items.
            Nodes = new ObservableCollection<BQNavBar>();
            BQType = type;
            InitializeItems();
        }

        //BQItem解析为多个清单
        private void InitializeItems()
        {
            foreach (var item in 清单)
            {
                // Items whose 类型 differs from BQType are skipped, and the rest become tabs in
                // collection order.
                if (BQType != item.类型)
                    continue;
                var navBar = new BQNavBar(item);
                navBar.Title = item.名称;
                // 封面 and 总说明 each get a 总说明PageModel in a BQEmpty, and every other name gets a
                // BQEmptyPageModel in a BQEmpty2.
                if (item.名称 == "封面")
                {
                    navBar.CanImport = true;
                    // The relative path is set on the entity before the page model is built,
                    // overwriting any earlier value. For example, 类型 "投标清单" gives 投标清单 combined
                    // with 封面 plus the PDF extension.
                    item.FilePath = System.IO.Path.Combine(item.类型, item.名称 + FileExt.PDF);
                    // The cover is never required, so a missing cover file is not reported as an
                    // error.
                    navBar.MustImport = false;
                    navBar.ReImportTitle = "导入封面";
                    navBar.Content = new BQEmpty()
                    {
                        Name = item.名称,
                        DataContext = new 总说明PageModel(navBar)
                    };

                }
                else if (item.名称 == "总说明")
                {
                    navBar.CanImport = true;
                    item.FilePath = System.IO.Path.Combine(item.类型, item.名称 + FileExt.PDF);
                    // 总说明 is required only when the type is 投标清单.
                    navBar.MustImport = (item.类型 == "投标清单");

                    navBar.ReImportTitle = "导入总说明";
                    navBar.Content = new BQEmpty()
                    {
                        Name = item.名称,
                        DataContext = new 总说明PageModel(navBar)
                    };
                }
                else
                {
                    navBar.CanImport = true;
                    // Other items are named after their type rather than their name, so every such
                    // item of one type points at the same file.
                    item.FilePath = System.IO.Path.Combine(item.类型, item.类型 + FileExt.PDF);
                    navBar.MustImport = item.类型 == "投标清单";
                    navBar.ReImportTitle = "导入Excel清单附件";
                    navBar.ReImportBQTitle = "重新导入清单";
                    // BQEmptyPageModel's constructor hands its commands to navBar and reads
                    // IsImportSuccess, so the titles and flags above are set before it runs.
                    navBar.Content = new BQEmpty2()
                    {
                        Name = item.名称,
                        DataContext = new BQEmptyPageModel(navBar)
                    };

                }

                Nodes.Add(navBar);
            }
        }

        /// <summary>
        /// 计算本页自带或加载的htmlpage的错误数量，需包括所有可能产生错误的部分
        /// </summary>
        /// <returns></returns>
        public override int SumErrorCount()
        {
            var errorCount = 0;
            foreach (var node in Nodes)
            {
                // Each nav bar also stores its own count in ErrorCount while being summed.
                errorCount += node.SumErrorCount();
            }
            return errorCount;
        }
    }
}
