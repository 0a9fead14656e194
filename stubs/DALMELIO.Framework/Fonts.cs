// Stand-in for the host framework's Chinese font lookup: finds a CJK-capable font on the machine and
// serves it to PDFsharp under the family name ChnFont.
using System;
using System.IO;
using System.Linq;
using PdfSharp.Fonts;

namespace DALMELIO.Framework
{
    public static class PdfChnFont
    {
        public const string FamilyName = "ChnFont";

        private static readonly string[] Candidates =
        {
            @"C:\Windows\Fonts\simhei.ttf", @"C:\Windows\Fonts\simkai.ttf", @"C:\Windows\Fonts\simfang.ttf",
            "/usr/share/fonts/truetype/arphic-gbsn00lp/gbsn00lp.ttf",
        };

        /// <summary>The CJK font file found on this machine (DALMELIO_CHN_FONT names another).</summary>
        public static string FontFile
        {
            get
            {
                var file = new[] { Environment.GetEnvironmentVariable("DALMELIO_CHN_FONT") }.Concat(Candidates)
                    .FirstOrDefault(f => !string.IsNullOrEmpty(f) && File.Exists(f));
                if (file == null) throw new FileNotFoundException("未找到中文字体");
                return file;
            }
        }

        /// <summary>Serves the font to PDFsharp as family <see cref="FamilyName"/>.</summary>
        public static void Register()
        {
            if (!(GlobalFontSettings.FontResolver is ChnFontResolver))
            {
                GlobalFontSettings.FontResolver = new ChnFontResolver();
            }
        }

        /// <summary>The font of <see cref="FontFile"/> for the iText replacement, served through <see cref="Register"/>.</summary>
        public static iText.Kernel.Font.PdfFont GetChnFontForItext7()
        {
            Register();
            return new iText.Kernel.Font.PdfFont(FamilyName);
        }

        private sealed class ChnFontResolver : IFontResolver
        {
            private byte[] _data;

            public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
            {
                return new FontResolverInfo(FamilyName);
            }

            public byte[] GetFont(string faceName)
            {
                return _data ?? (_data = File.ReadAllBytes(FontFile));
            }
        }
    }
}
