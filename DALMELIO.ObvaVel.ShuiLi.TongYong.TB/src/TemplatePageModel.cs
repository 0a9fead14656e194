/*
 * Serves as the view model for a page that shows a tree of template nodes and the document of the
 * selected node. The constructor stores the tree, selects its first node, subscribes to the
 * model's own PropertyChanged event and creates one RelayCommand for each toolbar action. A
 * SelectedNode change flows through TemplatePageModel_PropertyChanged, which sets the toolbar
 * flags and height and then calls OpenDocument to replace the bound Document. The commands all act
 * on SelectedNode: preview renders HTML to a temporary PDF, import writes a user file into the
 * node's directory, export copies the Word companion out, and delete and move edit the sibling
 * collection found by Siblings. Errors are logged and shown as a warning rather than thrown to the
 * caller.
 */
namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    using DALMELIO.Framework;
    using Microsoft.Win32;
    using PropertyChanged;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Page model for the template tree: tracks the selected node, shows it as HTML or PDF, and
    /// drives import, export and preview.
    /// </summary>
    public class TemplatePageModel : WpfPageModel
    {
        private ObservableCollection<TemplateNode> _docTree;

        private UserControl _document;

        private TemplateNode _selectedNode;

        private RelayCommand _previewCommand;

        private RelayCommand _importFileCommand;

        private RelayCommand _exportTemplateCommand;

        private RelayCommand _deleteNodeCommand;

        private RelayCommand _insertChdNodeCommand;

        private RelayCommand _moveUpCommand;

        private RelayCommand _moveDownCommand;

        private bool _previewVisibility;

        private bool _importVisibility;

        /// <summary>
        /// Holds 30 or 0 when set by the selection handler; the view binds the toolbar row height
        /// to it.
        /// </summary>
        private double _toolsHeight;

        public ObservableCollection<TemplateNode> DocTree
        {
            get
            {
                return _docTree;
            }
            set
            {
                // object.Equals on the collection compares references, so assigning the same
                // collection again raises no notification.
                if (object.Equals(_docTree, value))
                {
                    return;
                }

                _docTree = value;
                RaisePropertyChanged("DocTree");
            }
        }

        public UserControl Document
        {
            get
            {
                return _document;
            }

            set
            {
                if (object.Equals(_document, value))
                {
                    return;
                }

                _document = value;
                RaisePropertyChanged("Document");
            }
        }

        public TemplateNode SelectedNode
        {
            get
            {
                return _selectedNode;
            }

            set
            {
                // The equality guard means picking the node that is already selected raises no
                // PropertyChanged, so the document is not reloaded and the toolbar is not
                // recomputed.
                if (object.Equals(_selectedNode, value))
                {
                    return;
                }

                _selectedNode = value;
                // This notification is what TemplatePageModel_PropertyChanged listens for; it
                // drives the toolbar flags and the OpenDocument call.
                RaisePropertyChanged("SelectedNode");
            }
        }

        public RelayCommand PreviewCommand
        {
            get
            {
                return _previewCommand;
            }

            set
            {
                if (object.Equals(_previewCommand, value))
                {
                    return;
                }

                _previewCommand = value;
                RaisePropertyChanged("PreviewCommand");
            }
        }

        public RelayCommand ImportFileCommand
        {
            get
            {
                return _importFileCommand;
            }

            set
            {
                if (object.Equals(_importFileCommand, value))
                {
                    return;
                }

                _importFileCommand = value;
                RaisePropertyChanged("ImportFileCommand");
            }
        }

        public RelayCommand ExportTemplateCommand
        {
            get
            {
                return _exportTemplateCommand;
            }

            set
            {
                if (object.Equals(_exportTemplateCommand, value))
                {
                    return;
                }

                _exportTemplateCommand = value;
                RaisePropertyChanged("ExportTemplateCommand");
            }
        }

        public RelayCommand DeleteNodeCommand
        {
            get
            {
                return _deleteNodeCommand;
            }

            set
            {
                if (object.Equals(_deleteNodeCommand, value))
                {
                    return;
                }

                _deleteNodeCommand = value;
                RaisePropertyChanged("DeleteNodeCommand");
            }
        }

        public RelayCommand InsertChdNodeCommand
        {
            get
            {
                return _insertChdNodeCommand;
            }

            set
            {
                if (object.Equals(_insertChdNodeCommand, value))
                {
                    return;
                }

                _insertChdNodeCommand = value;
                RaisePropertyChanged("InsertChdNodeCommand");
            }
        }

        public RelayCommand MoveUpCommand
        {
            get
            {
                return _moveUpCommand;
            }

            set
            {
                if (object.Equals(_moveUpCommand, value))
                {
                    return;
                }

                _moveUpCommand = value;
                RaisePropertyChanged("MoveUpCommand");
            }
        }

        public RelayCommand MoveDownCommand
        {
            get
            {
                return _moveDownCommand;
            }

            set
            {
                if (object.Equals(_moveDownCommand, value))
                {
                    return;
                }

                _moveDownCommand = value;
                RaisePropertyChanged("MoveDownCommand");
            }
        }

        public bool PreviewVisibility
        {
            get
            {
                return _previewVisibility;
            }

            set
            {
                // Same-value assignments return early, so the selection handler can set these
                // flags on every change without raising redundant notifications.
                if (_previewVisibility == value)
                {
                    return;
                }

                _previewVisibility = value;
                RaisePropertyChanged("PreviewVisibility");
            }
        }

        public bool ImportVisibility
        {
            get
            {
                return _importVisibility;
            }

            set
            {
                if (_importVisibility == value)
                {
                    return;
                }

                _importVisibility = value;
                RaisePropertyChanged("ImportVisibility");
            }
        }

        public double ToolsHeight
        {
            get
            {
                return _toolsHeight;
            }

            set
            {
                // Exact comparison is enough because the handler only ever assigns the literals 30
                // and 0.
                if (_toolsHeight == value)
                {
                    return;
                }

                _toolsHeight = value;
                RaisePropertyChanged("ToolsHeight");
            }
        }

        /// <summary>
        /// If tree is null, the DocTree setter leaves the field null, DocTree.Count throws, and the
        /// catch shows the message before any command is created, so every command property stays
        /// null.
        /// </summary>
        public TemplatePageModel(ObservableCollection<TemplateNode> tree)
        {
            try
            {
                DocTree = tree;
                // Selecting the first node raises SelectedNode through the two-way IsSelected
                // binding only once the view exists; an empty tree leaves nothing selected.
                if (DocTree.Count > 0)
                {
                    DocTree[0].IsSelected = true;
                }
                // Subscribed after DocTree is set, so the initial DocTree change does not reach
                // the handler.
                this.PropertyChanged += TemplatePageModel_PropertyChanged;
                // Each handler takes the command parameter as sender and ignores it; they all work
                // from SelectedNode instead.
                PreviewCommand = new RelayCommand(this.PreviewHandler);
                ImportFileCommand = new RelayCommand(this.ImportFileHandler);
                ExportTemplateCommand = new RelayCommand(this.ExportTemplateHandler);
                DeleteNodeCommand = new RelayCommand(this.DeleteNodeHandler);
                InsertChdNodeCommand = new RelayCommand(this.InsertChdNodeHandler);
                MoveUpCommand = new RelayCommand(this.MoveUpHandler);
                MoveDownCommand = new RelayCommand(this.MoveDownHandler);
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
                GMessageHelper.ShowWarningInfo(ex.Message);
            }
        }

        /// <summary>
        /// Every selection change recomputes the toolbar and reloads the document; a null
        /// SelectedNode throws here and is only logged.
        /// </summary>
        private void TemplatePageModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Only SelectedNode changes are handled; the model's own notifications for the
                // flags, height and Document also arrive here and are ignored.
                if (e.PropertyName == nameof(SelectedNode))
                {
                    // HTML preview is offered only in debug mode.
                    PreviewVisibility = ServiceManager.IsDebug && SelectedNode.IsHtml();
                    // The import button follows the node's CanUpdate result regardless of debug
                    // mode.
                    ImportVisibility = SelectedNode.CanUpdate();
                    // The toolbar row collapses to zero height when no button would be visible.
                    this.ToolsHeight = ((PreviewVisibility || ImportVisibility) ? 30 : 0);
                    // Runs after the flags are set; OpenDocument catches and reports its own
                    // failures, so a failed open does not undo the toolbar state.
                    OpenDocument(SelectedNode);
                }
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
            }
        }

        private void PreviewHandler(object sender)
        {
            try
            {
                if (SelectedNode == null)
                {
                    throw new Exception("未选中任何节点！");
                }

                // For a node that is not HTML the command does nothing and shows no message.
                if (SelectedNode.IsHtml())
                {
                    // A fresh GUID name avoids clashing with a PDF still held open by a previous
                    // preview.
                    string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".pdf");
                    // The node's HTML file is rendered with its PageModel into the temporary path
                    // before the viewer is launched.
                    SelectedNode.FilePath().SaveHtmlToPDF(SelectedNode.PageModel, temp);
                    // Opens the PDF with the shell's default viewer.
                    Process.Start(temp);
                }
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
                GMessageHelper.ShowWarningInfo("预览失败，原因：" + ex.Message);
            }
        }

        private void ImportFileHandler(object sender)
        {
            try
            {
                if (SelectedNode == null)
                {
                    throw new Exception("未选中任何节点！");
                }

                OpenFileDialog ofd = new OpenFileDialog();
                // The node's own extension pattern serves as both label and filter.
                ofd.Filter = $"文件({SelectedNode.UserFileExt})|{SelectedNode.UserFileExt}";
                // ShowDialog returns a nullable bool, so both cancel and null end the import with
                // nothing changed.
                if (ofd.ShowDialog() != true)
                {
                    return;
                }

                string source = ofd.FileName;
                // ConsumingTime is a rough duration hint; PDF imports are only copied, Word
                // imports are converted, hence the larger value.
                var pbar = new ProgressBarTasker("导入文件") { ConsumingTime = Path.GetExtension(source) == FileExt.PDF ? 3 : 10 };
                // Runs off the UI thread, so errors are caught inside the task; the outer catch
                // only sees failures before the task starts.
                pbar.StartAsync(() =>
                {
                    try
                    {
                        // Progress advances in fixed steps: 20 before any file work, 90 after the
                        // file and data are updated, 100 once the document is reopened.
                        pbar.Percent = 20;
                        // The node's user directory is created on first import.
                        string dir = SelectedNode.UserFileDir();
                        if (!Directory.Exists(dir))
                        {
                            Directory.CreateDirectory(dir);
                        }

                        // The target name comes from the node's File, not the chosen file's name,
                        // so each import replaces the same single file for that node.
                        string target = Path.Combine(dir, SelectedNode.File);
                        // Releases any viewer handle on the target before it is overwritten.
                        DocumentHelper.CloseFile(target);

                        // Word sources are checked with IsWord before conversion, so a locked or
                        // invalid file stops the import before anything is written.
                        if (source.IsType(FileExt.DOCX))
                        {
                            if (!DocumentHelper.IsWord(source))
                            {
                                throw new Exception("文件被其他软件占用或者不是有效的doc、docx格式！");
                            }

                            // The target keeps the .pdf name; the Word source is stored beside it
                            // with a .docx extension so the template can be exported later.
                            new WordHelper().WordToPdf(source, target);
                            // The companion path strips FileExt.PDF from the end of target and
                            // appends FileExt.DOCX, which is the same rule ExportTemplateHandler
                            // uses to look the companion up.
                            DocumentHelper.FileCopy(source, target.TrimEnd(FileExt.PDF, StringComparison.Ordinal) + FileExt.DOCX);
                        }
                        else if (source.IsType(FileExt.PDF))
                        {
                            // Signed PDFs are rejected.
                            if (source.IsSignature())
                            {
                                throw new Exception("文件中检测到签章！");
                            }

                            // Reads the outline before copying; a PDF whose outline cannot be read
                            // fails here and is not imported.
                            PDFHelper.GetOutlines(source, false);
                            // A PDF source is copied unchanged to the target name; no Word
                            // companion is written in this branch.
                            DocumentHelper.FileCopy(source, target);
                        }
                        else
                        {
                            // Unsupported types are rejected after CloseFile and the directory
                            // creation have already run, but before any file is written.
                            throw new Exception($"不支持的文件类型[{Path.GetExtension(source)}]");
                        }

                        // Recorded only after the file is written, so a failed import leaves the
                        // previous user file in effect.
                        SelectedNode.UserFile = SelectedNode.File;
                        // Marks the model as changed, as delete and move do after editing the
                        // tree.
                        DataModel<Model>.Current.RaiseFileChanged();
                        pbar.Percent = 90;
                        // Document is bound to the view, so it must be replaced on the UI thread.
                        Application.Current.Dispatcher.Invoke(() => { OpenDocument(SelectedNode); });
                        pbar.Percent = 100;
                    }
                    catch (Exception ex)
                    {
                        ServiceManager.LoggerFacade.Error(ex);
                        GMessageHelper.ShowWarningInfo("导入失败，原因：" + ex.Message);
                    }
                }, false);
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
                GMessageHelper.ShowWarningInfo("导入附件失败，原因：" + ex.Message);
            }
        }

        private void ExportTemplateHandler(object sender)
        {
            try
            {
                if (SelectedNode == null)
                {
                    throw new Exception("未选中任何节点！");
                }

                // Looks for the .docx companion written next to the node's PDF; nodes without one
                // cannot be exported.
                var docx = SelectedNode.FilePath().TrimEnd(FileExt.PDF, StringComparison.Ordinal) + FileExt.DOCX;
                // A node whose companion was never written, such as one imported from a PDF, fails
                // here before the save dialog opens.
                if (!File.Exists(docx))
                {
                    throw new Exception("不存在模板文件！");
                }

                SaveFileDialog sfd = new SaveFileDialog();
                // The save dialog starts on the user's desktop.
                sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                sfd.Filter = "范本文件(*.docx)|*.docx";
                // The suggested name is the node's File stem with the .docx extension, independent
                // of where the companion is stored.
                sfd.FileName = System.IO.Path.GetFileNameWithoutExtension(SelectedNode.File) + FileExt.DOCX;
                if (sfd.ShowDialog() != true)
                {
                    return;
                }

                // Only the stored companion is copied; the node and its PDF are left as they are.
                DocumentHelper.FileCopy(docx, sfd.FileName);
                GMessageHelper.Success("文件导出成功");
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
                GMessageHelper.ShowWarningInfo("导出失败，原因：" + ex.Message);
            }
        }

        private void DeleteNodeHandler(object sender)
        {
            try
            {
                if (SelectedNode == null)
                {
                    throw new Exception("未选中任何节点！");
                }

                // Deletion is allowed only for nodes whose Delete flag is set.
                if (!SelectedNode.Delete)
                {
                    throw new Exception("此节点不可删除");
                }

                // If the node is not found in the tree, Siblings returns null and Remove throws,
                // which is reported as a delete failure. SelectedNode itself is not reset here.
                Siblings(DocTree, SelectedNode).Remove(SelectedNode);
                DataModel<Model>.Current.RaiseFileChanged();
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
                GMessageHelper.ShowWarningInfo("删除失败，原因：" + ex.Message);
            }
        }

        private void InsertChdNodeHandler(object sender)
        {
            try
            {
                if (SelectedNode == null)
                {
                    throw new Exception("未选中任何节点！");
                }
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
                GMessageHelper.ShowWarningInfo("新增失败，原因：" + ex.Message);
            }
        }

        private void MoveUpHandler(object sender)
        {
            try
            {
                if (SelectedNode == null)
                {
                    throw new Exception("未选中任何节点！");
                }

                // The sibling collection contains SelectedNode, so IndexOf finds it and the index
                // is never negative here.
                var siblings = Siblings(DocTree, SelectedNode);
                int index = siblings.IndexOf(SelectedNode);
                // For example, a node at index 2 moves to index 1; a node already first is left
                // alone and no change is raised.
                if (index > 0)
                {
                    siblings.Move(index, index - 1);
                    DataModel<Model>.Current.RaiseFileChanged();
                }
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
                GMessageHelper.ShowWarningInfo("移动失败，原因：" + ex.Message);
            }
        }

        private void MoveDownHandler(object sender)
        {
            try
            {
                if (SelectedNode == null)
                {
                    throw new Exception("未选中任何节点！");
                }

                var siblings = Siblings(DocTree, SelectedNode);
                int index = siblings.IndexOf(SelectedNode);
                // For example, with three siblings a node at index 1 moves to index 2, while the
                // node at index 2 stays put and no change is raised.
                if (index < siblings.Count - 1)
                {
                    siblings.Move(index, index + 1);
                    DataModel<Model>.Current.RaiseFileChanged();
                }
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
                GMessageHelper.ShowWarningInfo("移动失败，原因：" + ex.Message);
            }
        }

        /// <summary>The collection that holds the node: the tree's root collection or its parent node's ChildNodes.</summary>
        private static ObservableCollection<TemplateNode> Siblings(ObservableCollection<TemplateNode> nodes, TemplateNode node)
        {
            // Each level is checked as a whole before descending, so a node is found at the
            // shallowest level where it appears.
            if (nodes.Contains(node))
            {
                return nodes;
            }

            // Searches depth first through each child's ChildNodes in order, stopping at the first
            // collection that contains the node.
            foreach (var child in nodes)
            {
                var found = Siblings(child.ChildNodes, node);
                if (found != null)
                {
                    return found;
                }
            }

            // Null means the node is in neither this collection nor any collection below it.
            return null;
        }

        /// <summary>
        /// HTML nodes render from their page model; Word nodes show the imported PDF when present,
        /// otherwise the template PDF.
        /// </summary>
        private void OpenDocument(TemplateNode node)
        {
            try
            {
                // HTML is tested first, so a node that reports both HTML and Word is shown as
                // HTML.
                if (node.IsHtml())
                {
                    if (node.PageModel == null)
                    {
                        // An HTML node cannot render without a page model, so it is reported with
                        // its runtime type name.
                        throw new Exception($"不支持的文件类型[{node.GetType().Name}]");
                    }
                    // The HTML view opens positioned at the node's BookMark.
                    this.Document = node.FilePath().OpenHtml(node.PageModel, node.BookMark);
                }
                else if (node.IsWord())
                {
                    // A user file recorded but missing on disk is cleared so the template PDF is
                    // shown instead.
                    if (node.HasUserFile() && !File.Exists(node.UserFilePath()))
                    {
                        // The clearing changes the node itself but raises no file change, unlike a
                        // successful import.
                        node.UserFile = "";
                    }
                    if (node.HasUserFile())
                    {
                        // The imported file takes precedence, shown with bookmarks visible and the
                        // viewer buttons hidden.
                        this.Document = node.UserFilePath().OpenPDF(buttonVisibility: false, bookMarkVisibility: true, bookMarkName: node.BookMark);
                    }
                    else
                    {
                        this.Document = node.FilePath().OpenPDF(buttonVisibility: false, bookMarkVisibility: true, bookMarkName: node.BookMark);
                    }
                }
                else
                {
                    // Nodes that are neither HTML nor Word are reported by their runtime type
                    // name, and the previous Document stays in place.
                    throw new Exception($"不支持的文件类型[{node.GetType().Name}]");
                }
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
                GMessageHelper.ShowWarningInfo("打开失败，原因：" + ex.Message);
            }
        }

        /// <summary>
        /// Sums errors from top-level nodes only; each node is responsible for counting its own
        /// children.
        /// </summary>
        public override int SumErrorCount()
        {
            // An empty tree yields 0.
            int errorCount = 0;
            foreach (TemplateNode item in DocTree)
            {
                errorCount += item.SumErrorCount();
            }

            return errorCount;
        }
    }
}
