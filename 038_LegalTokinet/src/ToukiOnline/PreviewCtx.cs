using Legal.Tokinet.OnlineShinsei.Shinsei;

namespace Legal.Tokinet.ToukiOnline
{
    /// <summary>
    /// Plain settings holder for a preview; it holds no logic, so each property is only what the
    /// caller assigns.
    /// </summary>
    public class PreviewCtx
    {
        /// <summary>
        /// 手続きID
        /// </summary>
        public string TetsudukiId { get; set; }

        /// <summary>
        /// 申請ID
        /// </summary>
        public OLShinseiID AnkenId { get; set; }

        /// <summary>
        /// Private with no reader in this class, so callers cannot set or see it.
        /// </summary>
        private string AnkenFolder { get; set; }

        /// <summary>
        /// ダイレクト申請であるか。
        /// </summary>
        public bool IsDirect { get; set; }

        /// <summary>
        /// 閲覧モードであるか。
        /// </summary>
        public AnkenPreviewMode ViewMode { get; set; }
    }
}
