/*
 * Static holder of compile-time constants: two fixed file names, one HTML and one PDF, and a
 * marker character. Being const, their values are copied into calling code when it is compiled.
 */
namespace Legal.ToukiJouhouService.DataModel
{
    public static class TJSConstants
    {
        /// <summary>
        /// 登記所備え付け情報Htmlファイル名称
        /// </summary>
        public const string ToukiJouhouDataFileName = "ToukiJouhouData.html";
        /// <summary>
        /// 登記所備え付け情報のPDFファイル名称
        /// </summary>
        public const string ToukiJouhouPDFFileName = "ToukiJouhouPDF.pdf";

        /// <summary>
        /// 外字を読み込んだ際にTJSCharStringにおいて文字に置き換わっていないものの外字と見分ける場合
        /// </summary>
        public const char UNK_GAIJI_CHAR = '■';
    }
}
