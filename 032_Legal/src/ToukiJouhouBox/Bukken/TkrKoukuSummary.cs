/*
 * Summarizes the enabled 甲区 entries of one TkrBukkenData when it is constructed. Ownership-type
 * contents each become a summary with their persons, and other non-抹消 contents go to the 'other'
 * collection. Each ownership summary then takes in its enabled 付記 entries, and the owner table is
 * built from the ownership summaries. Persons missing from that table, or having no share there,
 * are then dropped, along with any summary left with no persons. GetSyoyuusyaToukiSummary narrows
 * the ownership list to one person's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Legal.ToukiJouhouBox.Bukken
{
    /// <summary>
    /// 甲区一覧
    /// </summary>
    public class TkrKoukuSummary
    {
        #region メンバー変数

        private TkrBukkenData _bknData = null;

        /// <summary>
        /// These collections are filled once, during construction. Later changes to the bukken data
        /// are not reflected in them.
        /// </summary>
        private TkrToukiSummaryCollection _syoyuukenSummary = new TkrToukiSummaryCollection();
        private TkrBukkenSyoyuusyaTable _syosyuusyaTbl = new TkrBukkenSyoyuusyaTable();
        private TkrToukiSummaryCollection _sonotaSummary = new TkrToukiSummaryCollection();

        #endregion

        #region コンストラクタ・デストラクタ

        /// <summary>
        /// Summarize runs immediately, so bukkenData and its Kouku collection must be ready when
        /// this object is created.
        /// </summary>
        internal TkrKoukuSummary(TkrBukkenData bukkenData)
        {
            _bknData = bukkenData;
            Summarize();
        }

        #endregion

        #region 公開プロパティ

        public TkrToukiSummaryCollection SyoyuukenSummary { get { return _syoyuukenSummary; } }

        public TkrBukkenSyoyuusyaTable SyoyuusyaTable { get { return _syosyuusyaTbl; } }

        public TkrToukiSummaryCollection SonotaToukiSummary { get { return _sonotaSummary; } }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// With a null proxy, the ownership list itself is returned, not a copy. Otherwise a new
        /// collection receives each summary whose person list finds hprx.Name through SearchHitoTN.
        /// </summary>
        public TkrToukiSummaryCollection GetSyoyuusyaToukiSummary(ITkrHitoProxy hprx)
        {
            if (hprx != null)
            {
                var result = new TkrToukiSummaryCollection();
                foreach (var summary in SyoyuukenSummary)
                {
                    var prx = summary.HitoList.SearchHitoTN(hprx.Name);
                    if (prx != null)
                    {
                        result.AddSummary(summary);
                    }
                }

                return result;
            }
            else
            {
                return SyoyuukenSummary;
            }
        }

        #endregion

        #region 非公開メソッド

        /// <summary>
        /// The order matters. Every ownership summary absorbs its 付記 before the owner table is
        /// built from them, and the pruning step then checks persons against that finished table.
        /// </summary>
        private void Summarize()
        {
            //甲区有効のみ
            var enumerator = new TkrYuukouSyuToukiNaiyouEnumerator(_bknData.Kouku);

            // The enumerator yields only enabled top-level contents and does not descend into 付記.
            // A 仮登記 is yielded only when its 本登記 is missing or disabled.
            foreach (var tNaiyou in enumerator)
            {
                if (tNaiyou.ToukiType.IsSyoyuuken)
                {
                    AddSyoToukiRireki(tNaiyou);
                }
                else if (!tNaiyou.ToukiType.IsMassyou)
                {
                    //抹消以外
                    _sonotaSummary.AddKoumoku(tNaiyou);
                }
            }

            //所有者表に登録する
            _syosyuusyaTbl.EvalSyoyuukenToukiRireki(_syoyuukenSummary);

            //所有者表にない、または持分のない登記名義人を除く
            SummarizeSyoToukiRireki();
        }

        /// <summary>
        /// Removals are gathered in separate lists and applied after each loop, so no collection is
        /// changed while it is being enumerated.
        /// </summary>
        private void SummarizeSyoToukiRireki()
        {
            var searchResult = new List<TkrToukiSummary>();  //不適正な一覧

            foreach (TkrToukiSummary summary in _syoyuukenSummary)
            {
                var notMatchHitoList = new List<TkrHitoProxy>();
                foreach (TkrHitoProxy proxyHito in summary.HitoList)
                {
                    // A person is dropped when the owner table has no entry for the name, or when
                    // the entry reports no share.
                    var bktHito = _syosyuusyaTbl.SearchHito(proxyHito.Name);
                    if (bktHito == null)
                    {
                        notMatchHitoList.Add(proxyHito);
                    }
                    else if (!bktHito.HasMochibun())
                    {
                        notMatchHitoList.Add(proxyHito);
                    }
                }

                foreach (var notMatchHit in notMatchHitoList)
                {
                    summary.HitoList.Remove(notMatchHit);
                }

                // Example: a summary with two persons, one of them missing from the table, keeps
                // one person and survives. If both are missing, its list becomes empty and the
                // summary is removed.
                if (summary.HitoList.Count < 1) searchResult.Add(summary);
            }

            foreach (var summary in searchResult)
            {
                _syoyuukenSummary.Remove(summary);
            }
        }

        /// <summary>
        ///　所有権登記録追加
        /// </summary>
        /// <param name="tNaiyou">登記内容</param>
        private void AddSyoToukiRireki(TkrToukiNaiyou tNaiyou)
        {
            // The summary is registered before its persons and 付記 are evaluated. It stays in the
            // list even if RemoveDisableHito empties it here; empty summaries are only removed
            // later, in SummarizeSyoToukiRireki.
            var summary = new TkrToukiSummary(tNaiyou);
            _syoyuukenSummary.AddSummary(summary);

            //新規の人情報を追加
            foreach (TkrHito prxHito in tNaiyou.HitoList)
            {
                summary.HitoList.AddHito(prxHito);
            }

            //付記
            {
                // Enabled 付記 are walked, including nested ones, and 仮登記 entities are never
                // yielded. 名変 updates the summary's names, 買戻し特約 goes to the other list, and
                // anything else is evaluated against this summary.
                var tEn = new TkrYuukouFukiToukiNaiyouEnumerator(tNaiyou.ToukiEntity.FukiList);

                foreach (var sub in tEn)
                {
                    if (sub.ToukiType.IsMeihen)
                    {
                        //名変
                        summary.EvalMeihen(sub);
                    }
                    else if (sub.ToukiType.IsKaimodoshiTokuyaku)
                    {
                        //買戻し特約
                        _sonotaSummary.AddKoumoku(sub);
                    }
                    else
                    {
                        //それ以外
                        summary.EvalToukiNaiyou(sub);
                    }
                }

                //無効な登記名義人を削除
                summary.HitoList.RemoveDisableHito();
            }
        }

        #endregion
    }
}
