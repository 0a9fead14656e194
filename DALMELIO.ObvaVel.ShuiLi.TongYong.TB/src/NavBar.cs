/*
 * Bindable node for document tabs. Each NavBar carries a title, optional tip text, selection
 * state, a viewer control, a PDF path, an export name, a parent and child nodes. Nodes with
 * ChdItems are shown as nested TabDocument controls and nodes with a file as PDF viewers, while
 * Parent tells the export code whether a node is top level. Setters raise change notifications
 * only when the value differs. DocPreviewPageModel holds the list bound by BidDocumentPad and
 * TabDocument.
 */
using DALMELIO.Framework;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    public class NavBar : NotifyModel
    {
        private string _title = "";
        public string Title
        {
            // With tip text set, a title longer than six characters is cut to its last six behind
            // an ellipsis, so "ABCDEFGHIJ" becomes "...EFGHIJ". Without tip text, the full title
            // is returned.
            get { if (_title.Length > 6 && HasTipText) return String.Format("...{0}", _title.Substring(_title.Length - 6)); else return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        private string _tipText;
        /// <summary>
        /// IsNullOrEmpty covers the unset field, which is null until TipText is assigned.
        /// </summary>
        public bool HasTipText => !String.IsNullOrEmpty(TipText);

        public string TipText
        {
            get { return _tipText; }
            set
            {
                if (String.Equals(_tipText, value, StringComparison.Ordinal))
                    return;

                // Title and HasTipText are raised too, because the shortened title depends on
                // whether tip text exists.
                _tipText = value;
                RaisePropertyChanged(nameof(HasTipText));
                RaisePropertyChanged(nameof(Title));
                RaisePropertyChanged(nameof(TipText));
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        private UserControl? _viewer;//每一个节点的对应的控件
        public UserControl? Viewer
        {
            get { return _viewer; }
            set
            {
                if (object.Equals(_viewer, value))
                    return;

                _viewer = value;
                RaisePropertyChanged("Viewer");
            }
        }
        //PDF文档路径
        private string? _filePath;
        public string? FilePath
        {
            get { return _filePath; }
            set
            {
                if (String.Equals(_filePath, value, StringComparison.Ordinal))
                    return;
                _filePath = value;
                RaisePropertyChanged("FilePath");
            }
        }
        //导出文档名称
        private string? _exportName;
        public string? ExportName
        {
            get { return _exportName; }
            set
            {
                if (string.Equals(_exportName, value, StringComparison.Ordinal))
                    return;
                _exportName = value;
                RaisePropertyChanged("ExportName");
            }
        }
        //父级
        private NavBar? _parent;
        /// <summary>
        /// Setting Parent does not add this node to the parent's ChdItems; the two links are kept
        /// separately.
        /// </summary>
        public NavBar? Parent
        {
            get { return _parent; }
            set
            {
                if (object.Equals(_parent, value))
                    return;

                _parent = value;
                RaisePropertyChanged("Parent");
            }
        }

        private ObservableCollection<NavBar>? _chdItems;
        public ObservableCollection<NavBar>? ChdItems
        {
            get { return _chdItems; }
            set
            {
                if (object.Equals(_chdItems, value))
                    return;

                _chdItems = value;
                RaisePropertyChanged("ChdItems");
            }
        }

        public NavBar()
        { }

        /// <summary>
        /// Only links the parent; all other properties keep their defaults.
        /// </summary>
        public NavBar(NavBar? parent)
        {
            Parent = parent;
        }

        public NavBar(string? path)
        {
            FilePath = path;
        }
    }

    /// <summary>
    /// 文档预览页面模型
    /// </summary>
    public class DocPreviewPageModel : NotifyModel
    {
        /// <summary>
        /// The list used as DataContext by BidDocumentPad and TabDocument; setting a new instance
        /// raises TabItems.
        /// </summary>
        private ObservableCollection<NavBar>? _tabItems;
        public ObservableCollection<NavBar>? TabItems
        {
            get { return _tabItems; }
            set
            {
                if (object.Equals(_tabItems, value))
                    return;

                _tabItems = value;
                RaisePropertyChanged("TabItems");
            }
        }
    }
}
