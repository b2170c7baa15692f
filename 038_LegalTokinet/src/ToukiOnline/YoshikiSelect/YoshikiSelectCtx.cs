/*
 * Carries the application type and case ID for form selection and derives the case's LglShinsei
 * folder from that ID.
 */
using Legal.Tokinet.OnlineShinsei.Shinsei;
using System.IO;

namespace Legal.Tokinet.ToukiOnline.YoshikiSelect
{
    public class YoshikiSelectCtx
    {
        /// <summary>
        /// 申請区分.
        /// </summary>
        public ShinseiType ShinseiType { get; set; }

        /// <summary>
        /// 案件ID.
        /// </summary>
        public OLShinseiID AnkenID { get; set; }

        /// <summary>
        /// 案件フォルダパス.
        /// </summary>
        private string AnkenFolder { get; set; }

        /// <summary>
        /// Recomputed on each read from the current AnkenID, which must be set first.
        /// </summary>
        public string LglShinseiFolder { get { return Path.Combine(AnkenID.GetShinseiDataRootPath(), "LglShinsei"); } }
    }
}
