// Stand-in for the host framework's model base classes (NotifyModel, PageModelBase, WpfPageModel,
// HtmlPageModel, DataInterfaceModelBase). None of them holds a field of
// a WPF type, so they load where WPF is absent.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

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

        /// <summary>The error of ValidateExpr, else that of the property's own validators ([Required] ...).</summary>
        public string this[string columnName]
        {
            get
            {
                var error = ValidateExpr(columnName);
                var property = string.IsNullOrEmpty(error) ? GetType().GetProperty(columnName, BindingFlags.Public | BindingFlags.Instance) : null;
                if (property != null)
                {
                    error = ValidateByValidators(columnName, property.GetCustomAttributes<ValidatorAttribute>(true).ToList());
                }
                return error ?? string.Empty;
            }
        }

        public string Error => string.Empty;

        protected virtual string ValidateExpr(string columnName)
        {
            return string.Empty;
        }

        /// <summary>The first message of the validators on the property's current value; empty when all pass.</summary>
        public string ValidateByValidators(string propertyName, List<ValidatorAttribute> validators)
        {
            var value = GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance)?.GetValue(this);
            foreach (var validator in validators)
            {
                var error = validator.Validate(value, propertyName);
                if (!string.IsNullOrEmpty(error)) return error;
            }
            return string.Empty;
        }

        /// <summary>How many of the properties have an error.</summary>
        public int SumValidateErrors(List<string> propertyNames)
        {
            return propertyNames.Count(name => !string.IsNullOrEmpty(this[name]));
        }
    }

    public abstract class PageModelBase : NotifyModel
    {
        private int _errorCount;

        public int ErrorCount
        {
            get { return _errorCount; }
            set
            {
                if (_errorCount == value) return;
                _errorCount = value;
                RaisePropertyChanged("ErrorCount");
            }
        }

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
