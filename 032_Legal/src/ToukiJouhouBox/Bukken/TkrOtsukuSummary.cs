/*
 * Collects, at construction, every enabled top-level 乙区 content of one TkrBukkenData whose type is
 * not 抹消. All of them go into a single collection exposed by ToukiSummary. 仮登記 follow the same
 * enumerator rule as in TkrKoukuSummary, and nothing is refreshed after construction.
 */
namespace Legal.ToukiJouhouBox.Bukken
{
    public class TkrOtsukuSummary
    {
        private TkrBukkenData _bknData = null;
        private TkrToukiSummaryCollection _result = new TkrToukiSummaryCollection();

        internal TkrOtsukuSummary(TkrBukkenData bukkenData)
        {
            _bknData = bukkenData;
            Summarize();
        }

        /// <summary>
        /// 登記類型一覧
        /// </summary>
        public TkrToukiSummaryCollection ToukiSummary
        {
            get
            {
                return _result;
            }
        }

        private void Summarize()
        {
            //乙区有効のみ
            TkrYuukouSyuToukiNaiyouEnumerator e = new TkrYuukouSyuToukiNaiyouEnumerator(_bknData.Otsuku);

            foreach (TkrToukiNaiyou tNaiyou in e)
            {
                //抹消以外
                if (!tNaiyou.ToukiType.IsMassyou)
                {
                    _result.AddKoumoku(tNaiyou);
                }
            }
        }
    }
}
