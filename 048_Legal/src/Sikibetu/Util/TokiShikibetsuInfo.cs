namespace Legal.Sikibetu.Util
{
    /// <summary>
    /// 公文書から取り出す登記識別情報（暗号化されたバーコード情報とその画像の作り方）
    /// </summary>
    public class TokiShikibetsuInfo
    {
        /// <summary>復号のパスワード</summary>
        public string Password { get; set; }

        /// <summary>公文書のファイル名</summary>
        public string FileName { get; set; }

        /// <summary>不動産番号</summary>
        public string HdoBango { get; set; }

        /// <summary>バーコード画像のDPI</summary>
        public int Dpi { get; set; }

        /// <summary>バーコードのモジュールの幅</summary>
        public int ModuleWidth { get; set; }

        /// <summary>バーコードのエリアの大きさ（モジュール数）</summary>
        public int CodeSize { get; set; }

        /// <summary>復号したバーコード情報（1行 CodeSize ビットのモジュール配列）</summary>
        public byte[] DecryptedBarcodeJoho { get; set; }
    }
}
