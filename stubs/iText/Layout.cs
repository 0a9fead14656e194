// Stand-in for the iText 7 layout and image types that TB/PDFHelperOfIText7.cs and its page event
// handler call, written from those calls; the work is done through PDFsharp 6.2.4.
using System;
using System.Collections.Generic;

namespace iText.IO.Image
{
    /// <summary>
    /// Imitates iText's layout on top of PDFsharp: a Document that writes one-line paragraphs and
    /// images down its pages, and a Canvas that writes rotated text over an existing page.
    /// </summary>
    public class ImageData
    {
        internal readonly string File;
        internal ImageData(string file) { File = file; }
    }

    public static class ImageDataFactory
    {
        /// <summary>
        /// This only keeps the file name. iText reads the image here, so a missing or broken file
        /// fails at once rather than when the image is added.
        /// </summary>
        public static ImageData Create(string filename) => new ImageData(filename);
    }
}

namespace iText.Layout.Properties
{
    public enum TextAlignment { LEFT, CENTER }

    public enum TabAlignment { RIGHT }

    public enum VerticalAlignment { BOTTOM }
}

namespace iText.Layout.Element
{
    using iText.IO.Image;
    using iText.Kernel.Font;
    using iText.Kernel.Pdf.Canvas.Draw;
    using iText.Layout.Properties;

    public interface IBlockElement
    {
    }

    public interface ILeafElement
    {
    }

    public class Text : ILeafElement
    {
        internal readonly string Value;
        internal PdfFont Font;
        public Text(string text) { Value = text; }
        public Text SetFont(PdfFont font) { Font = font; return this; }
    }

    public class Tab : ILeafElement
    {
    }

    public class TabStop
    {
        internal readonly float Position;
        internal readonly TabAlignment Alignment;
        internal readonly ILineDrawer Leader;

        public TabStop(float tabPosition, TabAlignment tabAlignment, ILineDrawer tabLeader)
        {
            Position = tabPosition;
            Alignment = tabAlignment;
            Leader = tabLeader;
        }
    }

    public class Paragraph : IBlockElement
    {
        internal readonly List<ILeafElement> Parts = new List<ILeafElement>();
        internal readonly List<TabStop> TabStops = new List<TabStop>();
        internal TextAlignment Alignment = TextAlignment.LEFT;
        internal PdfFont Font;

        public Paragraph() { }
        public Paragraph(Text text) { Parts.Add(text); }
        public Paragraph SetTextAlignment(TextAlignment? alignment) { Alignment = alignment ?? TextAlignment.LEFT; return this; }
        public Paragraph SetFont(PdfFont font) { Font = font; return this; }
        public Paragraph AddTabStops(IList<TabStop> tabStops) { TabStops.AddRange(tabStops); return this; }
        public Paragraph Add(string text) => Add(new Text(text));
        public Paragraph Add(ILeafElement element) { Parts.Add(element); return this; }
    }

    public class Image
    {
        internal readonly ImageData Data;
        public Image(ImageData data) { Data = data; }
    }
}

namespace iText.Layout
{
    using iText.Kernel.Font;
    using iText.Kernel.Geom;
    using iText.Kernel.Pdf;
    using iText.Kernel.Pdf.Canvas;
    using iText.Layout.Element;
    using iText.Layout.Properties;
    using PdfSharp.Drawing;

    /// <summary>Writes text over a page through its <see cref="PdfCanvas"/>, in that canvas's fill colour.</summary>
    public class Canvas
    {
        private readonly PdfCanvas _pdfCanvas;
        private PdfFont _font;
        private float _fontSize;

        /// <summary>
        /// rootArea is ignored, whereas iText lays the canvas content out inside it.
        /// </summary>
        public Canvas(PdfCanvas pdfCanvas, Rectangle rootArea) { _pdfCanvas = pdfCanvas; }
        public Canvas SetFont(PdfFont font) { _font = font; return this; }
        public Canvas SetFontSize(float fontSize) { _fontSize = fontSize; return this; }

        /// <summary>Writes text centred on x with its bottom at y (the only alignment callers ask for), turned counterclockwise by radAngle radians.</summary>
        public Canvas ShowTextAligned(string text, float x, float y, TextAlignment? textAlign, VerticalAlignment? vertAlign, float radAngle)
        {
            var gfx = _pdfCanvas.Gfx;
            var state = gfx.Save();
            gfx.RotateAtTransform(-radAngle * 180 / Math.PI, new XPoint(x, _pdfCanvas.Height - y));
            gfx.DrawString(text, _font.ToXFont(_fontSize), _pdfCanvas.Brush, x, _pdfCanvas.Height - y, XStringFormats.BottomCenter);
            gfx.Restore(state);
            return this;
        }

        public void Close() => _pdfCanvas.Gfx.Dispose();
    }

    /// <summary>Lays elements out top down on pages of the given size, inside 36pt margins, adding pages as they fill.</summary>
    public class Document
    {
        private const double Margin = 36, FontSize = 12, Leading = FontSize * 1.5;
        private readonly PdfDocument _pdf;
        private readonly PageSize _size;
        private XGraphics _gfx;
        private double _y;

        public Document(PdfDocument pdf) : this(pdf, PageSize.A4) { }
        public Document(PdfDocument pdf, PageSize pageSize) { _pdf = pdf; _size = pageSize; }

        private double Width => _size.GetWidth() - 2 * Margin;

        private XGraphics Space(double height)
        {
            if (_gfx == null || _y + height > _size.GetHeight() - Margin)
            {
                _gfx?.Dispose();
                var page = new PdfSharp.Pdf.PdfPage { Width = XUnit.FromPoint(_size.GetWidth()), Height = XUnit.FromPoint(_size.GetHeight()) };
                _gfx = XGraphics.FromPdfPage((PdfSharp.Pdf.PdfPage)_pdf.AddPage(page).Page);
                _y = Margin;
            }
            return _gfx;
        }

        public Document Add(IBlockElement element)
        {
            // Only paragraphs are handled, each drawn on one line with no wrapping. Any other
            // block element throws an InvalidCastException, whereas iText lays out any block and
            // wraps long text.
            var p = (Paragraph)element;
            var gfx = Space(Leading);
            double baseline = _y + FontSize;
            var runs = new List<List<Text>> { new List<Text>() };
            foreach (var part in p.Parts)
            {
                if (part is Tab) runs.Add(new List<Text>());
                else runs[runs.Count - 1].Add((Text)part);
            }
            double x = Margin + Offset(gfx, p, runs[0], p.Alignment == TextAlignment.CENTER ? 0.5 : 0, Width);
            x = Draw(gfx, p, runs[0], x, baseline);
            for (int i = 1; i < runs.Count; i++)
            {
                var stop = i - 1 < p.TabStops.Count ? p.TabStops[i - 1] : null;
                double at = Margin + Math.Min(stop?.Position ?? x - Margin, Width);
                double start = stop?.Alignment == TabAlignment.RIGHT ? at - Measure(gfx, p, runs[i]) : at;
                if (stop?.Leader != null && start > x + 4)
                {
                    var pen = new XPen(XColors.Black, 1) { DashStyle = XDashStyle.Dot };
                    gfx.DrawLine(pen, x + 2, baseline, start - 2, baseline);
                }
                x = Draw(gfx, p, runs[i], Math.Max(start, x), baseline);
            }
            _y += Leading;
            return this;
        }

        /// <summary>
        /// With no font set on either the text or its paragraph this throws, whereas iText falls
        /// back to Helvetica.
        /// </summary>
        private static XFont FontOf(Paragraph p, Text t) => (t.Font ?? p.Font).ToXFont(FontSize);

        private static double Measure(XGraphics gfx, Paragraph p, List<Text> run)
        {
            double w = 0;
            foreach (var t in run) w += gfx.MeasureString(t.Value, FontOf(p, t)).Width;
            return w;
        }

        private static double Offset(XGraphics gfx, Paragraph p, List<Text> run, double share, double width)
            => share == 0 ? 0 : Math.Max(0, (width - Measure(gfx, p, run)) * share);

        private static double Draw(XGraphics gfx, Paragraph p, List<Text> run, double x, double baseline)
        {
            foreach (var t in run)
            {
                var font = FontOf(p, t);
                gfx.DrawString(t.Value, font, XBrushes.Black, x, baseline, XStringFormats.BaseLineLeft);
                x += gfx.MeasureString(t.Value, font).Width;
            }
            return x;
        }

        /// <summary>Places the image at its size (scaled down to fit the free space), below what is already there.</summary>
        public Document Add(Image image)
        {
            using (var img = XImage.FromFile(image.Data.File))
            {
                double scale = Math.Min(1, Math.Min(Width / img.PointWidth, (_size.GetHeight() - 2 * Margin) / img.PointHeight));
                double w = img.PointWidth * scale, h = img.PointHeight * scale;
                Space(h).DrawImage(img, Margin, _y, w, h);
                _y += h;
            }
            return this;
        }

        public void Close()
        {
            _gfx?.Dispose();
            _gfx = null;
            _pdf.Close();
        }
    }
}
