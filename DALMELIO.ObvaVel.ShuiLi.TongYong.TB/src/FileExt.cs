/*
 * Extension constants, each with its leading dot, used for file-name checks.
 */
namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// 文件扩展名
    /// </summary>
    public class FileExt
    {
        public static readonly string PDF = ".pdf";
        public static readonly string DOCX = ".docx";
        public static readonly string XLS = ".xls";
        public static readonly string XLSX = ".xlsx";
        public static readonly string HTML = ".html";
        /// <summary>
        /// A single '|'-separated string in the form IsImgType splits; case does not matter there.
        /// </summary>
        public static readonly string Img = ".Png|.Jpg|.Jpeg|.Bmp|.Gif";
    }
}
