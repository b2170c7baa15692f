/*
 * Keeps the in-memory list of received applications (MtsShinseiAnken). It restores the list from
 * XML and exports it back, finds entries by application number, payment data or group id, and
 * starts follow-up processing on them. The lookup and add methods read or change the list only
 * while holding m_colLock. Lookups by application number return only entries owned by the
 * requesting user. Each add is reported to the owning model, and the Post methods run their work
 * later on the model's JobExecutor.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using System.Xml.Linq;

namespace Legal.FENROBEX.Tokinet.TestServer.ShinseiAnkenImpl
{
    // 申請案件を管理するリソース
    class WPAnkenManager
    {
        private ShinseiAnkenManagerModel _model;
        /// <summary>
        /// Entries stay in the order they were added, and every lookup returns the first match, so
        /// the earliest entry wins when there are duplicates.
        /// </summary>
        private List<MtsShinseiAnken> _uketsukeAnken = new List<MtsShinseiAnken>();
        /// <summary>
        /// Monitor locks are re-entrant, so FindAnkens can call FindAnken while already holding
        /// this lock.
        /// </summary>
        private object m_colLock = new object();

        internal WPAnkenManager(ShinseiAnkenManagerModel model)
        {
            _model = model;
        }

        /// <summary>
        /// 申請案件情報の復元(XElement)
        /// </summary>
        /// <param name="xRoot">申請情報が格納されている親XElement</param>
        public void SetXElementValues(XElement xRoot)
        {
            // Reads only direct ShinseiAnken children, the same element name GetXElementValues
            // writes. An entry that fails to restore is logged and skipped, so the others still
            // load.
            foreach (XElement xe in xRoot.Elements("ShinseiAnken"))
            {
                try
                {
                    MtsShinseiAnken msa = new MtsShinseiAnken();
                    msa.SetXElementValues(xe);
                    _uketsukeAnken.Add(msa);
                }
                catch (Exception e)
                {
                    Log.Write(e);
                }
            }
        }

        // 申請案件情報をXElement形式で取得する
        public object[] GetXElementValues()
        {
            List<XElement> ls = new List<XElement>();
            // Serializes a snapshot from GetAnkenAll, so the lock is not held while each entry
            // builds its XML.
            foreach (MtsShinseiAnken ms in GetAnkenAll())
            {
                ls.Add(new XElement("ShinseiAnken", ms.GetXElementValues()));
            }
            return ls.ToArray();
        }

        // 申請案件情報を追加する
        public void AddShinseiAnken(MtsShinseiAnken anken)
        {
            // The entry is added before the model is notified, and the notification runs while the
            // lock is held. Any exception from the notification is swallowed, so the add stands
            // even if a listener fails.
            lock (m_colLock)
            {
                _uketsukeAnken.Add(anken);
                try {
                _model.OnManagerStateChanged(new WPAnkenManagerEvent(anken, WPAnkenManagerEvent.AnkenAction.AddNew));
                }
                catch {
                }
            }
        }

        public void AddShinseiAnken(MtsShinseiAnken[] ankens)
        {
            // A null array is ignored. Each entry goes through the single-entry overload, so each
            // one raises its own AddNew event.
            if (ankens != null)
            {
                foreach (MtsShinseiAnken ms in ankens)
                {
                    AddShinseiAnken(ms);
                }
            }
        }

        public MtsShinseiAnken[] GetAnkenAll()
        {
            MtsShinseiAnken[] anks;
            lock (m_colLock)
            {
                // Copies the list under the lock, so callers can iterate the result while other
                // threads add entries.
                anks = _uketsukeAnken.ToArray();
            }
            return anks;
        }

        // 指定された申請番号に該当する申請案件を検索する (業務処理用)
        public MtsShinseiAnken[] FindAnkens(MtsRequestCtx rctx, string[] shinseiBangos)
        {
            // Results follow the order of shinseiBangos, and numbers that are unknown or owned by
            // another user are dropped. For example, ["A","B","C"] where only A and C belong to
            // the caller gives [A, C].
            List<MtsShinseiAnken> anks;
            lock (m_colLock)
            {
                anks = new List<MtsShinseiAnken>();
                foreach (string sb in shinseiBangos)
                {
                    MtsShinseiAnken wank = FindAnken(rctx, sb);
                    if (wank != null) anks.Add(wank);
                }
            }
            return anks.ToArray();
        }

        // 指定された申請番号に該当する申請案件を検索する (業務処理用)
        public MtsShinseiAnken FindAnken(MtsRequestCtx rctx, string shinseiBango)
        {
            lock (m_colLock)
            {
                foreach (MtsShinseiAnken msa_it in _uketsukeAnken)
                {
                    // A null rctx never matches, so the method returns null. Both the number and
                    // the owner name comparisons are exact and case-sensitive.
                    if (msa_it.ShinseiBango.Equals(shinseiBango) && rctx != null && msa_it.ShinseiCtx.UserName.Equals(rctx.UserName))
                    {
                        return msa_it;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 納付情報一致案件を取得する
        /// </summary>
        public MtsShinseiAnken FindAnkenByNofuJoho(MtsRequestCtx rctx, string nofuBango, string kakuninBango)
        {
            lock (m_colLock)
            {
                foreach (MtsShinseiAnken msa_it in _uketsukeAnken)
                {
                    // Returns the first entry whose GetNofuJoho finds a record for this payment
                    // number and confirmation number.
                    if (msa_it.GetNofuJoho(nofuBango, kakuninBango) != null)
                    {
                        return msa_it;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 連件照会への応答(処理続行選択)
        /// </summary>
        public bool RespondToRenkenIshiKakunin(MtsRequestCtx rctx, string renkenBango, bool decision)
        {
            bool updated = false;
            try
            {
                MtsShinseiAnken ank = FindAnken(rctx, renkenBango);
                // Continues only when the number names entry Seq 1 of a group whose Total is above
                // 1. Any other entry leaves the group unchanged and the method returns false.
                if (ank != null && ank.ShinseiCtx.Total > 1 && ank.ShinseiCtx.Seq == 1)
                {
                    MtsShinseiAnken[] ren = GetRenken(ank.RenkenID);
                    foreach (MtsShinseiAnken rank in ren)
                    {
                        // Only group members in state 21 change. A true decision sets 22 and runs
                        // DoTotatsuAtoShori synchronously, and false calls DoChushiKyaka. For
                        // example, states 21, 21, 30 answered true end as 22, 22, 30, and the
                        // method returns true.
                        if (rank.ShoriJokyo == 21)
                        {
                            if (decision)
                            {
                                rank.ShoriJokyo = 22;
                                rank.DoTotatsuAtoShori();
                            }
                            else
                            {
                                rank.DoChushiKyaka();
                            }
                            updated = true;
                        }
                    }
                }
            }
            catch { }
            // An exception stops the loop silently. Entries already changed stay changed, and the
            // result reports whether any were.
            return updated;
        }

        private MtsShinseiAnken[] GetRenken(string renkenID)
        {
            List<MtsShinseiAnken> ls = new List<MtsShinseiAnken>();
            lock (m_colLock)
            {
                // A null or empty id gives an empty array, even if some entries also have an empty
                // RenkenID.
                if (!string.IsNullOrEmpty(renkenID))
                {
                    foreach (MtsShinseiAnken msa_it in _uketsukeAnken)
                    {
                        // The comparison is ordinal and ignores case, so "ab" and "AB" form one
                        // group. An entry with a null RenkenID never matches.
                        if (renkenID.Equals(msa_it.RenkenID, StringComparison.OrdinalIgnoreCase))
                        {
                            ls.Add(msa_it);
                        }
                    }
                }
            }
            return ls.ToArray();
        }

        /// <summary>
        /// 到達後処理の実行を要求する
        /// </summary>
        public void PostTotatsuAtoShori(MtsShinseiAnken ank)
        {
            // Returns at once, and the entry is handed to the executor as the state argument.
            _model.JobExecutor.QueueUserWorkItem(OnDoTotatsuAtoShori, ank);
        }

        private void OnDoTotatsuAtoShori(object state)
        {
            MtsShinseiAnken ank = (MtsShinseiAnken)state;
            // Exceptions are swallowed, so a failing entry never reaches the executor's worker.
            try
            {
                ank.DoTotatsuAtoShori();
            }
            catch { }
        }

        /// <summary>
        /// 受領後処理の実行を要求する
        /// </summary>
        public void PostJuryoShori(MtsShinseiAnken ank)
        {
            _model.JobExecutor.QueueUserWorkItem(OnDoJuryoShori, ank);
        }

        private void OnDoJuryoShori(object state)
        {
            MtsShinseiAnken ank = (MtsShinseiAnken)state;
            try
            {
                ank.DoJuryoShori();
            }
            catch { }
        }

        /// <summary>
        /// Records entries that fail to restore in SetXElementValues.
        /// </summary>
        static JalsaLia.Util.Logging.ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(WPAnkenManager));
    }
}
