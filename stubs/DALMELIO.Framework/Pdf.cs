// Stand-in for the host framework's PDF, HTML and Word helpers, handing on to PDFsharp 6.2.4 and LibreOffice.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace DALMELIO.Framework
{
    public class Outline
    {
        public string title;
        public string target;
        public Outline Parent;
        public List<Outline> items;
    }

    public static class PDFHelper
    {
        /// <summary>The top-level bookmarks of the PDF; throws for an unreadable PDF.</summary>
        public static List<Outline> GetOutlines(string pdfFile, bool nested)
        {
            using (var doc = PdfReader.Open(pdfFile, PdfDocumentOpenMode.Import))
            {
                return doc.Outlines.Select(o => new Outline { title = o.Title, target = pdfFile }).ToList();
            }
        }

        /// <summary>Merges the outline targets in tree order (via the scratch file tempPdf); the bools: bookmarks opened, one bookmark per outline, page numbers (a blind bid has neither).</summary>
        public static void MergePdfFilesInsertFileName(string tempPdf, string outFile, List<Outline> outlines, bool opened, bool bookmarks, bool pageNumbers)
        {
            using (var doc = new PdfDocument())
            {
                Merge(doc, doc.Outlines, outlines, opened, bookmarks);
                if (pageNumbers)
                {
                    var font = Font(10);
                    Draw(doc, (gfx, page, n) => gfx.DrawString($"- {n} -", font, XBrushes.Black,
                        new XRect(0, page.Height.Point - 40, page.Width.Point, 20), XStringFormats.Center));
                }
                doc.Save(tempPdf);
            }
            File.Copy(tempPdf, outFile, true);
            File.Delete(tempPdf);
        }

        private static void Merge(PdfDocument doc, PdfOutlineCollection parent, List<Outline> outlines, bool opened, bool bookmarks)
        {
            foreach (var o in outlines ?? new List<Outline>())
            {
                PdfPage first = null;
                using (var source = PdfReader.Open(o.target, PdfDocumentOpenMode.Import))
                {
                    foreach (var page in source.Pages)
                    {
                        var added = doc.AddPage(page);
                        first = first ?? added;
                    }
                }
                var children = bookmarks && first != null ? parent.Add(o.title ?? "", first, opened).Outlines : parent;
                Merge(doc, children, o.items, opened, bookmarks);
            }
        }

        public static void AddWordWatermark2PDF(string inFile, string outFile, string watermarkText)
        {
            using (var doc = PdfReader.Open(inFile, PdfDocumentOpenMode.Modify))
            {
                var font = Font(28);
                var brush = new XSolidBrush(XColor.FromArgb(90, 128, 128, 128));
                Draw(doc, (gfx, page, n) =>
                {
                    var rect = new XRect(0, 0, page.Width.Point, page.Height.Point);
                    gfx.RotateAtTransform(-45, rect.Center);
                    gfx.DrawString(watermarkText ?? "", font, brush, rect, XStringFormats.Center);
                });
                doc.Save(outFile);
            }
        }

        internal static XFont Font(double size)
        {
            PdfChnFont.Register();
            return new XFont(PdfChnFont.FamilyName, size);
        }

        private static void Draw(PdfDocument doc, Action<XGraphics, PdfPage, int> draw)
        {
            for (var i = 0; i < doc.PageCount; i++)
            {
                using (var gfx = XGraphics.FromPdfPage(doc.Pages[i], XGraphicsPdfPageOptions.Append))
                {
                    draw(gfx, doc.Pages[i], i + 1);
                }
            }
        }
    }

    public static class HtmlHelper
    {
        /// <summary>Writes the text of the filled HTML template (tags stripped) on A4 pages.</summary>
        public static void SaveHtmlToPDF(this string htmlFile, HtmlPageModel model, string pdfFile)
        {
            var text = TemplateText.Fill(File.ReadAllText(htmlFile), model, WebUtility.HtmlEncode);
            text = Regex.Replace(text, @"<(head|script|style)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<br\s*/?>|</(p|div|tr|li|h\d|table)\s*>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(text, @"</t[dh]\s*>", " "), "<[^>]*>", ""));
            var font = PDFHelper.Font(11);
            const double margin = 50, lineHeight = 18;
            using (var doc = new PdfDocument())
            {
                XGraphics gfx = null;
                double y = 0, width = 0;
                foreach (var raw in text.Split('\n'))
                {
                    var line = Regex.Replace(raw, @"\s+", " ").Trim();
                    while (line.Length > 0)
                    {
                        if (gfx == null || y > doc.Pages[doc.PageCount - 1].Height.Point - margin)
                        {
                            gfx?.Dispose();
                            var page = doc.AddPage();
                            gfx = XGraphics.FromPdfPage(page);
                            y = margin;
                            width = page.Width.Point - 2 * margin;
                        }
                        int n = 1, hi = line.Length;
                        while (n < hi)
                        {
                            var mid = (n + hi + 1) / 2;
                            if (gfx.MeasureString(line.Substring(0, mid), font).Width <= width) n = mid; else hi = mid - 1;
                        }
                        gfx.DrawString(line.Substring(0, n), font, XBrushes.Black, margin, y, XStringFormats.TopLeft);
                        line = line.Substring(n);
                        y += lineHeight;
                    }
                }
                gfx?.Dispose();
                if (doc.PageCount == 0) doc.AddPage();
                doc.Save(pdfFile);
            }
        }
    }

    public class WordHelper
    {
        /// <summary>Converts with LibreOffice (soffice --headless --convert-to pdf) found on PATH or in its usual place.</summary>
        public void WordToPdf(string wordFile, string pdfFile)
        {
            var soffice = (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator)
                .SelectMany(d => new[] { Path.Combine(d, "soffice"), Path.Combine(d, "soffice.exe") })
                .Concat(new[] { @"C:\Program Files\LibreOffice\program\soffice.exe" })
                .FirstOrDefault(File.Exists) ?? throw new FileNotFoundException("未安装 LibreOffice（soffice），无法将文件转换为 PDF");
            var outDir = Path.Combine(Path.GetTempPath(), GuidHelper.GetGuidN());
            Directory.CreateDirectory(outDir);
            try
            {
                var info = new ProcessStartInfo(soffice, $"--headless --convert-to pdf --outdir \"{outDir}\" \"{Path.GetFullPath(wordFile)}\"") { UseShellExecute = false, CreateNoWindow = true };
                using (var process = Process.Start(info))
                {
                    process.WaitForExit();
                }
                var pdf = Path.Combine(outDir, Path.GetFileNameWithoutExtension(wordFile) + ".pdf");
                if (!File.Exists(pdf)) throw new Exception("文件转换 PDF 失败：" + wordFile);
                File.Copy(pdf, pdfFile, true);
            }
            finally
            {
                Directory.Delete(outDir, true);
            }
        }
    }
}
