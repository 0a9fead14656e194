/*
 * Bindable state for one tab of the signing page: its caption, file path, read-only flag,
 * selection and the viewer control loaded for it. Each setter raises PropertyChanged only when the
 * value changes, comparing strings ordinally and the document by Equals. SignaturePageModel reads
 * File and ReadOnly to open the viewer and writes the result into Document.
 */
using System;
using System.IO;
using System.Windows.Controls;
using DALMELIO.Framework;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    public class TabNode : PageModelBase
    {
        string _header;
        string _file;
        private bool _readOnly;
        private bool _selected;
        private UserControl _document;

        public string Header
        {
            get
            {
                return _header;
            }
            set
            {
                if (String.Equals(_header, value, StringComparison.Ordinal))
                    return;
                _header = value;
                RaisePropertyChanged("Header");
            }
        }

        public string File
        {
            get
            {
                return _file;
            }
            set
            {
                if (String.Equals(_file, value, StringComparison.Ordinal))
                    return;
                _file = value;
                RaisePropertyChanged("File");
            }
        }

        public bool ReadOnly
        {
            get
            {
                return this._readOnly;
            }
            set
            {
                if (this._readOnly == value)
                    return;
                this._readOnly = value;
                RaisePropertyChanged("ReadOnly");
            }
        }

        /// <summary>
        /// SignaturePageModel sets this on the first tab when it is constructed.
        /// </summary>
        public bool IsSelected
        {
            get { return this._selected; }
            set
            {
                if (this._selected == value)
                    return;
                this._selected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public UserControl Document
        {
            get { return _document; }
            set
            {
                if (Equals(_document, value))
                    return;
                _document = value;
                RaisePropertyChanged("Document");
            }
        }

        public override int SumErrorCount()
        {
            return 0;
        }

    }


}
