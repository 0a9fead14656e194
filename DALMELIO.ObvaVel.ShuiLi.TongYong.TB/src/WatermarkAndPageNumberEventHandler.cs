/*
 * Stamps pages of a PDF as an iText event handler: for each event it takes the event's page and,
 * as the two flags say, draws a gray diagonal watermark at the page centre and a black page number
 * near the bottom, both through one layout Canvas over that page.
 */
using System;
using iText.Kernel.Events;
using iText.Kernel.Font;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Layout;
using iText.Layout.Properties;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// Draws the watermark text and/or the page number on each page inserted into the document it
    /// is registered with (see PDFHelperOfIText7.MergePdfFilesForAll).
    /// </summary>
    public class WatermarkAndPageNumberEventHandler : IEventHandler
    {
        public bool 是否添加水印 { get; set; }

        public bool 是否添加页码 { get; set; }

        public string 水印字符串 { get; set; }

        public PdfFont PdfFont { get; set; }

        public void HandleEvent(Event currentEvent)
        {
            var docEvent = (PdfDocumentEvent)currentEvent;
            var page = docEvent.GetPage();
            var size = page.GetPageSize();
            var pdfCanvas = new PdfCanvas(page);
            var canvas = new Canvas(pdfCanvas, size).SetFont(PdfFont);
            if (是否添加水印)
            {
                pdfCanvas.SetFillColorGray(0.75f);
                // The text is anchored at the page centre and rotated by π/4 (45°); on a 595×842
                // page the anchor is (297.5, 421).
                canvas.SetFontSize(48).ShowTextAligned(水印字符串, size.GetWidth() / 2, size.GetHeight() / 2, TextAlignment.CENTER, VerticalAlignment.BOTTOM, (float)Math.PI / 4);
            }
            if (是否添加页码)
            {
                // This is the page's 1-based position in the event's document.
                var pageNumber = docEvent.GetDocument().GetPageNumber(page).ToString();
                // The fill goes back to black because the watermark branch may have left it at
                // 0.75 gray.
                pdfCanvas.SetFillColorGray(0);
                canvas.SetFontSize(10).ShowTextAligned(pageNumber, size.GetWidth() / 2, 20, TextAlignment.CENTER, VerticalAlignment.BOTTOM, 0);
            }
            canvas.Close();
        }
    }
}
