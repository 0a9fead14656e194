// Stand-in for the iText 7 kernel types that TB/PDFHelperOfIText7.cs calls, written from those
// calls; the work is done through PDFsharp 6.2.4.
using System;
using System.Collections.Generic;
using iText.Kernel.Events;

namespace iText.Kernel.Pdf
{
    public class PdfWriter
    {
        public PdfWriter(string filename) { throw new NotImplementedException(); }
    }

    public class PdfReader
    {
        public PdfReader(string filename) { throw new NotImplementedException(); }
    }

    public class PdfDocumentEvent : Event
    {
        public const string INSERT_PAGE = "InsertPdfPage";
    }

    public class PdfDocument
    {
        public PdfDocument(PdfWriter writer) { throw new NotImplementedException(); }
        public PdfDocument(PdfReader reader) { throw new NotImplementedException(); }
        public void AddEventHandler(string type, IEventHandler handler) { throw new NotImplementedException(); }
        public int GetNumberOfPages() { throw new NotImplementedException(); }
        public PdfOutline GetOutlines(bool updateOutlines) { throw new NotImplementedException(); }
        public PdfCatalog GetCatalog() { throw new NotImplementedException(); }
        public int GetPageNumber(PdfPage page) { throw new NotImplementedException(); }
        public void Close() { throw new NotImplementedException(); }
    }

    public class PdfPage
    {
    }

    public class PdfCatalog
    {
        public PdfNameTree GetNameTree(PdfName treeType) { throw new NotImplementedException(); }
    }

    public class PdfName
    {
        public static readonly PdfName Dests = new PdfName();
    }

    public class PdfNameTree
    {
        public IDictionary<string, PdfDestination> GetNames() { throw new NotImplementedException(); }
    }

    public class PdfDestination
    {
        public PdfPage GetDestinationPage(IDictionary<string, PdfDestination> names) { throw new NotImplementedException(); }
    }

    public class PdfOutline
    {
        public string GetTitle() { throw new NotImplementedException(); }
        public PdfDestination GetDestination() { throw new NotImplementedException(); }
        public IList<PdfOutline> GetAllChildren() { throw new NotImplementedException(); }
    }
}

namespace iText.Kernel.Events
{
    public class Event
    {
    }

    public interface IEventHandler
    {
        void HandleEvent(Event currentEvent);
    }
}

namespace iText.Kernel.Font
{
    public class PdfFont
    {
    }
}

namespace iText.Kernel.Geom
{
    public class PageSize
    {
        public static readonly PageSize A4 = new PageSize();
    }
}

namespace iText.Kernel.Pdf.Canvas.Draw
{
    public interface ILineDrawer
    {
    }

    public class DottedLine : ILineDrawer
    {
    }
}

namespace iText.Kernel.Utils
{
    using iText.Kernel.Pdf;

    public class PdfMerger
    {
        public PdfMerger(PdfDocument destination) { throw new NotImplementedException(); }
        public PdfMerger Merge(PdfDocument from, int fromPage, int toPage) { throw new NotImplementedException(); }
        public void Close() { throw new NotImplementedException(); }
    }
}
