// Stand-in for the host framework's model base classes (NotifyModel, PageModelBase, WpfPageModel,
// HtmlPageModel, DataInterfaceModelBase). None of them holds a field of
// a WPF type, so they load where WPF is absent.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DALMELIO.Framework
{
    public class NotifyModel : INotifyPropertyChanged, IDataErrorInfo
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            if (!(this is PageModelBase))
            {
                DataModelBase.OnModelChanged(this);
            }
        }

        public string this[string columnName] => throw new NotImplementedException();

        public string Error => string.Empty;

        protected virtual string ValidateExpr(string columnName)
        {
            return string.Empty;
        }

        public string ValidateByValidators(string propertyName, List<ValidatorAttribute> validators)
        {
            throw new NotImplementedException();
        }

        public int SumValidateErrors(List<string> propertyNames)
        {
            throw new NotImplementedException();
        }
    }

    public abstract class PageModelBase : NotifyModel
    {
        public int ErrorCount { get; set; }

        public abstract int SumErrorCount();
    }

    public abstract class WpfPageModel : PageModelBase
    {
        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }

    public abstract class HtmlPageModel : WpfPageModel
    {
        public abstract int SumErrorCount(string bookmark);
    }

    public class DataInterfaceModelBase
    {
    }
}
