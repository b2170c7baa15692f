/*
 * Synchronizes staff records through the same three DBSyncProviderBase overrides as the schedule
 * sync, converting between exported key-value rows and staff objects. loadFile turns each exported
 * row into a staff object, taking its Uid from the shared ID map when a pair exists for its
 * StaffID. applyDB numbers each record and stores or deletes it, also removing the linked user
 * account of disposed staff. It then replaces the ID map with the pairs that were written.
 * syncLCloud runs LcStaffSync and saves its locally changed staff both as staff XML and as
 * key-value rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using JalsaLia.Sync.IDMap;
using JalsaLia.Util;
using JalsaLia.Model;
using JalsaLia.Model.Contact;
using JalsaLia.DataAccess.Contact;

namespace JalsaLia.Sync.Contact
{
    /// <summary>
    /// スタッフ情報の同期を司る
    /// </summary>
    public class MmrDBStaffSync : DBSyncProviderBase<IStaffList>
    {
        /// <summary>
        /// Data access used by applyDB for Set, Delete and the linked-account lookup.
        /// </summary>
        private StaffDA _da = null;

        #region constructor

        public MmrDBStaffSync(string basePath, IIDMap map)
            : base(basePath, map)
        {
            _da = new StaffDA();
            if (_da == null)
            {
                throw new IOException("StaffDataAccess");
            }
        }

        #endregion

        protected override IStaffList loadFile(string fileName)
        {
            KVBagList kvblist = KVBagList.LoadXmlFile(fileName);
            IStaffList dblist = FromKVBagList(kvblist);
            return dblist;
        }

        protected override IStaffList syncLCloud(string modifiedFile, string pushbackFile)
        {
            LcStaffSync sync = new LcStaffSync();
            IStaffList modified = null;

            modified = sync.SyncAndGetLocalUpdateList();

            StaffList.SaveXmlFile(modifiedFile, modified);

            IKVBagList push = this.ToKVBagList(modified);
            KVBagList.SaveXmlFile(pushbackFile, push);

            return modified;
        }

        protected override bool applyDB(IStaffList dbList, string logFile, string idmapFile)
        {
            IDPairList idmap = new IDPairList();
            bool result = true;

            // Display order is reassigned from list position starting at 1, overwriting any
            // x-display-order read from the file; for example, the third staff gets 3.
            int displayOrder = 0;
            using (TextWriter logWriter = new StreamWriter(logFile, true, Encoding.GetEncoding("Shift-JIS")))
            {
                foreach (IStaff item in dbList)
                {
                    displayOrder++;
                    item.XDisplayOrder = displayOrder;

                    // As with schedules, Set always runs first, and a disposed staff's success is
                    // then decided by Delete alone.
                    bool ret = _da.Set(item, item.LastModified);
                    if (item.XDisposed)
                    {
                        ret = _da.Delete(item.Uid);

                        // The linked account is looked up after the staff delete and removed only
                        // when an ID comes back. The account delete's outcome does not change ret.
                        string authId = _da.GetLinkedAccountInfo(item.Uid);

                        if (authId != null)
                        {
                            var accountDa = new DataAccess.UserAccount.AccountDA();
                            accountDa.Delete(authId);
                        }
                    }
                    // Only staff that were written or deleted successfully get an ID pair in the
                    // replacement map.
                    if (ret)
                    {
                        IDPair pair = new IDPair();
                        pair.EntityID = item.XEntityID;
                        pair.TableName = "mmrstaff";
                        pair.ProductName = "FENBERA";
                        pair.Uid = item.Uid;
                        idmap.Add(pair);

                        logWriter.WriteLine(DateTime.Now.ToString() + "\t成功しました" + StringUtility.EnQuote(item.Uid.ToString("N"), "[", "]"));
                    }
                    else
                    {

                        logWriter.WriteLine(DateTime.Now.ToString() + "\t失敗しました" + StringUtility.EnQuote(item.Uid.ToString("N"), "[", "]"));
                    }
                }
                IDPairList.SaveXmlFile(idmapFile, idmap);

                // ファイルにはすべてのIDマップが含まれているため、最初からidmapの内容で置き換える
                _idmap.Set(idmap);
            }
            return result;
        }

        #region methods

        /// <summary>
        /// The Uid is compared only when both are non-empty, so a staff with an empty Uid matches
        /// another on name and disposal flag alone.
        /// </summary>
        private bool isSame(IStaff first, IStaff second)
        {
            if (first.Uid != Guid.Empty && second.Uid != Guid.Empty && !first.Uid.Equals(second.Uid))
            {
                return false;
            }
            if (!first.Name.IsEqual(second.Name))
                return false;
            if (!first.XDisposed.Equals(second.XDisposed))
                return false;
            return true;
        }

        private IStaffList FromKVBagList(IKVBagList kvblist)
        {
            if (kvblist == null)
            {
                throw new ArgumentNullException("IKVBagList kvblist");
            }

            IStaffList list = new StaffList();

            foreach (IKVBag kvb in kvblist)
            {
                IStaff sc = FromKVBag(kvb);
                list.Add(sc);
            }

            return list;
        }

        /// <summary>
        /// Keys are matched case-insensitively through ToLower, and unknown keys are ignored. The
        /// time columns paired with the date keys are read with their exact spelling.
        /// </summary>
        private IStaff FromKVBag(IKVBag kvb)
        {
            if (kvb == null)
            {
                throw new ArgumentNullException("IKVBag kvb");
            }

            StaffDA da = new StaffDA();
            IStaff st = da.Create();

            foreach (KeyValuePair<string, string> kvp in kvb)
            {
                switch (kvp.Key.ToLower())
                {
                    case "uid":
                        // new Guid throws FormatException for a value that is not a GUID, which
                        // aborts the whole load.
                        st.Uid = new Guid(kvp.Value);
                        break;
                    case "staffdate":
                        st.Created = ToDateTime(kvp.Value, ToTimeString(kvb["StaffTime"]));
                        break;
                    case "staffupdate":
                        st.LastModified = ToDateTime(kvp.Value, ToTimeString(kvb["StaffUptime"]));
                        break;
                    case "staffdelflag":
                        st.XDisposed = kvp.Value == "1";
                        break;
                    case "x-display-order":
                        st.XDisplayOrder = CastUtility.ToInt(kvp.Value);
                        break;
                    case "氏名":
                        st.Name = kvp.Value;
                        break;
                    case "staffhidden":
                        st.XHidden = kvp.Value == "1";
                        break;
                    case "staffid":
                        st.XEntityID = kvp.Value;
                        break;
                }
            }

            // A pair found for StaffID overrides any uid read from the row, so the row's own uid
            // counts only when the ID map has no entry.
            IIDPair pair = _idmap.GetAt("FENBERA", "mmrstaff", st.XEntityID);
            if (pair != null)
            {
                st.Uid = pair.Uid;
            }

            return st;
        }

        /// <summary>
        /// Throws for a null list, and an empty list yields an empty bag list.
        /// </summary>
        private IKVBagList ToKVBagList(IStaffList list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("IStaffList list");
            }

            IKVBagList kvblist = new KVBagList();

            foreach (IStaff st in list)
            {
                IKVBag kvb = ToKVBag(st);
                kvblist.Add(kvb);
            }

            return kvblist;
        }

        private IKVBag ToKVBag(IStaff st)
        {
            if (st == null)
            {
                throw new ArgumentNullException("IStaff st");
            }

            IKVBag kvb = new KVBag();

            // The Uid is always written; StaffID only when the map has an mmrstaff entry of
            // product FENBERA for it.
            kvb.SetValue("uid", st.Uid.ToString("N"));
            kvb.SetValue("氏名", st.Name);
            // Written as a plain integer string, which FromKVBag reads back with
            // CastUtility.ToInt.
            kvb.SetValue("x-display-order", st.XDisplayOrder.ToString());

            // Disposal is written as 1 or 0, and FromKVBag treats only 1 as disposed.
            kvb.SetValue("StaffDelFlag", st.XDisposed ? "1" : "0");

            IIDPair pair = _idmap.GetAt(st.Uid);
            if (pair != null && pair.TableName.ToLower() == "mmrstaff" && pair.ProductName.ToLower() == "fenbera")
            {
                kvb.SetValue("StaffID", pair.EntityID);
            }

            return kvb;
        }

        #endregion
    }
}
