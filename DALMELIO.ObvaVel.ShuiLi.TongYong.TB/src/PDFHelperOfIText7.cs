/*
 * Builds PDF files with iText 7. It merges source PDFs into one output and can stamp a watermark
 * and page numbers through a page-insert event handler. It can also put a table-of-contents
 * section in front of an existing PDF, built from that file's outline tree, and it can write a
 * single image into a new A4 PDF. The table-of-contents path shares the static CatalogEntries
 * list: InitListOutLines fills it and CreateCatalogPdfOnly reads it. That makes it unsafe to run
 * two table-of-contents builds at once.
 */
using DALMELIO.Framework;
using iText.IO.Image;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas.Draw;
using iText.Kernel.Utils;
using iText.Layout;
using iText.Layout.Element;
using System.Collections.Generic;
using System.IO;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    public class PDFHelperOfIText7
    {
        /// <summary>
        /// The catalog entries of the document that InsertCatalogToPDF handled last; each call
        /// clears the list before it fills it.
        /// </summary>
        public static List<OutLineForCol> CatalogEntries = new List<OutLineForCol>();
        /// <summary>
        /// One table-of-contents line: an outline title and the 1-based page it points to in the
        /// source file.
        /// </summary>
        public class OutLineForCol
        {
            public string Title { get; set; }
            public int PageNum { get; set; }
        }

        public static void MergePdfFilesWithOutWatermarkAndPageNumber(string outputPdf, string[] sourcePdfs)
        {
            //合并PDF
            MergePdfFilesForAll(outputPdf, sourcePdfs);
        }

        public static void MergePdfFilesWithWatermark(string outputPdf, string[] sourcePdfs, string wordOfWaterMark)
        {
            //合并PDF
            MergePdfFilesForAll(outputPdf, sourcePdfs, true, wordOfWaterMark, false);
        }

        public static void MergePdfFilesWithPageNumber(string outputPdf, string[] sourcePdfs)
        {
            //合并PDF
            MergePdfFilesForAll(outputPdf, sourcePdfs, false, string.Empty, true);
        }

        public static void MergePdfFilesWithWatermarkAndPageNumber(string outputPdf, string[] sourcePdfs, string wordOfWaterMark)
        {
            //合并PDF
            MergePdfFilesForAll(outputPdf, sourcePdfs, true, wordOfWaterMark, true);
        }

        /// <summary>
        /// Source files are merged in array order, and each one is opened, copied in full and
        /// closed before the next. The merger must be closed before the destination document.
        /// </summary>
        private static void MergePdfFilesForAll(string outputPdf, string[] sourcePdfs, bool IsAddWaterMark = false, string WordOfWaterMark = "", bool IsAddPageNumber = false)
        {
            //创建PdfWriter对象，指定目标PDF文件
            PdfWriter writer = new PdfWriter(outputPdf);

            //创建PdfDocument对象
            PdfDocument destPdf = new PdfDocument(writer);

            var zhFont = DALMELIO.Framework.PdfChnFont.GetChnFontForItext7();

            if (IsAddPageNumber || IsAddWaterMark)
            {
                var tempHandler = new WatermarkAndPageNumberEventHandler()
                {
                    是否添加水印 = IsAddWaterMark,
                    是否添加页码 = IsAddPageNumber,
                    水印字符串 = WordOfWaterMark,
                    PdfFont = zhFont
                };
                // The handler is registered before any merge, so it fires for every page that the
                // merger inserts into the destination.
                destPdf.AddEventHandler(PdfDocumentEvent.INSERT_PAGE, tempHandler);
            }

            //创建PdfMerger对象
            PdfMerger merger = new PdfMerger(destPdf);

            PdfDocument sourcePdf = null;

            //遍历源PDF文件
            foreach (string sourcePdfPath in sourcePdfs)
            {
                //创建PdfReader对象，指定源PDF文件
                sourcePdf = new PdfDocument(new PdfReader(sourcePdfPath));
                //将源PDF文件的页面合并到目标PDF文件中
                merger.Merge(sourcePdf, 1, sourcePdf.GetNumberOfPages());
                sourcePdf.Close();
            }

            merger.Close();
            destPdf.Close();
        }

        /// <summary>
        /// Rewrites the file in place. Because a PdfWriter on sourcePDfFile replaces that file, the
        /// outlines and pages are read from a GUID-named copy in the same folder, and the copy is
        /// deleted at the end.
        /// </summary>
        public static void InsertCatalogToPDF(string sourcePDfFile)
        {
            var rootPath = System.IO.Path.GetDirectoryName(sourcePDfFile);
            var tempPdf = rootPath + "\\" + GuidHelper.GetGuidN() + ".pdf";
            File.Copy(sourcePDfFile, tempPdf, true);
            //准备目录
            PdfDocument sourcePdf = new PdfDocument(new PdfReader(tempPdf));
            // Outline destinations can be named, so the catalog's Dests name tree is passed down
            // to resolve them to pages.
            var tempOutLines = sourcePdf.GetOutlines(true);
            var tempTree = sourcePdf.GetCatalog().GetNameTree(PdfName.Dests);
            // The static list is emptied first so that entries from an earlier call do not carry
            // over.
            CatalogEntries.Clear();
            InitListOutLines(tempOutLines, sourcePdf, tempTree);

            //插入目录
            var catalogPdfFile = rootPath + "\\catalogPdf.pdf";
            CreateCatalogPdfOnly(catalogPdfFile, CatalogEntries);
            var allPdf = new PdfDocument(new PdfWriter(sourcePDfFile));
            var merger = new PdfMerger(allPdf);
            var catalogPdf = new PdfDocument(new PdfReader(catalogPdfFile));
            merger.Merge(catalogPdf, 1, catalogPdf.GetNumberOfPages());
            // The catalog pages come first, followed by every source page; the stored page numbers
            // still refer to the source file's own pages.
            merger.Merge(sourcePdf, 1, sourcePdf.GetNumberOfPages());
            merger.Close();

            catalogPdf.Close();
            sourcePdf.Close();
            allPdf.Close();
            // Both temporary files are deleted only after every document using them has been
            // closed.
            File.Delete(tempPdf);
            File.Delete(catalogPdfFile);
        }
        /// <summary>
        /// Walks the outline tree depth-first and adds each entry before its children, so the list
        /// follows the outline's reading order. totalPage is added to every page number and passed
        /// on unchanged; by default it is 0.
        /// </summary>
        private static void InitListOutLines(PdfOutline root, PdfDocument sourcePdf, PdfNameTree destsTree, int totalPage = 0)
        {
            var outLineName = root.GetTitle();

            // Skips the root entry, identified by its title "Outlines", and entries without a
            // destination, such as those that run an action; the others must resolve to a page.
            if (!outLineName.Equals("Outlines") && root.GetDestination() != null)
            {
                // The destination is resolved to a page object with the named destinations, and
                // GetPageNumber then gives that page's 1-based number.
                var tempPageNumber = sourcePdf.GetPageNumber(root.GetDestination().GetDestinationPage(destsTree.GetNames())) + totalPage;

                CatalogEntries.Add(new OutLineForCol { Title = outLineName, PageNum = tempPageNumber });
            }
            foreach (var tempOutLine in root.GetAllChildren())
            {
                InitListOutLines(tempOutLine, sourcePdf, destsTree, totalPage);
            }
        }
        /// <summary>
        /// Writes a centred "目录" heading and two blank lines, then one paragraph per entry: the
        /// title, a dotted leader to a right tab stop at 540 points, and the page number. It
        /// returns the number of pages produced.
        /// </summary>
        private static int CreateCatalogPdfOnly(string targetFile, List<OutLineForCol> catalogs)
        {
            var outFile = new PdfDocument(new PdfWriter(targetFile));
            var reportFont = DALMELIO.Framework.PdfChnFont.GetChnFontForItext7();
            Document doc = new Document(outFile);
            doc.Add(new Paragraph(new Text("      目录      ").SetFont(reportFont)).SetTextAlignment(iText.Layout.Properties.TextAlignment.CENTER));
            doc.Add(new Paragraph(new Text("                          ").SetFont(reportFont)).SetTextAlignment(iText.Layout.Properties.TextAlignment.CENTER));
            doc.Add(new Paragraph(new Text("                          ").SetFont(reportFont)).SetTextAlignment(iText.Layout.Properties.TextAlignment.CENTER));
            foreach (var catalog in catalogs)
            {
                var tempParagraph = new Paragraph().SetFont(reportFont);
                tempParagraph.AddTabStops(new List<TabStop> { new TabStop(540F, iText.Layout.Properties.TabAlignment.RIGHT, new DottedLine()) });
                tempParagraph.Add(catalog.Title);
                tempParagraph.Add(new Tab());
                // The printed number is one less than the stored page: an entry on source page 3
                // is listed as 2.
                tempParagraph.Add((catalog.PageNum - 1).ToString());
                doc.Add(tempParagraph);
            }
            // The page count is read before the document is closed.
            var totalPage = outFile.GetNumberOfPages();
            doc.Close();
            outFile.Close();
            return totalPage;
        }

        public static void InsertImgToPdf(string ImgSourcePath, string destPdfPath)
        {
            //创建PdfWriter对象
            PdfWriter writer = new PdfWriter(destPdfPath);
            //创建PdfDocument对象
            PdfDocument pdfDocument = new PdfDocument(writer);
            //创建Document对象
            Document document = new Document(pdfDocument, PageSize.A4);
            //插入图片
            Image image = new Image(ImageDataFactory.Create(ImgSourcePath));
            document.Add(image);
            // Closing the layout Document also closes the PdfDocument under it, which finishes
            // writing the file.
            document.Close();
        }
    }
}
