/*
 * Page model for a start-up prompt that edits the 是否联合体投标 value of the current project data. Its
 * OK command closes the popped-up pad and can run only once that value is non-empty. It never
 * reports validation errors.
 */
using DALMELIO.Framework;
using DALMELIO.ObvaVel.ShuiLi.TongYong.TB ;
using System;
using System.Windows.Input;
using RelayCommand = DALMELIO.Framework.RelayCommand;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    class StartUpPageModel : WpfPageModel
    {
        public string 是否联合体投标 {
            get {
                return DataModel<Model>.Current.项目信息.是否联合体投标;
            }
            set {
                if (string.Equals(是否联合体投标, value, StringComparison.Ordinal))
                {
                    return;
                }
                DataModel<Model>.Current.项目信息.是否联合体投标 = value;
                // Raising a change for OKCommand makes bindings fetch a new command, whose
                // can-execute check then sees the new value.
                RaisePropertyChanged("OKCommand");
                RaisePropertyChanged("是否联合体投标");
            }
        }
        public override int SumErrorCount()
        {
            return 0;
        }
        public ICommand OKCommand => new RelayCommand(sender =>
        {
            try
            {
                ServiceManager.WorkBenchService.PoppedUpPad = null;
            }
            catch (Exception ex)
            {
                // A failure while closing the pad is only logged, so the page stays usable.
                ServiceManager.LoggerFacade.Error(ex);
            }
        }, () =>
        {
            return !string.IsNullOrEmpty(是否联合体投标);
        });
    }
}
