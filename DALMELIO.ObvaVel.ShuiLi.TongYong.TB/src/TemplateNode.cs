/*
 * TemplateNode is a bindable model for one node of a template tree, and each setter raises a
 * change notification only when the new value differs from the stored one. The extension methods
 * in TemplateNodeExtension resolve its file names to folders under the current solution's work
 * directory: .html templates go under 范本, other templates under 模板, and imported user files under
 * 附件. ValidateExpr checks on disk that these files exist, and SumErrorCount adds up either the
 * page model's errors or these file checks, depending on the node kind. An HTML node's page model
 * is created by reflection from a class name derived from its file name, using a type table that
 * is built on the first lookup and kept in a static field.
 */
using DALMELIO.Framework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// Describes a single node in the template tree; whether it is an HTML or Word node follows
    /// from the extension of File.
    /// </summary>
    public class TemplateNode : WpfPageModel
    {

        private bool _MarkNode = false;
        private string _BookMark;
        private string _File;
        private string _UserFile;
        private bool _MustImportUserFile = false;
        private string _UserFileExt;
        private bool _Move = false;
        private bool _Delete = false;
        /// <summary>
        /// Starts as an empty collection, so a new node can have children added without first
        /// assigning one.
        /// </summary>
        private ObservableCollection<TemplateNode> _ChildNodes = new ObservableCollection<TemplateNode>();
        /// <summary>
        /// 是否独立章节
        /// </summary>
        public bool MarkNode
        {
            get
            {
                return _MarkNode;
            }
            set
            {
                if (_MarkNode == value)
                {
                    return;
                }
                _MarkNode = value;
                this.RaisePropertyChanged("MarkNode");
            }
        }
        /// <summary>
        /// 独立章节的标识
        /// </summary>
        public string BookMark
        {
            get
            {
                return _BookMark;
            }
            set
            {
                // The comparison is ordinal, so a value that differs only in letter case still
                // counts as a change and raises the notification.
                if (string.Equals(_BookMark, value, StringComparison.Ordinal))
                {
                    return;
                }
                _BookMark = value;
                this.RaisePropertyChanged("BookMark");
            }
        }
        /// <summary>
        /// 模板文件对应的文件名
        /// </summary>
        public string File
        {
            get
            {
                return _File;
            }
            set
            {
                if (string.Equals(_File, value, StringComparison.Ordinal))
                {
                    return;
                }
                _File = value;
                this.RaisePropertyChanged("File");
            }
        }
        /// <summary>
        /// 导入的用户文件名
        /// </summary>
        public string UserFile
        {
            get
            {
                return _UserFile;
            }
            set
            {
                if (string.Equals(_UserFile, value, StringComparison.Ordinal))
                {
                    return;
                }
                _UserFile = value;
                this.RaisePropertyChanged("UserFile");
            }
        }
        /// <summary>
        /// 是否禁止不导入用户文件
        /// </summary>
        public bool MustImportUserFile
        {
            get
            {
                return _MustImportUserFile;
            }
            set
            {
                if (_MustImportUserFile == value)
                {
                    return;
                }
                _MustImportUserFile = value;
                this.RaisePropertyChanged("MustImportUserFile");
            }
        }
        /// <summary>
        /// 如果能更新，则此处不为空，记录的是更新后的用户文件所属的类型
        /// </summary>
        public string UserFileExt
        {
            get
            {
                return _UserFileExt;
            }
            set
            {
                if (string.Equals(_UserFileExt, value, StringComparison.Ordinal))
                {
                    return;
                }
                _UserFileExt = value;
                this.RaisePropertyChanged("UserFileExt");
            }
        }
        /// <summary>
        /// 该节点以及任何子节点，是否允许用户通过界面上下移动
        /// </summary>
        public bool Move
        {
            get
            {
                return _Move;
            }
            set
            {
                if (_Move == value)
                {
                    return;
                }
                _Move = value;
                this.RaisePropertyChanged("Move");
            }
        }
        /// <summary>
        /// 该节点以及任何子节点，是否允许用户通过界面删除
        /// </summary>
        public bool Delete
        {
            get
            {
                return _Delete;
            }
            set
            {
                if (_Delete == value)
                {
                    return;
                }
                _Delete = value;
                this.RaisePropertyChanged("Delete");
            }
        }
        /// <summary>
        /// 子节点
        /// </summary>
        public ObservableCollection<TemplateNode> ChildNodes
        {
            get
            {
                return _ChildNodes;
            }
            set
            {
                // object.Equals compares the collections by reference, so assigning the same
                // instance does nothing, while a different instance with the same items still
                // raises the notification.
                if (object.Equals(_ChildNodes, value))
                {
                    return;
                }
                _ChildNodes = value;
                this.RaisePropertyChanged("ChildNodes");
            }
        }
        /// <summary>
        /// Nodes are visible unless this is set to false.
        /// </summary>
        private bool _IsVisible = true;
        /// <summary>
        /// 在模板选择界面是否显示，如果为false，则模板不复制到工作目录
        /// </summary>
        public bool IsVisible
        {
            get { return _IsVisible; }
            set
            {
                if (_IsVisible == value)
                {
                    return;
                }
                _IsVisible = value;
                this.RaisePropertyChanged("IsVisible");
            }
        }
        private HtmlPageModel _PageModel;
        /// <summary>
        /// 对应的PageModel
        /// </summary>
        [XmlIgnore]
        public HtmlPageModel PageModel
        {
            get
            {
                // Resolved once from the file name by convention; if no class matches, this stays
                // null and the lookup is repeated on every get.
                if (_PageModel == null)
                {
                    _PageModel = TemplateNodeExtension.TryGetPageModel(this);
                }
                return _PageModel;
            }
            set
            {
                // Setting null clears the cached model, so the next get looks up the class again
                // and creates a fresh instance.
                if (object.Equals(_PageModel, value))
                {
                    return;
                }
                _PageModel = value;
                this.RaisePropertyChanged("PageModel");
            }
        }
        /// <summary>
        /// Checks on disk that the template and the imported file exist; an empty return value
        /// means the field is valid.
        /// </summary>
        protected override string ValidateExpr(string columnName)
        {
            // Any column other than File and UserFile is always valid. An empty File name is also
            // valid here, because only a named file that is missing from its folder is reported.
            if (columnName == "File")
            {
                if (this.HasFile())
                {
                    if (!System.IO.File.Exists(this.FilePath()))
                    {
                        return "模板文件不存在";
                    }
                }
            }
            else if (columnName == "UserFile")
            {
                if (this.MustImportUserFile)
                {
                    // A node that must import a file is invalid both when no file name is set and
                    // when the named file is missing from the attachment folder.
                    if (!this.HasUserFile() || !System.IO.File.Exists(this.UserFilePath()))
                    {
                        return "尚未导入用户文件";
                    }
                }
                else if (this.HasUserFile())
                {
                    // When the import is optional, having no file name is fine, but a name whose
                    // file has gone from the 附件 folder is reported with a different message.
                    if (!System.IO.File.Exists(this.UserFilePath()))
                    {
                        return "导入的用户文件丢失";
                    }
                }
            }
            return string.Empty;
        }
        public override int SumErrorCount()
        {
            int errorCount = 0;
            // HTML nodes report the errors of their page model, while Word nodes only check that
            // their files exist.
            if (this.IsHtml() && this.PageModel != null)
            {
                // Reading PageModel may create the model here. An HTML node whose file name
                // matches no page-model class adds no errors.
                errorCount += PageModel.SumErrorCount();
            }
            if (this.IsWord())
            {
                errorCount += base.SumValidateErrors(new List<string>() { "File", "UserFile" });
            }
            // The total is stored in ErrorCount and then returned through the base property.
            ErrorCount = errorCount;
            return base.ErrorCount;
        }
    }
    public static class TemplateNodeExtension
    {
        public static ENodeEnum NodeEnum(this TemplateNode node)
        {
            // The extension is lower-cased before the comparison, so "A.HTML" is also treated as
            // an HTML node.
            var ext = Path.GetExtension(node.File);
            // Any extension other than .html, including none, counts as a Word node, and a null
            // File also takes this branch.
            if (ext?.ToLower() == ".html")
            {
                // MarkNode only chooses between the chapter and plain variants. For example,
                // "A.html" with MarkNode true gives HtmlMark, and "A.docx" with it false gives
                // WordNode.
                return node.MarkNode ? ENodeEnum.HtmlMark : ENodeEnum.HtmlNode;
            }
            else
            {
                return node.MarkNode ? ENodeEnum.WordMark : ENodeEnum.WordNode;
            }
        }
        public static bool IsHtml(this TemplateNode node)
        {
            var nodeType = node.NodeEnum();
            // NodeEnum always returns one of four values, so IsHtml and IsWord are exact opposites
            // for every node.
            return nodeType == ENodeEnum.HtmlMark || nodeType == ENodeEnum.HtmlNode;
        }
        public static bool IsWord(this TemplateNode node)
        {
            var nodeType = node.NodeEnum();
            return nodeType == ENodeEnum.WordMark || nodeType == ENodeEnum.WordNode;
        }
        public static bool HasFile(this TemplateNode node)
        {
            return !string.IsNullOrEmpty(node.File);
        }
        public static string FileDir(this TemplateNode node)
        {
            var ext = Path.GetExtension(node.File);
            // Unlike NodeEnum, this requires File to be set, because a null File gives a null
            // extension and ToLower then throws. FilePath checks HasFile before it calls this.
            if (ext.ToLower() == ".html")
            {
                // For example, "XPage.html" resolves to WorkDir\示范文本\范本\XPage.html. An empty
                // extension falls through to the 模板 folder.
                return Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "示范文本", "范本");
            }
            else
            {
                return Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "示范文本", "模板");
            }
        }
        public static string FilePath(this TemplateNode node)
        {
            if (!HasFile(node))
            {
                // Throws when File is empty, so callers check HasFile first.
                throw new Exception("节点未配置文件");
            }
            return Path.Combine(node.FileDir(), node.File);
        }
        public static bool HasUserFile(this TemplateNode node)
        {
            return !string.IsNullOrEmpty(node.UserFile);
        }
        public static string UserFileDir(this TemplateNode node)
        {
            // The node is not used, so every imported user file shares this one folder, and files
            // with the same name overwrite each other.
            return Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "示范文本", "附件");
        }
        public static string UserFilePath(this TemplateNode node)
        {
            if (!HasUserFile(node))
            {
                throw new Exception("节点尚未导入用户文件");
            }
            return Path.Combine(node.UserFileDir(), node.UserFile);
        }
        public static bool CanUpdate(this TemplateNode node)
        {
            // This is true whenever UserFileExt holds any non-empty text; the extension itself is
            // not checked.
            return !string.IsNullOrEmpty(node.UserFileExt);
        }
        public static string PageModelClassName(this TemplateNode node)
        {
            // File must be set, because a null name would make EndsWith throw. TryGetPageModel
            // calls this only after HasFile.
            var fileName = Path.GetFileNameWithoutExtension(node.File);
            // "XPage.html" maps to "XPageModel", and any other name "X" maps to "XPageModel" as
            // well.
            if (!fileName.EndsWith("Page"))
            {
                // The suffix test is case-sensitive, so "Xpage" becomes "XpagePageModel" and not
                // "XpageModel".
                return string.Format("{0}PageModel", fileName);
            }
            else
            {
                return string.Format("{0}Model", fileName);
            }
        }
        /// <summary>
        /// Maps a simple class name to its type. Because the key leaves out the namespace, two
        /// qualifying classes with the same name make Add throw while the table is being built.
        /// </summary>
        static Dictionary<string, Type> _pageModelTypes;
        public static HtmlPageModel TryGetPageModel(this TemplateNode node)
        {
            if (HasFile(node))
            {
                //从程序集中获取符合规则的PageModel
                if (_pageModelTypes == null)
                {
                    var baseType = typeof(HtmlPageModel);
                    _pageModelTypes = new Dictionary<string, Type>();
                    // Only classes in the assembly that contains this code are found; page models
                    // defined elsewhere never match.
                    var assembly = Assembly.GetExecutingAssembly();
                    foreach (var type in assembly.GetTypes())
                    {
                        // Only types whose name ends in "PageModel" and that derive, directly or
                        // through other classes, from HtmlPageModel are registered.
                        if (type.Name.EndsWith("PageModel"))
                        {
                            // The search starts from the base type, so HtmlPageModel itself is
                            // never registered, only the classes that derive from it.
                            var ancestor = type.BaseType;
                            while (ancestor != null)
                            {
                                if (ancestor == baseType)
                                {
                                    _pageModelTypes.Add(type.Name, type);
                                    break;
                                }
                                else
                                {
                                    ancestor = ancestor.BaseType;
                                }
                            }
                        }
                    }
                }
                var pageModelName = node.PageModelClassName();
                if (!string.IsNullOrEmpty(pageModelName))
                {
                    if (_pageModelTypes.ContainsKey(pageModelName))
                    {
                        // Each call creates a new instance through the parameterless constructor,
                        // so the result is cached only by the PageModel getter.
                        return Activator.CreateInstance(_pageModelTypes[pageModelName]) as HtmlPageModel;
                    }
                }
            }
            // A node with no file, or whose derived class name is not in the table, gets null.
            return null;
        }
    }
}
