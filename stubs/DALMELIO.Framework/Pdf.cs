// Stand-in for the host framework's PDF, HTML and Word helpers, handing on to PDFsharp and LibreOffice.
using System;
using System.Collections.Generic;

namespace DALMELIO.Framework
{
    public class Outline
    {
        public string title;
        public string target;
        public Outline Parent;
        public List<Outline> items;
    }

    public static class PDFHelper
    {
        public static void GetOutlines(string pdfFile, bool flag) { throw new NotImplementedException(); }
        public static void MergePdfFilesInsertFileName(string tempPdf, string outFile, List<Outline> outlines, bool a, bool b, bool c) { throw new NotImplementedException(); }
        public static void AddWordWatermark2PDF(string inFile, string outFile, string watermarkText) { throw new NotImplementedException(); }
    }

    public static class HtmlHelper
    {
        public static void SaveHtmlToPDF(this string htmlFile, HtmlPageModel model, string pdfFile) { throw new NotImplementedException(); }
    }

    public class WordHelper
    {
        public void WordToPdf(string wordFile, string pdfFile) { throw new NotImplementedException(); }
    }
}
