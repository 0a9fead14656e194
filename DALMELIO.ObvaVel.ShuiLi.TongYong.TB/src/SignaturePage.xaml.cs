/*
 * Code-behind for the signing page. A right-click on the tree focuses the item under the pointer.
 * A tab switch passes the selected TabNode to the SignaturePageModel found in DataContext as its
 * SelectedNode.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Framework;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// SignaturePage.xaml 的交互逻辑
    /// </summary>
    public partial class SignaturePage : Page
    {
        public SignaturePage()
        {
            InitializeComponent();
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

        }

        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // OriginalSource may be a child element inside the item, so the search climbs to
                // the enclosing TreeViewItem; marking the event handled stops further handling of
                // the right-click.
                var item = VisualUpwardSearch<System.Windows.Controls.TreeViewItem>(e.OriginalSource as DependencyObject) as System.Windows.Controls.TreeViewItem;
                if (item != null)
                {
                    item.Focus();
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
                GMessageHelper.ShowWarningInfo(ex.Message);
            }
        }

        DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Only an exact type match counts, because subclasses fail the GetType comparison; the
            // result is null when no ancestor matches.
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        }

        private void TabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged also bubbles up from nested selectors, so only a TabNode found
                // in AddedItems is forwarded.
                if (e.AddedItems.Count > 0)
                {
                    var node = e.AddedItems[0] as TabNode;
                    var model = this.DataContext as SignaturePageModel;
                    if (model != null && node != null)
                    {
                        model.SelectedNode = node;
                    }
                }

            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
            }
        }
    }
}
