/*
 * Wraps one registration entry as a summary, passing most fields through to it, and holds proxy
 * lists for the registered holders and the other items in that entry. EvalToukiNaiyou fills those
 * lists with the entry's items that are not disabled. EvalMeihen then attaches name-change holders
 * to the proxies it matches, so it only works after the lists are filled. Each TkrHitoProxy keeps
 * a fixed root holder and a replaceable current holder. A name change makes the new holder current
 * and moves the old one into a history list, and name matching checks both the current holder and
 * that history.
 */
using System.Collections.Generic;

namespace Legal.ToukiJouhouBox.Bukken
{
    /// <summary>
    /// 登記の概要を取り扱う
    /// </summary>
    public class TkrToukiSummary
    {
        /// <summary>
        /// The wrapped entry that every pass-through property reads and writes, so a null argument
        /// to the constructor makes those properties throw.
        /// </summary>
        private TkrToukiNaiyou _tNaiyou;
        /// <summary>
        /// Both lists start empty and are filled only by the Eval methods below.
        /// </summary>
        private TkrHitoProxyCollection _hitoList = new TkrHitoProxyCollection();
        private TkrSonotaNVProxyCollection _sonotaList = new TkrSonotaNVProxyCollection();

        internal TkrToukiSummary(TkrToukiNaiyou toukiNaiyou)
        {
            _tNaiyou = toukiNaiyou;
        }

        /// <summary>
        /// 登記名称
        /// </summary>
        public TkrToukiType ToukiType
        {
            get
            {
                return _tNaiyou.ToukiType;
            }
        }

        /// <summary>
        /// 順位番号
        /// </summary>
        public string JunniBangou
        {
            get
            {
                // Any exception along the ToukiEntity.ToukiRireki chain gives an empty string
                // instead of an error.
                try
                {
                    string value = _tNaiyou.ToukiEntity.ToukiRireki.JunniBangou;

                    string[] hensyaku = _tNaiyou.ToukiEntity.ToukiRireki.GetJunniHenkouToukiBangou();
                    if (hensyaku != null && hensyaku.Length > 0)
                    {
                        value += "　";
                        foreach (string entry in hensyaku)
                        {
                            value = value + "（" + entry + "）";
                        }
                    }

                    return value;
                }
                catch
                {
                    return string.Empty;
                }
            }
            set
            {
                // If the chain throws, the new value is silently dropped.
                try
                {
                    _tNaiyou.ToukiEntity.ToukiRireki.JunniBangou = value;
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// 目的
        /// </summary>
        public string Mokuteki
        {
            get
            {
                return _tNaiyou.Mokuteki;
            }
            set
            {
                _tNaiyou.Mokuteki = value;
            }
        }

        /// <summary>
        /// 受付年月日
        /// </summary>
        public string UketsukeDate
        {
            get
            {
                return _tNaiyou.UketsukeDate;
            }
            set
            {
                _tNaiyou.UketsukeDate = value;
            }
        }

        /// <summary>
        /// 受付番号
        /// </summary>
        public string UketsukeBangou
        {
            get
            {
                return _tNaiyou.UketsukeBangou;
            }
            set
            {
                _tNaiyou.UketsukeBangou = value;
            }
        }

        /// <summary>
        /// 原因
        /// </summary>
        public string Gennin
        {
            get
            {
                return _tNaiyou.Gennin;
            }
            set
            {
                _tNaiyou.Gennin = value;
            }
        }

        /// <summary>
        /// 登記名義人
        /// </summary>
        public TkrHitoProxyCollection HitoList
        {
            // The same collection instance is returned every time, so callers change the summary's
            // own list.
            get
            {
                return _hitoList;
            }
        }

        /// <summary>
        /// 登記事項
        /// </summary>
        public TkrSonotaNVProxyCollection SonotaList
        {
            get
            {
                return _sonotaList;
            }
        }

        /// <summary>
        /// 主に登記事項の概要を搭載する際に参照する
        /// </summary>
        /// <param name="tNaiyou"></param>
        internal void EvalToukiNaiyou(TkrToukiNaiyou tNaiyou)
        {
            // Disabled holders and items are skipped, so they never get a proxy.
            foreach (TkrHito hito in tNaiyou.HitoList)
            {
                if (!hito.IsDisable)
                {
                    HitoList.AddHito(hito);
                }
            }

            foreach (TkrSonotaNV sonota in tNaiyou.SonotaList)
            {
                if (!sonota.IsDisable)
                {
                    SonotaList.AddSonotaNV(sonota);
                }
            }

            // The Kyoutan link is added only when the history's IsOtuku flag is set, a link
            // exists, and its Kigou is not empty.
            if (tNaiyou.ToukiEntity.ToukiRireki.IsOtuku && tNaiyou.KyoutanLink != null && !string.IsNullOrEmpty(tNaiyou.KyoutanLink.Kigou))
            {
                SonotaList.AddKyoutanLink(tNaiyou.KyoutanLink);
            }
        }

        /// <summary>
        /// 名変の登記名義人を、紐づく登記名義人に反映する
        /// </summary>
        /// <param name="tFukiNaiyou"></param>
        internal void EvalMeihen(TkrToukiNaiyou tFukiNaiyou)
        {
            // Each name-change holder goes to at most one proxy, and a holder that matches none is
            // dropped.
            foreach (TkrHito hito in tFukiNaiyou.HitoList)
            {
                string kanrenName = hito.KanrenShimei;

                if (string.IsNullOrEmpty(kanrenName))
                {
                    //紐づけ先の氏名がないものは、
                    //物件所有者が１名の場合のみ扱う
                    if (HitoList.Count == 1)
                    {
                        HitoList[0].AddMeihenRireki(hito);
                    }
                }
                else
                {
                    // A null result means no holder matches the linked name, so this name change
                    // is lost.
                    TkrHitoProxy proxy = HitoList.SearchHitoTN(kanrenName);
                    if (proxy != null)
                    {
                        proxy.AddMeihenRireki(hito);
                    }
                }
            }

        }

    }


    /// <summary>
    /// 登記情報プロキシのインスタンスを取り扱う
    /// </summary>
    public class TkrHitoProxy : ITkrHitoProxy
    {
        /// <summary>
        /// The root stays fixed after construction; Mochibun, IsOtsuku, InSyoyuuken and the rename
        /// lookup read it, while the other properties follow the current holder.
        /// </summary>
        private TkrHito _rootEntity;
        private TkrHito _curEntity;
        /// <summary>
        /// Null means no override, so IsDisable falls back to the current holder.
        /// </summary>
        private bool? _isDisable = null;

        /// <summary>
        /// Earlier current holders in the order they were replaced, plus members added through
        /// AddMeihenRirekiMember.
        /// </summary>
        private List<TkrHito> _meihinRireki = new List<TkrHito>();

        internal TkrHitoProxy(TkrHito hito)
        {
            _rootEntity = hito;
            _curEntity = _rootEntity;
        }

        #region 公開用インターフェース
        public string Address
        {
            get
            {
                return _curEntity.Address;
            }
            set
            {
                _curEntity.Address = value;
            }
        }

        public string Name
        {
            get
            {
                return _curEntity.Name;
            }
            set
            {
                // A null or empty value is ignored, and a value that trims to the current name is
                // a no-op. For example, " Taro " against "Taro" returns without changing anything.
                string nextName = value;
                if (string.IsNullOrEmpty(nextName))
                {
                    return;
                }
                nextName = nextName.Trim();

                string curName = _curEntity.Name;

                if (nextName.Equals(curName))
                {
                    return;
                }

                try
                {
                    //名称が紐付いていない、かつ所有権移転登記の名寄せリストにいる人は、
                    //所有権移転登記の目的を参照して、名称を更新する
                    if (InSyoyuuken && string.IsNullOrEmpty(_curEntity.KanrenShimei))
                    {
                        TkrBukkenData bukken = _rootEntity.ToukiNaiyou.ToukiEntity.ToukiRireki.BukkenData;

                        TkrYuukouSyuToukiNaiyouEnumerator enumerator = new TkrYuukouSyuToukiNaiyouEnumerator(bukken.Kouku);

                        foreach (TkrToukiNaiyou entry in enumerator)
                        {
                            foreach (TkrHitoValue hitoValue in entry.ToukiType.GimusyaList)
                            {
                                // Every matching obligor across the enumerated entries is renamed,
                                // not just the first.
                                if (hitoValue.IsMatchShimei(curName))
                                {
                                    hitoValue.Name = nextName;
                                }
                            }
                        }
                    }
                }
                catch
                {

                }

                // This is reached even when the lookup above throws, because its exception is
                // swallowed.
                _curEntity.Name = nextName;
            }
        }

        public string Mochibun
        {
            get
            {
                return _rootEntity.Mochibun;
            }
            set
            {
            }
        }

        public string Toriatsukaiten
        {
            get
            {
                return _curEntity.Toriatsukaiten;
            }
            set
            {
                _curEntity.Toriatsukaiten = value;
            }
        }

        public string Kenrisya
        {
            get
            {
                return _curEntity.Kenrisya;
            }
            set
            {
                _curEntity.Kenrisya = value;
            }
        }

        public bool IsOtsuku
        {
            get
            {
                return _rootEntity.IsOtsuku;
            }
        }

        public bool InSyoyuuken
        {
            get
            {
                return _rootEntity.InSyoyuuken;
            }
        }

        /// <summary>
        /// 使用するかどうか。プロキシで値が設定されていない場合は、エンティティの値を使用する。
        /// </summary>
        public bool IsDisable
        {
            get
            {
                // Example: with no override, a current holder that is disabled makes the proxy
                // disabled.
                if (_isDisable == null)
                {
                    return _curEntity.IsDisable;
                }
                else
                {
                    return _isDisable.Value;
                }
            }
            set
            {
                _isDisable = value;
            }
        }

        /// <summary>
        /// 名変後の登記名義人を現在の情報とし、それまでの情報を名変履歴に回す
        /// </summary>
        /// <param name="newHito">新規の登記名義人情報</param>
        public void AddMeihenRireki(TkrHito newHito)
        {
            if (newHito == null)
            {
                return;
            }

            //照合先のエンティティを締め出し、
            //リストに回す
            TkrHito lastEntity = null;

            // The old holder is kept in the history, so IsMatchShimei still finds names from
            // before the change.
            if (_curEntity != null)
            {
                lastEntity = _curEntity;

                _meihinRireki.Add(_curEntity);
            }

            _curEntity = newHito;

            // The override is cleared to false only when a disabled holder is replaced by an
            // enabled one; otherwise any earlier override stays in place.
            if (lastEntity != null && lastEntity.IsDisable && !newHito.IsDisable)
            {
                IsDisable = false;
            }
        }
        #endregion

        /// <summary>
        /// 名変履歴リストに登記名義人を加える
        /// </summary>
        /// <param name="hito"></param>
        internal void AddMeihenRirekiMember(TkrHito hito)
        {
            if (hito == null)
            {
                return;
            }

            // Extends the history without changing the current holder.
            _meihinRireki.Add(hito);
        }

        /// <summary>
        /// 名称が一致しているかどうか
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns>名寄せリストに名称が入っているかどうか</returns>
        public bool IsMatchShimei(string name)
        {
            // Checks the current holder first and then the history in insertion order; what counts
            // as a match is decided by TkrHito.IsMatchShimei.
            if (_curEntity.IsMatchShimei(name))
            {
                return true;
            }

            foreach (TkrHito entity in _meihinRireki)
            {
                if (entity.IsMatchShimei(name))
                {
                    return true;
                }
            }

            return false;
        }
    }//end of class

}
