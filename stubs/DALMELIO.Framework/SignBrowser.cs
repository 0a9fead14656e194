// Stand-in for the host framework's signing viewer (the signing device is not rebuilt): it shows the
// PDF (file name, page count) and stamps a seal on the shown page through PDFsharp 6.2.4.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace DALMELIO.Framework
{
    public class SignBrowser : UserControl
    {
        private string _file;
        private TextBox _page;

        public void LoadFile(string file, bool isReadOnly)
        {
            _file = file;
            var panel = new StackPanel { Margin = new System.Windows.Thickness(10) };
            panel.Children.Add(new TextBlock { Text = $"{Path.GetFileName(file)}：共 {PdfSeal.PageCount(file)} 页，已签章 {PdfSeal.Count(file)} 处" });
            if (!isReadOnly)
            {
                _page = new TextBox { Text = "1", Width = 60, HorizontalAlignment = System.Windows.HorizontalAlignment.Left };
                var seal = new Button { Content = "签章", Width = 80, HorizontalAlignment = System.Windows.HorizontalAlignment.Left };
                seal.Click += (s, e) => Seal(isReadOnly);
                panel.Children.Add(new TextBlock { Text = "页码" });
                panel.Children.Add(_page);
                panel.Children.Add(seal);
            }
            Content = panel;
        }

        private void Seal(bool isReadOnly)
        {
            try
            {
                var company = GIssuance.Security.CA锁内企业名称;
                if (string.IsNullOrEmpty(company)) throw new Exception("未读取到CA锁内企业名称");
                int page;
                PdfSeal.Stamp(_file, int.TryParse(_page.Text, out page) ? page : 1, company);
                LoadFile(_file, isReadOnly);
            }
            catch (Exception ex)
            {
                ServiceManager.LoggerFacade.Error(ex);
                GMessageHelper.ShowWarningInfo("签章失败，原因：" + ex.Message);
            }
        }

        public void Close()
        {
            _file = null;
            Content = null;
        }

        public int GetSealCount(string file)
        {
            return PdfSeal.Count(file);
        }

        public void PrintFile(string file)
        {
            Process.Start(new ProcessStartInfo(file) { Verb = "print", UseShellExecute = true });
        }
    }

    /// <summary>The seals in a PDF: each one drawn on its page and counted in the page's /DalmelioSeals entry.</summary>
    internal static class PdfSeal
    {
        private const string Key = "/DalmelioSeals";

        public static int Count(string file)
        {
            using (var doc = PdfReader.Open(file, PdfDocumentOpenMode.Import))
            {
                return doc.Pages.Cast<PdfPage>().Sum(p => p.Elements.GetInteger(Key));
            }
        }

        public static int PageCount(string file)
        {
            using (var doc = PdfReader.Open(file, PdfDocumentOpenMode.Import))
            {
                return doc.PageCount;
            }
        }

        public static void Stamp(string file, int pageNumber, string company)
        {
            var temp = file + ".seal";
            using (var doc = PdfReader.Open(file, PdfDocumentOpenMode.Modify))
            {
                var page = doc.Pages[Math.Min(Math.Max(pageNumber, 1), doc.PageCount) - 1];
                using (var gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
                {
                    var rect = new XRect(page.Width.Point - 200, page.Height.Point - 220, 150, 150);
                    gfx.DrawEllipse(new XPen(XColors.Red, 3), rect);
                    gfx.DrawString(company, PDFHelper.Font(12), XBrushes.Red, rect, XStringFormats.Center);
                }
                page.Elements.SetInteger(Key, page.Elements.GetInteger(Key) + 1);
                doc.Save(temp);
            }
            File.Copy(temp, file, true);
            File.Delete(temp);
        }
    }
}
