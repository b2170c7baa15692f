using Legal.ToukiJouhouService.DataModel;

namespace Legal.TJSPDFImporter.Fudousan
{
    /// <summary>
    /// 不動産向け　TJSPDFImporterのコンテキストです
    /// </summary>
    class TJSFudousanPDFImporterAppCtx : TJSPDFImporterAppCtx
    {
        /// <summary>
        /// 区分
        /// </summary>
        /// <returns></returns>
        public override int GetKubun()
        {
            // This value is passed to PdfHtmlCreator as the type of certificate to convert.
            return 1;
        }
        /// <summary>
        /// チェック
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public override bool CheckSeikyuuCtx(TJSSeikyuuCtx ctx)
        {
            // Only real-estate requests are imported by this subclass.
            if (ctx.ServiceKubun == TJSServiceKubun.Fudousan) { return true; }
            return false;
        }
    }

}
