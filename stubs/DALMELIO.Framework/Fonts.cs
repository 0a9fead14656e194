// Stand-in for the host framework's Chinese font lookup for the iText replacement.
using System;

namespace DALMELIO.Framework
{
    public static class PdfChnFont
    {
        public static iText.Kernel.Font.PdfFont GetChnFontForItext7() { throw new NotImplementedException(); }
    }
}
