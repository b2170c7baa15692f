/*
 * Wraps a section-B summary for binding; ToukiSummary reads through to the summary given to the
 * constructor, so a null summary makes that getter throw.
 */
using Legal.ToukiJouhouBox.Bukken;

namespace Legal.TJBView.Fudousan
{
    /// <summary>
    /// 乙区（所有権以外の権利）の要約のビューモデル
    /// </summary>
    public class OtukuDataVM : BaseDataVM
    {
        public OtukuDataVM(TkrOtsukuSummary summary)
        {
            this.Contents = summary;
        }

        public TkrOtsukuSummary Contents { get; private set; }

        /// <summary>
        /// 乙区の登記
        /// </summary>
        public TkrToukiSummaryCollection ToukiSummary
        {
            get { return Contents.ToukiSummary; }
        }
    }
}
