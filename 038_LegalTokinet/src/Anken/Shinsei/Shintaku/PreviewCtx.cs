namespace Legal.Tokinet.Anken.Shinsei.Shintaku
{
    /// <summary>
    /// 信託ファイル表示の指定（/TargetFolder、/TargetFile、/WorkFolder）
    /// </summary>
    public class PreviewCtx
    {
        /// <summary>
        /// ファイルのあるフォルダ
        /// </summary>
        public string Folderpath { get; set; }
        /// <summary>
        /// 作業フォルダ（空ならその場で開く）
        /// </summary>
        public string WorkFolder { get; set; }
        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName { get; set; }
    }
}
