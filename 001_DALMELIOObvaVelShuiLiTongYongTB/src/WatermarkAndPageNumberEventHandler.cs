using iText.Kernel.Events;
using iText.Kernel.Font;
using System;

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
            throw new NotImplementedException();
        }
    }
}
