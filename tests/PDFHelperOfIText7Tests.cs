/*
 * Tests PDFHelperOfIText7 by building small PDFs with PDFsharp, running each helper, and reading
 * the result back. Pages are told apart by width, and drawn text is found by searching the raw
 * content stream for the text encoded the way the Chinese font writes it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DALMELIO.Framework;
using DALMELIO.ObvaVel.ShuiLi.TongYong.TB;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace Tests
{
    public class PDFHelperOfIText7Tests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own temp folder, which
        /// Dispose deletes.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>Writes a PDF with pages of the given widths (they tell the pages apart).</summary>
        private string MakePdf(string name, int[] widths, Action<PdfDocument> more = null)
        {
            var doc = new PdfDocument();
            // Every page gets a distinct width, so Widths can later read back page order after a
            // merge or insert.
            foreach (var width in widths) doc.AddPage().Width = XUnit.FromPoint(width);
            more?.Invoke(doc);
            var file = Path.Combine(_dir, name);
            doc.Save(file);
            return file;
        }

        private static PdfDocument Open(string file) => PdfReader.Open(file, PdfDocumentOpenMode.Import);

        /// <summary>
        /// Joins the page's content streams and decodes them as ASCII, leaving text operands in
        /// their raw form.
        /// </summary>
        private static string Content(PdfPage page) => Encoding.ASCII.GetString(page.Contents.CreateSingleContent().Stream.UnfilteredValue);

        /// <summary>How the Chinese font writes the text in a content stream: (text) when WinAnsi holds it, else its glyph ids.</summary>
        private static string Encoded(string text)
        {
            PdfChnFont.Register();
            var doc = new PdfDocument();
            var page = doc.AddPage();
            using (var gfx = XGraphics.FromPdfPage(page)) gfx.DrawString(text, new XFont(PdfChnFont.FamilyName, 10), XBrushes.Black, 10, 10);
            var content = Content(page);
            // Takes the last line before the first " Tj", which is the string operand. A hex
            // operand such as <00120034> is returned without its brackets; a literal one such as
            // (12) is returned as is.
            var operand = content.Substring(0, content.IndexOf(" Tj")).Split('\n').Last();
            return operand[0] == '<' ? operand.Trim('<', '>') : operand;
        }

        private static int[] Widths(PdfDocument doc) => doc.Pages.Cast<PdfPage>().Select(p => (int)p.Width.Point).ToArray();

        [Fact]
        public void Merge_KeepsAllPagesInOrder()
        {
            var output = Path.Combine(_dir, "out.pdf");
            // Pages from the first file must come first, in order: 300, 301, then 302.
            PDFHelperOfIText7.MergePdfFilesWithOutWatermarkAndPageNumber(output, new[] { MakePdf("a.pdf", new[] { 300, 301 }), MakePdf("b.pdf", new[] { 302 }) });
            Assert.Equal(new[] { 300, 301, 302 }, Widths(Open(output)));
        }

        [Fact]
        public void MergeWithWatermarkAndPageNumber_DrawsBothOnEveryPage()
        {
            var output = Path.Combine(_dir, "out.pdf");
            PDFHelperOfIText7.MergePdfFilesWithWatermarkAndPageNumber(output, new[] { MakePdf("a.pdf", new[] { 300, 301 }), MakePdf("b.pdf", new[] { 302 }) }, "投标文件");
            var doc = Open(output);
            Assert.Equal(3, doc.PageCount);
            for (int i = 0; i < doc.PageCount; i++)
            {
                var content = Content(doc.Pages[i]);
                Assert.Contains(Encoded("投标文件"), content);
                // Appending " Tj" ties the number to a show-text operator of its own, not to
                // digits that appear elsewhere in the stream.
                Assert.Contains(Encoded((i + 1).ToString()) + " Tj", content);
            }
        }

        [Fact]
        public void InsertCatalog_ListsEachBookmarkWithItsPage()
        {
            // Processing another file first checks that CatalogEntries is rebuilt; 前言 must not
            // appear in the list asserted below.
            PDFHelperOfIText7.InsertCatalogToPDF(MakePdf("earlier.pdf", new[] { 303 }, doc => doc.Outlines.Add("前言", doc.Pages[0])));
            var file = MakePdf("bid.pdf", new[] { 300, 301, 302 }, doc =>
            {
                doc.Outlines.Add("第一章", doc.Pages[0]).Outlines.Add("第一节", doc.Pages[1]);
                // An outline whose action is a URI link has no page, so it is expected to be left
                // out of the catalog.
                var link = new PdfSharp.Pdf.PdfOutline { Title = "网站" };
                link.Elements["/A"] = new PdfDictionary(doc) { Elements = { ["/S"] = new PdfName("/URI"), ["/URI"] = new PdfString("http://localhost/") } };
                doc.Outlines.Add(link);
                doc.Outlines.Add("第三章", doc.Pages[2]);
            });
            PDFHelperOfIText7.InsertCatalogToPDF(file);
            var listed = PDFHelperOfIText7.CatalogEntries.Select(o => o.Title + o.PageNum);
            Assert.Equal(new[] { "第一章1", "第一节2", "第三章3" }, listed);
            var doc = Open(file);
            // The catalog is inserted as a new first page of A4 width (595 points) ahead of the
            // three original pages.
            Assert.Equal(new[] { 595, 300, 301, 302 }, Widths(doc));
            var catalog = Content(doc.Pages[0]);
            Assert.Contains(Encoded("目录"), catalog);
            foreach (var line in PDFHelperOfIText7.CatalogEntries)
            {
                Assert.Contains(Encoded(line.Title), catalog);
                Assert.Contains(Encoded((line.PageNum - 1).ToString()) + " Tj", catalog);
            }
        }

        [Fact]
        public void InsertImg_MakesOneA4PageWithTheImage()
        {
            var png = Path.Combine(_dir, "cover.png");
            // Writes an image file from the embedded bytes.
            File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            var output = Path.Combine(_dir, "cover.pdf");
            PDFHelperOfIText7.InsertImgToPdf(png, output);
            var page = Open(output).Pages.Cast<PdfPage>().Single();
            // 595 by 842 points is A4 size.
            Assert.Equal(new[] { 595, 842 }, new[] { (int)page.Width.Point, (int)page.Height.Point });
            // The page's single XObject resource must be an image.
            var image = (PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)page.Resources.Elements.GetDictionary("/XObject").Elements.Values.Single()).Value;
            Assert.Equal("/Image", image.Elements.GetName("/Subtype"));
        }
    }
}
