using Legal.ToukiJouhouService.DataModel;

namespace Legal.TJSPDFImporter.Syougyou
{
    /// <summary>
    /// 商業向け　TJSPDFImporterのコンテキストです
    /// </summary>
    class TJSSyougyouPDFImporterAppCtx : TJSPDFImporterAppCtx
    {
        /// <summary>
        /// 区分
        /// </summary>
        /// <returns></returns>
        public override int GetKubun()
        {
            // This value is passed to PdfHtmlCreator as the type of certificate to convert.
            return 3;
        }
        /// <summary>
        /// チェック
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public override bool CheckSeikyuuCtx(TJSSeikyuuCtx ctx)
        {
            // Only company requests are imported by this subclass.
            if (ctx.ServiceKubun == TJSServiceKubun.Syougyou) { return true; }
            return false;
        }
    }
}
