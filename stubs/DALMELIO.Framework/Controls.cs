// Stand-in for the host framework's WPF controls: the page base class, the data grid, the radio
// group and the document viewers (a renderer is not rebuilt).
using System;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Framework
{
    public class Page : UserControl
    {
    }

    public class GDataGrid : DataGrid
    {
    }

    public class RadioGroup : ItemsControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(RadioGroup),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }

    public class HtmlBrowser : UserControl
    {
        public void LoadFile(string file, HtmlPageModel model, string bookmark) { throw new NotImplementedException(); }
        public void GoTo(string bookmark) { throw new NotImplementedException(); }
    }

    public class PdfBrowser : UserControl
    {
        public void LoadFile(string file, bool isReadOnly = true, bool showBookmark = false) { throw new NotImplementedException(); }
        public void GoTo(string bookmark) { throw new NotImplementedException(); }
        public void Close() { throw new NotImplementedException(); }
        public void PrintFile(string fullPath) { throw new NotImplementedException(); }
    }

    public static class DocumentExtensions
    {
        public static UserControl OpenPDF(this string file, bool buttonVisibility = false, bool bookMarkVisibility = false, string bookMarkName = null)
        {
            throw new NotImplementedException();
        }
    }
}
