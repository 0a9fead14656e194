// Stand-in for the iText 7 kernel types that TB/PDFHelperOfIText7.cs calls, written from those
// calls; the work is done through PDFsharp 6.2.4.
using System.Collections.Generic;
using System.Linq;
using iText.Kernel.Events;
using Sharp = PdfSharp.Pdf;

namespace iText.Kernel.Pdf
{
    /// <summary>
    /// Imitates the iText kernel types on top of PDFsharp: documents, pages, outlines, named
    /// destinations, the page-insert event and a merger that copies pages.
    /// </summary>
    public class PdfWriter
    {
        internal readonly string File;
        public PdfWriter(string filename) { File = filename; }
    }

    public class PdfReader
    {
        internal readonly string File;
        public PdfReader(string filename) { File = filename; }
    }

    public class PdfDocumentEvent : Event
    {
        public const string INSERT_PAGE = "InsertPdfPage";
        private readonly PdfDocument _document;
        private readonly PdfPage _page;
        internal PdfDocumentEvent(PdfDocument document, PdfPage page) { _document = document; _page = page; }
        public PdfDocument GetDocument() => _document;
        public PdfPage GetPage() => _page;
    }

    public class PdfDocument
    {
        internal readonly Sharp.PdfDocument Doc;
        private readonly string _file;
        private readonly List<IEventHandler> _insertHandlers = new List<IEventHandler>();
        private bool _closed;

        public PdfDocument(PdfWriter writer) { Doc = new Sharp.PdfDocument(); _file = writer.File; }
        public PdfDocument(PdfReader reader) { Doc = Sharp.IO.PdfReader.Open(reader.File, Sharp.IO.PdfDocumentOpenMode.Import); }

        public void AddEventHandler(string type, IEventHandler handler)
        {
            if (type == PdfDocumentEvent.INSERT_PAGE) _insertHandlers.Add(handler);
        }

        /// <summary>Adds the page (imported when it belongs to another document) and raises INSERT_PAGE.</summary>
        internal PdfPage AddPage(Sharp.PdfPage page)
        {
            var added = new PdfPage(Doc.AddPage(page));
            foreach (var handler in _insertHandlers) handler.HandleEvent(new PdfDocumentEvent(this, added));
            return added;
        }

        public int GetNumberOfPages() => Doc.PageCount;

        /// <summary>
        /// The updateOutlines argument is ignored. In iText, passing true makes the outline tree be
        /// read again; this stub wraps the PDFsharp outlines in a new root on every call.
        /// </summary>
        public PdfOutline GetOutlines(bool updateOutlines) => new PdfOutline("Outlines", null, Doc.Outlines);

        public PdfCatalog GetCatalog() => new PdfCatalog(Doc.Internals.Catalog);

        public int GetPageNumber(PdfPage page)
        {
            for (int i = 0; i < Doc.PageCount; i++)
            {
                if (Doc.Pages[i].Reference == page.Page.Reference) return i + 1;
            }
            return -1;
        }

        public void Close()
        {
            if (_closed) return;
            _closed = true;
            if (_file != null) Doc.Save(_file);
            Doc.Close();
        }
    }

    public class PdfPage
    {
        internal readonly Sharp.PdfDictionary Page;
        internal PdfPage(Sharp.PdfDictionary page) { Page = page; }

        public Geom.Rectangle GetPageSize()
        {
            var page = (Sharp.PdfPage)Page;
            return new Geom.Rectangle((float)page.Width.Point, (float)page.Height.Point);
        }
    }

    public class PdfCatalog
    {
        private readonly Sharp.PdfDictionary _catalog;
        internal PdfCatalog(Sharp.PdfDictionary catalog) { _catalog = catalog; }

        public PdfNameTree GetNameTree(PdfName treeType) => new PdfNameTree(_catalog, treeType.Key);
    }

    public class PdfName
    {
        public static readonly PdfName Dests = new PdfName("/Dests");
        internal readonly string Key;
        private PdfName(string key) { Key = key; }
    }

    /// <summary>The named entries of the catalog's /Names tree of one type and, for /Dests, the catalog's /Dests dictionary.</summary>
    public class PdfNameTree
    {
        private readonly Sharp.PdfDictionary _catalog;
        private readonly string _key;
        internal PdfNameTree(Sharp.PdfDictionary catalog, string key) { _catalog = catalog; _key = key; }

        public IDictionary<string, PdfDestination> GetNames()
        {
            var names = new Dictionary<string, PdfDestination>();
            var dests = _catalog.Elements.GetDictionary(_key);
            if (dests != null)
            {
                foreach (var key in dests.Elements.Keys) names[key.TrimStart('/')] = PdfDestination.Of(dests.Elements[key]);
            }
            Walk(_catalog.Elements.GetDictionary("/Names")?.Elements.GetDictionary(_key), names);
            return names;
        }

        private static void Walk(Sharp.PdfDictionary node, IDictionary<string, PdfDestination> names)
        {
            if (node == null) return;
            var pairs = node.Elements.GetArray("/Names");
            for (int i = 0; pairs != null && i + 1 < pairs.Elements.Count; i += 2)
            {
                names[PdfDestination.Text(pairs.Elements[i])] = PdfDestination.Of(pairs.Elements[i + 1]);
            }
            var kids = node.Elements.GetArray("/Kids");
            if (kids != null) foreach (var kid in kids.Elements) Walk(Resolve(kid) as Sharp.PdfDictionary, names);
        }

        internal static Sharp.PdfItem Resolve(Sharp.PdfItem item) => item is Sharp.Advanced.PdfReference r ? r.Value : item;
    }

    /// <summary>An outline's destination: a page of the document, or a name to look up among the named destinations.</summary>
    public class PdfDestination
    {
        private Sharp.PdfItem _target;

        internal static PdfDestination Of(Sharp.PdfItem item) => item == null ? null : new PdfDestination { _target = item };

        internal static string Text(Sharp.PdfItem item)
        {
            item = PdfNameTree.Resolve(item);
            return item is Sharp.PdfString s ? s.Value : item is Sharp.PdfName n ? n.Value.TrimStart('/') : null;
        }

        public PdfPage GetDestinationPage(IDictionary<string, PdfDestination> names)
        {
            var target = PdfNameTree.Resolve(_target);
            if (target is Sharp.PdfDictionary d) target = PdfNameTree.Resolve(d.Elements["/D"]);
            if (target is Sharp.PdfArray a && a.Elements.Count > 0 && PdfNameTree.Resolve(a.Elements[0]) is Sharp.PdfDictionary page)
            {
                return new PdfPage(page);
            }
            var name = Text(target);
            return name != null && names.TryGetValue(name, out var named) && named != this ? named.GetDestinationPage(names) : null;
        }
    }

    public class PdfOutline
    {
        private readonly string _title;
        private readonly PdfDestination _destination;
        private readonly Sharp.PdfOutlineCollection _children;

        internal PdfOutline(string title, PdfDestination destination, Sharp.PdfOutlineCollection children)
        {
            _title = title;
            _destination = destination;
            _children = children;
        }

        public string GetTitle() => _title;
        public PdfDestination GetDestination() => _destination;

        public IList<PdfOutline> GetAllChildren()
        {
            return _children.Select(o => new PdfOutline(o.Title,
                PdfDestination.Of(o.Elements["/Dest"] ?? GoTo(o.Elements.GetDictionary("/A"))), o.Outlines)).ToList();
        }

        /// <summary>A GoTo action holds a destination; other actions (a link, a script) have none.</summary>
        private static Sharp.PdfDictionary GoTo(Sharp.PdfDictionary action) => action?.Elements.GetName("/S") == "/GoTo" ? action : null;
    }
}

namespace iText.Kernel.Events
{
    /// <summary>
    /// Unlike iText's Event, this one carries no event type. Handlers registered here are only ever
    /// called with INSERT_PAGE events.
    /// </summary>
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
    /// <summary>A font by family name, as the font resolver PDFsharp is given serves it.</summary>
    public class PdfFont
    {
        internal readonly string FamilyName;
        /// <summary>
        /// iText's PdfFont is abstract and is made through PdfFontFactory. This stub is built
        /// directly from a family name.
        /// </summary>
        public PdfFont(string familyName) { FamilyName = familyName; }
        internal PdfSharp.Drawing.XFont ToXFont(double size) => new PdfSharp.Drawing.XFont(FamilyName, size);
    }
}

namespace iText.Kernel.Geom
{
    public class Rectangle
    {
        private readonly float _width, _height;
        public Rectangle(float width, float height) { _width = width; _height = height; }
        public float GetWidth() => _width;
        public float GetHeight() => _height;
    }

    public class PageSize : Rectangle
    {
        public static readonly PageSize A4 = new PageSize(595, 842);
        private PageSize(float width, float height) : base(width, height) { }
    }
}

namespace iText.Kernel.Pdf.Canvas
{
    using PdfSharp.Drawing;

    /// <summary>Draws on a page over its content, in PDF coordinates (origin bottom left).</summary>
    public class PdfCanvas
    {
        internal readonly XGraphics Gfx;
        internal readonly double Height;
        internal XBrush Brush = XBrushes.Black;

        public PdfCanvas(PdfPage page)
        {
            var sharpPage = (Sharp.PdfPage)page.Page;
            Height = sharpPage.Height.Point;
            Gfx = XGraphics.FromPdfPage(sharpPage, XGraphicsPdfPageOptions.Append);
        }

        public PdfCanvas SetFillColorGray(float gray)
        {
            // The gray level becomes an RGB brush here, whereas iText sets a DeviceGray fill
            // colour.
            int v = (int)(gray * 255);
            Brush = new XSolidBrush(XColor.FromArgb(v, v, v));
            return this;
        }
    }

    namespace Draw
    {
        public interface ILineDrawer
        {
        }

        public class DottedLine : ILineDrawer
        {
        }
    }
}

namespace iText.Kernel.Utils
{
    using iText.Kernel.Pdf;

    public class PdfMerger
    {
        private readonly PdfDocument _destination;
        public PdfMerger(PdfDocument destination) { _destination = destination; }

        public PdfMerger Merge(PdfDocument from, int fromPage, int toPage)
        {
            // fromPage and toPage count from 1, and only pages are copied. iText's merger by
            // default also carries over outlines and tags.
            for (int i = fromPage; i <= toPage; i++) _destination.AddPage(from.Doc.Pages[i - 1]);
            return this;
        }

        public void Close() => _destination.Close();
    }
}
