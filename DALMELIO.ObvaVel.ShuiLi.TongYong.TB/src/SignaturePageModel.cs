/*
 * View model for the signing page: it holds the tab list, and whenever SelectedNode changes it
 * opens that node's file through DocumentHelper.OpenSignPDF and stores the returned viewer in the
 * node's Document.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using DALMELIO.Framework;
using Microsoft.Win32;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    class SignaturePageModel : NotifyModel
    {
        private ObservableCollection<TabNode> _tabNodes;


        public ObservableCollection<TabNode> TabNodes
        {
            get { return _tabNodes; }
            set
            {
                if (Equals(_tabNodes, value))
                    return;
                _tabNodes = value;
                RaisePropertyChanged("TabNodes");
            }
        }

        public TabNode SelectedNode
        {
            get { return this._selectedNode; }
            set
            {
                if (Equals(this._selectedNode, value))
                    return;
                this._selectedNode = value;
                RaisePropertyChanged("SelectedNode");
            }
        }


        public SignaturePageModel(ObservableCollection<TabNode> tabs)
        {
            try
            {
                TabNodes = tabs;
                // The handler is attached before the first tab is marked selected, so a selection
                // change that follows already opens its document.
                PropertyChanged += SignaturePageModel_PropertyChanged;
                // A null tab list throws here, and the catch only logs it.
                if (TabNodes.Count > 0)
                {
                    TabNodes[0].IsSelected = true;
                }

            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
            }
        }

        void SignaturePageModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedNode")
            {
                // OpenSignPDF returns null after a failure, so Document is then left empty.
                this.SelectedNode.Document = DocumentHelper.OpenSignPDF(SelectedNode.File, SelectedNode.ReadOnly);
            }
        }

        private TabNode _selectedNode;
    }

}
