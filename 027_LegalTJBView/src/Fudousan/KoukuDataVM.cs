/*
 * Exposes a section-A summary to bindings. Contents holds the summary passed in, and both summary
 * collections read straight through it. The owner list is built once, on first read, and is
 * registered as a child with the summary attached.
 */
using Legal.ToukiJouhouBox.Bukken;

namespace Legal.TJBView.Fudousan
{
    /// <summary>
    /// 甲区（所有権）の要約のビューモデル
    /// </summary>
    public class KoukuDataVM : BaseDataVM
    {
        private SyoyuusyaCollectionVM _syoyuusyaList;

        public KoukuDataVM(TkrKoukuSummary summary)
        {
            this.Contents = summary;
        }

        public TkrKoukuSummary Contents { get; private set; }

        /// <summary>
        /// 所有者（初回アクセスで作る）。各所有者の関連登記はこの要約から引く。
        /// </summary>
        public SyoyuusyaCollectionVM SyoyuusyaList
        {
            get
            {
                // While Contents or its SyoyuusyaTable is null, this stays null and is tried again
                // on the next read; once it is built, the same instance is returned every time.
                if (_syoyuusyaList == null && Contents != null && Contents.SyoyuusyaTable != null)
                {
                    _syoyuusyaList = new SyoyuusyaCollectionVM(Contents.SyoyuusyaTable);
                    _syoyuusyaList.Summary = Contents;
                    AddChild(_syoyuusyaList);
                }
                return _syoyuusyaList;
            }
        }

        /// <summary>
        /// 所有権の登記
        /// </summary>
        public TkrToukiSummaryCollection SyoyuukenSummary
        {
            // Unlike SyoyuusyaList, this does not check Contents, so a null summary makes this
            // getter throw.
            get { return Contents.SyoyuukenSummary; }
        }

        /// <summary>
        /// その他の登記
        /// </summary>
        public TkrToukiSummaryCollection SonotaToukiSummary
        {
            get { return Contents.SonotaToukiSummary; }
        }
    }
}
