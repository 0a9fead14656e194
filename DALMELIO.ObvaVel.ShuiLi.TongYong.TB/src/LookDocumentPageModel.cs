/*
 * Builds the tab list for one tender document: "招标文件" or "工程量清单" each give a single selected tab
 * for a fixed PDF in the solution's 招标书/GEFile folder, and any other name leaves TabItems empty.
 * The viewer is opened at construction when the file exists and stays null otherwise. CurrNavBar
 * and Viewer are bindable properties that notify only on change.
 */
using DALMELIO.Framework;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Controls;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    public class LookDocumentPageModel : WpfPageModel
    {
        private ObservableCollection<NavBar> _tabItems;
        public LookDocumentPageModel(string documentName)
        {
            this.TabItems = new ObservableCollection<NavBar>();
            if (documentName == "招标文件")
            {
                // The part after WorkDir is relative, so Combine appends it: a work directory W
                // gives W\招标书/GEFile/招标文件.pdf, and Windows file APIs accept the mixed separators.
                string filepath = Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "招标书/GEFile/招标文件.pdf");
                var nav = new NavBar() { Title = documentName, IsSelected = true, FilePath = filepath, Viewer = null };
                // File.Exists guards the open, so a missing document still gets a tab, with a null
                // viewer.
                if (File.Exists(filepath))
                    nav.Viewer = DocumentHelper.OpenPDF(filepath, true, true, documentName);
                this.TabItems.Add(nav);
            }else if(documentName == "工程量清单")
            {
                string filepath = Path.Combine(ServiceManager.SlnService.CurrentSln.WorkDir, "招标书/GEFile/工程量清单.pdf");
                var nav = new NavBar() { Title = "工程量清单", IsSelected = true, FilePath = filepath, Viewer = null };
                if (File.Exists(filepath))
                    nav.Viewer = DocumentHelper.OpenPDF(filepath, true, true, "工程量清单");
                this.TabItems.Add(nav);
            }
        }


        public ObservableCollection<NavBar> TabItems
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

        private NavBar _currNavBar;
        public NavBar CurrNavBar
        {
            get { return _currNavBar; }
            set
            {
                if (object.Equals(_currNavBar, value))
                    return;

                _currNavBar = value;
                RaisePropertyChanged("CurrNavBar");
            }
        }

        private UserControl? _viewer;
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

        /// <summary>
        /// The page reports no errors.
        /// </summary>
        public override int SumErrorCount()
        {
            return 0;
        }
    }
}
