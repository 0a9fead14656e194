// Stand-in for the host framework's WPF controls: the page base class, the data grid, the radio
// group and the document viewers (a renderer is not rebuilt).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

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

    /// <summary>Shows an HTML template filled with its page model's properties.</summary>
    public class HtmlBrowser : UserControl
    {
        private readonly WebBrowser _browser = new WebBrowser();
        private string _bookmark;

        public HtmlBrowser()
        {
            Content = _browser;
            _browser.LoadCompleted += (s, e) => Scroll();
        }

        public void LoadFile(string file, HtmlPageModel model, string bookmark)
        {
            _bookmark = bookmark;
            _browser.NavigateToString(TemplateText.Fill(File.ReadAllText(file), model, WebUtility.HtmlEncode));
        }

        public void GoTo(string bookmark)
        {
            _bookmark = bookmark;
            Scroll();
        }

        /// <summary>Scrolls to the element whose id or name is the bookmark.</summary>
        private void Scroll()
        {
            if (string.IsNullOrEmpty(_bookmark) || _browser.Document == null) return;
            var mark = _bookmark.Replace("\\", "\\\\").Replace("'", "\\'");
            try
            {
                _browser.InvokeScript("eval", $"var e=document.getElementById('{mark}')||document.getElementsByName('{mark}')[0];if(e)e.scrollIntoView();");
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
            }
        }
    }

    /// <summary>Shows a PDF's name, page count and bookmarks; prints through the shell.</summary>
    public class PdfBrowser : UserControl
    {
        private readonly TextBlock _info = new TextBlock { Margin = new Thickness(4) };
        private readonly ListBox _bookmarks = new ListBox();

        public PdfBrowser()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(_info, Dock.Top);
            panel.Children.Add(_info);
            panel.Children.Add(_bookmarks);
            Content = panel;
        }

        public void LoadFile(string file, bool isReadOnly = true, bool showBookmark = false)
        {
            using (var document = PdfReader.Open(file, PdfDocumentOpenMode.Import))
            {
                _info.Text = $"{Path.GetFileName(file)}（共{document.PageCount}页）";
                _bookmarks.ItemsSource = Titles(document.Outlines).ToList();
            }
            _bookmarks.Visibility = showBookmark ? Visibility.Visible : Visibility.Collapsed;
        }

        private static IEnumerable<string> Titles(PdfOutlineCollection outlines)
        {
            return outlines.SelectMany(o => new[] { o.Title }.Concat(Titles(o.Outlines)));
        }

        public void GoTo(string bookmark)
        {
            _bookmarks.SelectedItem = bookmark;
            _bookmarks.ScrollIntoView(bookmark);
        }

        public void Close()
        {
            _info.Text = "";
            _bookmarks.ItemsSource = null;
        }

        public void PrintFile(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath)) return;
            Process.Start(new ProcessStartInfo(fullPath) { Verb = "print", UseShellExecute = true });
        }
    }

    public static class DocumentExtensions
    {
        /// <summary>A PDF viewer for the file, with its bookmark list when asked, at the bookmark.</summary>
        public static UserControl OpenPDF(this string file, bool buttonVisibility = false, bool bookMarkVisibility = false, string bookMarkName = null)
        {
            var browser = new PdfBrowser();
            browser.LoadFile(file, !buttonVisibility, bookMarkVisibility);
            if (!string.IsNullOrEmpty(bookMarkName)) browser.GoTo(bookMarkName);
            return browser;
        }
    }
}
