/*
 * Two-way sync of calendar schedules between the local database and the schedule web service, on
 * the same SyncBase lock and accept-tracking cycle as the account sync. Before comparing, each run
 * trims server data older than a cutoff; the cutoff comes from the sync definition, or is "6m" by
 * default. Schedules are matched by Uid and LastModified. Web-newer ones are saved locally,
 * local-new ones are picked out, and both sets are uploaded in size-limited batches. Callers can
 * get the web-newer list back through the out parameter or SyncAndGetLocalUpdateList.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

using JalsaLia.Util.Xml;
using JalsaLia.Model;
using JalsaLia.Model.Calendar;
using JalsaLia.Sync;
using JalsaLia.Sync.Http;
using JalsaLia.DataAccess;
using JalsaLia.DataAccess.Calendar;

namespace JalsaLia.Sync.Calendar {
    public class LcScheduleSync : SyncBase, ISyncProvider {

        private const WebClientUtility.ServiceName TARGET_ENTITY = WebClientUtility.ServiceName.schedule;
        /// <summary>
        /// Trim age as a count followed by a unit m, w or d; the static constructor replaces it
        /// when the definition provides one.
        /// </summary>
        private static string trim_ltdateParam = "6m";
        private IScheduleDataAccess _scheduleDa;

        static LcScheduleSync() {
            try {
                XDocument doc = WebClientUtility.SyncInfoDef;
                // Any failure, such as a missing schedule/trim element or ltdate attribute, is
                // swallowed and keeps the default.
                trim_ltdateParam = doc.XPathSelectElement("//schedule/trim").Attribute("ltdate").Value;
            } catch { }
        }

        public LcScheduleSync()
            : base(WebClientUtility.ServiceName.schedule) {
        }

        public bool Sync() {
            // MaxValue makes the run start local changes from the last confirmed sync date.
            return Sync(DateTime.MaxValue);
        }

        public bool Sync(DateTime localDtm) {
            IScheduleList retLocalUpdate = null;
            bool retVal = true;
            retVal = Sync(localDtm, out retLocalUpdate);
            return retVal;
        }

        /// <summary>
        /// localUpdate receives the web-newer schedules that were written to the local database.
        /// </summary>
        public bool Sync(DateTime localDtm, out IScheduleList localUpdate) {
            bool retVal = true;
            localUpdate = null;

            try {
                if (lockSynchronizingProcess()) {

                    if (_scheduleDa == null) {
                        _scheduleDa = new ScheduleDA();
                    }
                    // Must run before the lists are built; it throws while the previous upload is
                    // still being accepted.
                    DateTime prevSyncDtm = finishLastSynchronizing();

                    if (localDtm == DateTime.MaxValue) {
                        // 初回同期日時の決定 ＝ 前回の本来必要な同期日時
                        localDtm = prevSyncDtm;
                    }

                    // Called on every run; the base class only contacts the server when the cutoff
                    // date has changed since the last trim.
                    TrimCloudData();

                    IScheduleList webUpdate = downloadWebModified();
                    IScheduleList localUpdate2 = loadLocalModified(localDtm);
                    // Here localUpdate holds web-newer items to save locally, while localNew holds
                    // local items that are missing on the web, newer, or tied.
                    localUpdate = getDifferentItemList(webUpdate, localUpdate2, false);
                    IScheduleList localNew = getDifferentItemList(localUpdate2, webUpdate, true);

                    if (localUpdate.Count > 0) {
                        // ローカルデータベースに反映させる。
                        saveLocalUpdate(localUpdate);
                    }

                    if (localNew.Count > 0 || localUpdate.Count > 0) {
                        // リモートに反映をいれる
                        uploadRemoteUpdate(localNew, localUpdate);
                    }
                } else {
                    throw new Exception("他の端末が同期しています。この端末の同期処理は中止しました。");
                }
            } finally { // if exception occured, unlock sync process and 
                unlockSynchronizingProcess();
            }

            return retVal;
        }

        public bool TrimCloudData() {
            // Unparsable parameters give MaxValue, which is later than today, so nothing is
            // trimmed and false is returned.
            DateTime ltDate = getDateBefore(trim_ltdateParam);
            if (ltDate > DateTime.Today) {
                return false;
            }
            return trimCloudData(ltDate);
        }

        private DateTime getDateBefore(string prm) {
            // The last character is the unit and the rest the count: "6m" goes back six months,
            // then to day 1 of that month (the 17th minus six months, then minus 16 days); "2w"
            // goes back 14 days, then to the Sunday on or before; "10d" goes back ten days.
            if (string.IsNullOrEmpty(prm)) return DateTime.MaxValue;

            int len = 0;
            // A bare unit such as "m" leaves an empty count and fails here, like the empty or null
            // string above.
            if (!int.TryParse(prm.Substring(0, prm.Length - 1), out len)) return DateTime.MaxValue;

            DateTime DtmRet = DateTime.Today;
            switch (prm.Substring(prm.Length - 1).ToLower()) {
                case "m":
                    DtmRet = DtmRet.AddMonths(-len);
                    DtmRet = DtmRet.AddDays(-DtmRet.Day + 1);
                    break;
                case "w":
                    DtmRet = DtmRet.AddDays(-len * 7);
                    DtmRet = DtmRet.AddDays(-(int)DtmRet.DayOfWeek);
                    break;
                case "d":
                    DtmRet = DtmRet.AddDays(-len);
                    break;
                // An unknown unit leaves today, so trimming would use today as the cutoff.
                default:
                    break;
            }
            return DtmRet;
        }

        public IScheduleList SyncAndGetLocalUpdateList() {
            IScheduleList localUpdate = null;
            Sync(DateTime.MaxValue, out localUpdate);
            return localUpdate;
        }

        private IScheduleList loadLocalModified(DateTime localDtm) {
            // The local query uses a fixed six-month window starting on the first of a month,
            // whatever trim_ltdateParam holds.
            DateTime minDtm = getDateBefore("6" + "m");
            DateTime maxDtm = DateTime.MaxValue;
            // Set one day back; it is stored as the pending sync date only once an upload
            // finishes.
            submitDate = DateTime.Now.AddDays(-1); // 本当は少し待った方がいい日時
            IScheduleList retVal = _scheduleDa.GetModifiedList(minDtm, maxDtm, localDtm);
            return retVal;
        }

        private IScheduleList downloadWebModified() {
            XmlDocument xdSrc = _client.Updated();
            IScheduleList retVal = new ScheduleList();
            retVal.FromXml(xdSrc.DocumentElement);
            return retVal;
        }

        // 引数に次のものを期待する。
        // dataFrom : 比較元のデータリスト。戻り値はここから必要な分を抽出する
        // dataTo : 比較先のデータリスト
        // ifEqAdd : 比較して同一だった場合（Modified同一）に比較元を返すか否か
        // （最終的に比較先のみに存在するものは返さない）
        private IScheduleList getDifferentItemList(IScheduleList dataFrom, IScheduleList dataTo, bool ifEqAdd) {
            IScheduleList retVal = new ScheduleList();

            if (dataFrom == null) return retVal;
            if (dataTo == null) dataTo = new ScheduleList();

            foreach (ISchedule updt in dataFrom) {
                // Uid is the key; a Uid missing from dataTo, or newer in dataFrom, is returned.
                ISchedule item = dataTo.GetAt(updt.Uid);
                if (item == null) {
                    retVal.Add(updt); // from側が最新情報
                } else if (updt.LastModified > item.LastModified
                    || ifEqAdd && updt.LastModified == item.LastModified) {
                    retVal.Add(updt); // from側が最新情報
                }
            }
            return retVal;
        }

        private void saveLocalUpdate(IScheduleList list) {
            foreach (ISchedule schedule in list) {
                // The first failed write throws, leaving earlier schedules saved and skipping the
                // upload.
                if (!_scheduleDa.Set(schedule, schedule.LastModified)) {
                    throw new Exception("IScheduleList：データ登録エラー/" + schedule.Summary);
                }
            }
        }

        private void uploadRemoteUpdate(IScheduleList list, IScheduleList localUpdate) {
            // Drops IDs from earlier runs, so only this upload's accept IDs are saved.
            clearSynchronizingCondition();
            try {

                // Web-newer schedules follow the new local ones, cut into batches the same way.
                foreach (IScheduleList part in new IScheduleList[] { list, localUpdate }) {
                    int idx = 0;
                    // Each outer pass builds one sync/schedulelist document; the inner loop adds
                    // at least one schedule, so idx always advances.
                    while (idx < part.Count) {
                        XmlDocument docEmpXml = new XmlDocument();
                        XmlNode syncNode = docEmpXml.AddElement("sync");
                        XmlNode scheduleListNode = syncNode.AddElement("schedulelist");
                        long usedLen = 0;
                        while (idx < part.Count) {
                            XmlNode scheduleNode = scheduleListNode.AddElement("schedule");
                            part[idx].ToXml(scheduleNode);
                            idx++;
                            usedLen += System.Text.Encoding.UTF8.GetBytes(scheduleNode.OuterXml).Length;
                            // Checked after the add, so a batch can exceed MaxSubmitSize by one
                            // schedule's bytes.
                            if (usedLen > WebClientUtility.MaxSubmitSize) {
                                break;
                            }
                        }
                        XmlDocument retval = _client.Submit(docEmpXml);

                        // Records the accept ID, or throws when the server did not accept the
                        // batch.
                        this.addSynchronizingCondition(retval);
                    }
                }
            } catch (Exception e) {
                // Resets local and server accept state; secondary errors are swallowed so the
                // first exception is rethrown.
                try {
                    clearSynchronizingCondition();
                    _client.CleanUpAccept();
                } catch { }
                throw e;
            }

            // Reached only when every batch is accepted; stores submitDate and the IDs for the
            // next finishLastSynchronizing.
            saveSynchronizingCondition(submitDate);
        }
    }
}
