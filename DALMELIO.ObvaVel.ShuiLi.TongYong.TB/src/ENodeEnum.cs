namespace DALMELIO.ObvaVel.ShuiLi.TongYong.TB
{
    /// <summary>
    /// 节点类型
    /// </summary>
    public enum ENodeEnum
    {
        /// <summary>
        /// Html模板
        /// <para>此类型必须赋值PageModel</para>
        /// </summary>
        HtmlNode = 0,

        /// <summary>
        /// Html模板的目录
        /// <para>此类型页面解析生成目录</para>
        /// </summary>
        HtmlMark = 1,

        /// <summary>
        /// Pdf模板
        /// <para>此类型必须文件后缀为pdf</para>
        /// </summary>
        WordNode = 2,

        /// <summary>
        /// Pdf模板的目录
        /// <para>此类型扫描pdf文件获得目录书签</para>
        /// </summary>
        WordMark = 3,
    }
}
