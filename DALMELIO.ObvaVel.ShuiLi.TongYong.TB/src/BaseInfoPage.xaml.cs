/*
 * WPF page code-behind whose ListBox passes mouse-wheel turns on to the elements around it by
 * raising a copy of each wheel event, so an enclosing scroll area can scroll.
 */
using DALMELIO.Framework;
using System;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// BaseInfoPage.xaml 的交互逻辑
    /// </summary>
    public partial class BaseInfoPage : Page
    {
        public BaseInfoPage()
        {
            InitializeComponent();
        }

        private void ListBox_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            try
            {
                System.Windows.Input.MouseWheelEventArgs eventArg = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = System.Windows.Controls.ScrollViewer.MouseWheelEvent,
                    Source = sender
                };
                (sender as System.Windows.Controls.ListBox).RaiseEvent(eventArg);
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
            }
        }
    }
}
