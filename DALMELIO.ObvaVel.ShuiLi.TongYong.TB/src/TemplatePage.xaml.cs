/*
 * Code-behind for the template tree page, which passes tree selection to the TemplatePageModel
 * held in DataContext. A right-click first climbs the visual tree to the TreeViewItem under the
 * pointer and focuses it. On load, the SelectedNode change notification is raised again so
 * bindings pick up the current value. Errors are logged; right-click errors also show a warning.
 */
using DALMELIO.Framework;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    public partial class TemplatePage : DALMELIO.Framework.Page
    {
        public TemplatePage()
        {
            InitializeComponent();
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                TemplateNode node = e.NewValue as TemplateNode;
                TemplatePageModel model = this.DataContext as TemplatePageModel;
                if (model != null && node != null)
                {
                    // Only non-null TemplateNode values are passed on, so clearing the selection
                    // leaves the model's previous SelectedNode in place.
                    model.SelectedNode = node;
                }
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
            }
        }

        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // OriginalSource is usually an inner element such as text, so the search climbs to
                // its containing TreeViewItem. In WPF, focusing that item also selects it.
                var item = this.VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
                if (item != null)
                {
                    item.Focus();
                    // Marking the preview event handled stops the right-button press from routing
                    // further.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
                GMessageHelper.ShowWarningInfo(ex.Message);
            }
        }

        private DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Matches the exact type only, not subclasses, and returns null after passing the
            // root.
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        }


        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var model = this.DataContext as TemplatePageModel;
                if (model != null)
                {
                    model.RaisePropertyChanged(nameof(model.SelectedNode));
                }
            }
            catch (Exception ex)
            {
                ex.LogAndShow("");
            }
        }
    }
}
