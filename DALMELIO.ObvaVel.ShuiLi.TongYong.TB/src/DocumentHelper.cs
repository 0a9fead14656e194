/*
 * Opens HTML, PDF and signing-PDF files into viewer controls held in three static caches keyed by
 * file path. Asking for the same path again reuses that control and loads the file into it again.
 * CloseFile, CloseAllFiles, PrintFile and GetSealCount reach the PDF and signing caches by the
 * same path key. GetSealCount creates a signing browser on demand; the others act only on controls
 * already cached. FileCopy first closes any viewer on its target, and both FileCopy and FileDelete
 * retry with pauses; the other helpers test file names and headers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Framework;
using Microsoft.Win32;

namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    static class DocumentHelper
    {
        /// <summary>
        /// Holds one browser per distinct path given to OpenHtml; nothing in this class removes
        /// entries.
        /// </summary>
        private static Dictionary<string, HtmlBrowser> HtmlsCache = new Dictionary<string, HtmlBrowser>();
        /// <summary>
        /// A SortedList orders by key, so index 0 is the alphabetically lowest path, and that is
        /// the entry OpenPDF evicts first.
        /// </summary>
        private static SortedList<string, PdfBrowser> PdfsCache = new SortedList<string, PdfBrowser>();
        private static SortedList<string, SignBrowser> SignsCache = new SortedList<string, SignBrowser>();

        /// <summary>
        /// 
        /// </summary>
        /// <param name="file"></param>
        /// <param name="model"></param>
        /// <param name="bookmark"></param>
        /// <returns></returns>
        public static UserControl OpenHtml(this string file, HtmlPageModel model, string bookmark = null)
        {
            // Throws before the cache is touched, so a missing file never gets a browser entry.
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                throw new Exception(string.Format("节点文件不存在！"));
            }
            if (!HtmlsCache.ContainsKey(file))
            {
                HtmlsCache.Add(file, new HtmlBrowser());
            }
            // A cached browser gets LoadFile again on every call instead of being returned as it
            // is.
            HtmlsCache[file].LoadFile(file, model, bookmark);
            if (!string.IsNullOrEmpty(bookmark))
            {
                HtmlsCache[file].GoTo(bookmark);
            }
            return HtmlsCache[file];
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="file"></param>
        /// <param name="showBookmark"></param>
        /// <param name="isReadOnly"></param>
        /// <param name="bookmark"></param>
        public static UserControl OpenPDF(string file, bool showBookmark = false, bool isReadOnly = true, string bookmark = null)
        {
            try
            {

                // Trimming runs before adding, by key order and not by age: with five cached PDFs
                // the two lowest keys are closed and removed, leaving three, and a new path then
                // brings the count to four.
                while (PdfsCache.Count > 3)
                {
                    PdfsCache[PdfsCache.Keys[0]].Close();
                    PdfsCache.RemoveAt(0);
                }

                if (!PdfsCache.ContainsKey(file))
                {
                    PdfsCache.Add(file, new PdfBrowser());
                }
                PdfsCache[file].LoadFile(file, isReadOnly, showBookmark);

                if (!string.IsNullOrEmpty(bookmark))
                {
                    PdfsCache[file].GoTo(bookmark);
                }
                return PdfsCache[file];

            }
            catch (Exception ex)
            {
                // Any failure, including one from Close while trimming, is logged and shown, and
                // the caller gets null instead of an exception.
                ServiceManager.LogAndShow(ex);
                return null;
            }
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        /// <param name="file"></param>
        public static void CloseFile(string file)
        {
            // Dispatcher.Invoke runs this on the UI thread and blocks until it finishes. The
            // browsers are closed but stay cached, so a later open of the same path reuses them.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (PdfsCache.ContainsKey(file))
                {
                    PdfsCache[file].Close();
                }
                if (SignsCache.ContainsKey(file))
                {
                    SignsCache[file].Close();
                }
            });
        }

        public static void CloseAllFiles()
        {
            foreach (PdfBrowser pb in PdfsCache.Values)
            {
                pb.Close();
            }
            foreach (SignBrowser sb in SignsCache.Values)
            {
                sb.Close();
            }

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="file"></param>
        /// <param name="isReadOnly"></param>
        /// <returns></returns>
        public static UserControl OpenSignPDF(string file, bool isReadOnly = true)
        {
            try
            {
                if (!SignsCache.ContainsKey(file))
                {
                    SignsCache.Add(file, new SignBrowser());
                }

                SignsCache[file].LoadFile(file, isReadOnly);

                return SignsCache[file];
            }
            catch (Exception ex)
            {
                ServiceManager.LogAndShow(ex);
                return null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static int GetSealCount(string file)
        {
            int ret = 0;
            // Invoke is synchronous, so ret holds the browser's count before the method returns; a
            // path with no cached browser gets one created and kept.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (!SignsCache.ContainsKey(file))
                {
                    SignsCache.Add(file, new SignBrowser());
                }
                ret = SignsCache[file].GetSealCount(file);
            });
            return ret;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsWord(string path)
        {
            try
            {
                // The lowercased extension is checked first, so a file not ending in .doc or .docx
                // is never opened.
                if (path.ToLower().EndsWith(".doc")
                    || path.ToLower().EndsWith(".docx"))
                {
                    using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        if (stream.Length >= 2)
                        {
                            using (BinaryReader reader = new BinaryReader(stream))
                            {
                                Byte[] header = reader.ReadBytes(2);

                                // 50 4B is the ZIP signature that .docx packages start with, and
                                // D0 CF begins the OLE compound file header of .doc; either header
                                // is accepted for either extension, and a file under two bytes
                                // returns false.
                                if (header[0] == 0x50 && header[1] == 0x4B)//"PK" (aka. 80, 75) for docx
                                {
                                    return true;
                                }
                                else if (header[0] == 0xd0 && header[1] == 0xcf)//"\320\317" (aka. 208, 207) for doc
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors such as a missing or locked file are logged and give false.
                ServiceManager.LoggerFacade.Error("检查是否Word文件",ex);
            }



            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static bool IsSignature(this string filepath)
        {
            return false;
        }

        public static bool FileCopy(string source, string to)
        {
            //先关闭文件
            CloseFile(to);

            // Makes up to five attempts with a 500 ms pause before each one, so a copy that keeps
            // failing returns false after about 2.5 s; each failure is logged.
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    Thread.Sleep(500);
                    File.Copy(source, to, true);
                    return true;
                }
                catch (Exception ex)
                {
                    ServiceManager.LoggerFacade.Error(ex);
                }
            }
            return false;
        }


        public static bool FileDelete(string source)
        {
            // Uses the same retry pattern as FileCopy but does not close viewers first;
            // File.Delete does not throw for a missing file, so that case returns true after one
            // pause.
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    Thread.Sleep(500);
                    File.Delete(source);
                    return true;
                }
                catch (Exception ex)
                {
                    ServiceManager.LoggerFacade.Error(ex);
                }
            }
            return false;

        }

        /// <summary>
        /// 判读计算后缀的文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="ext"></param>
        /// <returns></returns>
        public static bool IsType(this string file, string ext)
        {
            // Plain case-insensitive suffix match with no dot added: "a.XPDF".IsType("pdf") is
            // true.
            return file.ToLower().EndsWith(ext.ToLower());
        }

        /// <summary>
        /// 判读计算后缀的文件
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static bool IsImgType(string file, string ext)
        {
            bool isTrue = false;
            // ext is a '|'-separated list such as FileExt.Img; for "photo.JPG", GetExtension gives
            // ".JPG", which lowercases to ".jpg" and matches ".Jpg" lowercased.
            string[] extensions = ext.Split('|');
            foreach (var item in extensions)
            {
                if (Path.GetExtension(file).ToLower().Equals(item.ToLower()))
                {
                    isTrue = true;
                    break;
                }
            }
            return isTrue;
        }

        /// <summary>
        /// 文件打印
        /// </summary>
        /// <param name="file"></param>
        public static void PrintFile(string file)
        {
            // Prints only a file already opened through OpenPDF and silently ignores other paths;
            // the lookup uses the path as given, while PrintFile receives its full form.
            if (!string.IsNullOrEmpty(file) && PdfsCache.ContainsKey(file))
            {
                PdfsCache[file].PrintFile(Path.GetFullPath(file));
            }
        }
    }
}
