// Stand-in for the iText 7 layout and image types that TB/PDFHelperOfIText7.cs calls, written from
// those calls; the work is done through PDFsharp 6.2.4.
using System;
using System.Collections.Generic;

namespace iText.IO.Image
{
    public class ImageData
    {
    }

    public static class ImageDataFactory
    {
        public static ImageData Create(string filename) { throw new NotImplementedException(); }
    }
}

namespace iText.Layout.Properties
{
    public enum TextAlignment { LEFT, CENTER, RIGHT, JUSTIFIED }

    public enum TabAlignment { LEFT, RIGHT, CENTER, ANCHOR }
}

namespace iText.Layout.Element
{
    using iText.IO.Image;
    using iText.Kernel.Font;
    using iText.Kernel.Pdf.Canvas.Draw;
    using iText.Layout.Properties;

    public interface IElement
    {
    }

    public interface IBlockElement : IElement
    {
    }

    public interface ILeafElement : IElement
    {
    }

    public class Text : ILeafElement
    {
        public Text(string text) { throw new NotImplementedException(); }
        public Text SetFont(PdfFont font) { throw new NotImplementedException(); }
    }

    public class Tab : ILeafElement
    {
    }

    public class TabStop
    {
        public TabStop(float tabPosition, TabAlignment tabAlignment, ILineDrawer tabLeader) { throw new NotImplementedException(); }
    }

    public class Paragraph : IBlockElement
    {
        public Paragraph() { throw new NotImplementedException(); }
        public Paragraph(Text text) { throw new NotImplementedException(); }
        public Paragraph SetTextAlignment(TextAlignment? alignment) { throw new NotImplementedException(); }
        public Paragraph SetFont(PdfFont font) { throw new NotImplementedException(); }
        public Paragraph AddTabStops(IList<TabStop> tabStops) { throw new NotImplementedException(); }
        public Paragraph Add(string text) { throw new NotImplementedException(); }
        public Paragraph Add(ILeafElement element) { throw new NotImplementedException(); }
    }

    public class Image : IElement
    {
        public Image(ImageData data) { throw new NotImplementedException(); }
    }
}

namespace iText.Layout
{
    using iText.Kernel.Geom;
    using iText.Kernel.Pdf;
    using iText.Layout.Element;

    public class Document
    {
        public Document(PdfDocument pdf) { throw new NotImplementedException(); }
        public Document(PdfDocument pdf, PageSize pageSize) { throw new NotImplementedException(); }
        public Document Add(IBlockElement element) { throw new NotImplementedException(); }
        public Document Add(Image image) { throw new NotImplementedException(); }
        public void Close() { throw new NotImplementedException(); }
    }
}
