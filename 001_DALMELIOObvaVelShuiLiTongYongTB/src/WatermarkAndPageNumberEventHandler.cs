using iText.Kernel.Events;
using iText.Kernel.Font;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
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
            var canvas = new PdfCanvas(page);
            if (是否添加水印)
            {
                canvas.SetFillColorGray(0.75f).ShowTextAligned(水印字符串, size.GetWidth() / 2, size.GetHeight() / 2, TextAlignment.CENTER, 45, PdfFont, 48);
            }
            if (是否添加页码)
            {
                var pageNumber = docEvent.GetDocument().GetPageNumber(page).ToString();
                canvas.SetFillColorGray(0).ShowTextAligned(pageNumber, size.GetWidth() / 2, 20, TextAlignment.CENTER, 0, PdfFont, 10);
            }
            canvas.Release();
        }
    }
}
