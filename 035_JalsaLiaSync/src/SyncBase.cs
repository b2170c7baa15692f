/*
 * Shared base for service syncs: each service gets a small XML state file, a lock file beside it,
 * and a web client. A run calls lockSynchronizingProcess, then finishLastSynchronizing to confirm
 * the accept IDs left by the previous upload and promote its date. An upload calls
 * clearSynchronizingCondition, addSynchronizingCondition for each server reply, and
 * saveSynchronizingCondition at the end. unlockSynchronizingProcess closes the run, while
 * trimCloudData and DataClearAll also reach the server and rewrite the state file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Linq;


using JalsaLia.Util;
using JalsaLia.Util.Xml;
using JalsaLia.Model;
using JalsaLia.Sync.Http;
using JalsaLia.Sync.Account;
using JalsaLia.Sync.Calendar;

namespace JalsaLia.Sync {

    public abstract class SyncBase {

        static SyncBase() {
            // Directory holding every service's state file, read once for all derived classes.
            syncInfoPath = WebClientUtility.NextSyncPath;
        }

        private class SyncInfo {

            /// <summary>
            /// Date the server has confirmed; it is returned as the start point for the next local
            /// query.
            /// </summary>
            public DateTime fixedSyncDate       = DateTime.MinValue;
            /// <summary>
            /// Submit date of the upload still awaiting confirmation, MinValue when there is none.
            /// </summary>
            public DateTime lastSyncDate        = DateTime.MinValue;
            /// <summary>
            /// Accept IDs returned for that upload's batches.
            /// </summary>
            public List<string> lastSyncIDs     = new List<string>();
            /// <summary>
            /// Last cutoff sent to CleanUp, so the same cutoff is not sent twice.
            /// </summary>
            public DateTime trimLTDate          = DateTime.MinValue;

            /// <summary>
            /// Reads the elements in order and stops at the first missing one, keeping what was
            /// already read; an unparsable date leaves its default.
            /// </summary>
            public void loadXDocument(XDocument doc) {
                try {
                    DateTime dtm;
                    if (DateTime.TryParse(doc.Root.Element("fixedSyncDate").Attribute("value").Value, out dtm)) {
                        fixedSyncDate = dtm;
                    }
                    if (DateTime.TryParse(doc.Root.Element("lastSyncDate").Attribute("value").Value, out dtm)) {
                        lastSyncDate = dtm;
                    }
                    if (DateTime.TryParse(doc.Root.Element("trimLTDate").Attribute("value").Value, out dtm)) {
                        trimLTDate = dtm;
                    }
                    foreach (XElement elm in doc.Root.Element("lastSyncIDs").Elements("id")) {
                        lastSyncIDs.Add(elm.Attribute("value").Value);
                    }
                } catch { }
            }
            public XDocument saveXDocument() {
                XDocument doc = new XDocument();
                XElement root = new XElement("sync");
                doc.Add(root);
                // Dates are written to the second, so fractional seconds are lost on reload.
                root.Add(new XElement("fixedSyncDate", new XAttribute("value", fixedSyncDate.ToString("yyyy/MM/dd HH:mm:ss"))));
                root.Add(new XElement("lastSyncDate", new XAttribute("value", lastSyncDate.ToString("yyyy/MM/dd HH:mm:ss"))));
                root.Add(new XElement("lastSyncIDs", lastSyncIDs.Select(x => new XElement("id", new XAttribute("value", x)))));
                root.Add(new XElement("trimLTDate", new XAttribute("value", trimLTDate.ToString("yyyy/MM/dd HH:mm:ss"))));
                return doc;
            }
        }

        private static string syncInfoPath;
        /// <summary>
        /// Static, so the lock checks of all instances in this process are serialized.
        /// </summary>
        private static object objLock = new object();

        private string syncInfoLock;
        protected INextSyncApiWebClient _client;
        protected string syncInfoPathName;
        private LockWithFile lockWithFile;
        private SyncInfo syncInfo;
        protected DateTime submitDate = DateTime.MinValue;

        private SyncBase()
            : base() {
        }

        protected SyncBase(WebClientUtility.ServiceName serviceName)
            : base() {
            // For the schedule service this is NextSyncPath/schedule, with the lock file
            // NextSyncPath/schedule.lock.
            syncInfoPathName = Path.Combine(syncInfoPath, serviceName.ToString());
            syncInfoLock = syncInfoPathName + ".lock";
            _client = WebClientUtility.getWebClient(serviceName);
            syncInfo = new SyncInfo();
            try {
                // A missing or unreadable state file leaves every field at its default.
                syncInfo.loadXDocument(XDocument.Load(syncInfoPathName));
            } catch { }
        }

        protected bool lockSynchronizingProcess() {
            lock (objLock) {
                // Only the first call per instance creates the file lock, and the result is
                // whether it was acquired; a later call before unlocking returns false.
                if (lockWithFile == null) {
                    lockWithFile = new LockWithFile(syncInfoLock);
                    return lockWithFile.IsLocked;
                } else {
                    return false;
                }
            }
        }

        protected void unlockSynchronizingProcess() {
            if (lockWithFile != null) {
                lockWithFile.Unlock();
                // Cleared so the same instance can lock again.
                lockWithFile = null;
            }
        }

        protected System.DateTime finishLastSynchronizing() {
            System.DateTime retDtm = DateTime.MinValue;
            retDtm = syncInfo.fixedSyncDate;
            // With no pending IDs, the confirmed date is returned without asking the server.
            if (syncInfo.lastSyncIDs.Count > 0) {
                StringBuilder sbXML = new StringBuilder();
                sbXML.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?><sync><acceptlist>");
                foreach (string str in syncInfo.lastSyncIDs) {
                    sbXML.Append("<accept><service>");
                    sbXML.Append(_client.Service);
                    sbXML.Append("</service><accept-id>");
                    sbXML.Append(str);
                    sbXML.Append("</accept-id></accept>");
                }
                sbXML.Append("</acceptlist></sync>");

                XmlDocument rxDoc = new XmlDocument();
                rxDoc.LoadXml(sbXML.ToString());
                // Stays -1 if RetrieveAccept throws, which ends in the default branch.
                int state = -1;
                try {
                    rxDoc = _client.RetrieveAccept(rxDoc, out state); // 受理チェック
                } catch { }

                switch (state) {
                case 0: // 正常
                    // Accepted: the pending date becomes the confirmed one and is persisted before
                    // the server accept state is cleared.
                    syncInfo.fixedSyncDate = syncInfo.lastSyncDate;
                    syncInfo.lastSyncDate = DateTime.MinValue;
                    syncInfo.lastSyncIDs.Clear();
                    retDtm = syncInfo.fixedSyncDate;
                    syncInfo.saveXDocument().Save(syncInfoPathName);
                    rxDoc = _client.CleanUpAccept();
                    break;
                case 100: // 受理中
                    throw new Exception("前回の同期の処理がまだ終了していません / " + _client.Service);
                // For 110 and 300, the server accept state is cleared but the stored dates are
                // not, so the old confirmed date is returned and those changes are collected
                // again.
                case 110: // 受理中（アクセスログなし）
                    rxDoc = _client.CleanUpAccept();
                    break;
                case 300: // 処理エラー発生
                    rxDoc = _client.CleanUpAccept();
                    break;
                default:
                    throw new Exception("RetrieveAccept中のエラー / " + _client.Service);
                }
            }
            return retDtm;
        }

        protected void clearSynchronizingCondition() {
            syncInfo.lastSyncIDs.Clear();
            syncInfo.lastSyncDate = DateTime.MinValue;
        }

        protected void addSynchronizingCondition(XmlDocument submitRes) {
            // Only status 100 counts as accepted; anything else throws, with the server message
            // when there is one.
            string status = submitRes.SelectSingleNode("/sync/accept/status").InnerText;
            if (status == "100") {
                syncInfo.lastSyncIDs.Add(submitRes.SelectSingleNode("/sync/accept/accept-id").InnerText);
            } else {
                XmlNode message = submitRes.SelectSingleNode("/sync/accept/message");
                throw new Exception("送信データが受け付けられませんでした／" + _client.Service + "／" + (message != null ? message.InnerText : ""));
            }
        }

        protected void saveSynchronizingCondition(DateTime acceptDate) {
            // The stored IDs are written along with the date; a failure to write the file is
            // ignored.
            try {
                syncInfo.lastSyncDate = acceptDate;
                syncInfo.saveXDocument().Save(syncInfoPathName);
            } catch { }
        }

        public void DataClearAll() {
            // Clears the server data, then resets the local state to defaults and saves it.
            _client.CleanUp();
            syncInfo = new SyncInfo();
            syncInfo.saveXDocument().Save(syncInfoPathName);
        }

        protected bool trimCloudData(DateTime ltDate) {
            // CleanUp is sent only when the cutoff differs from the last one sent; with "6m" the
            // cutoff is the first day of a month, so this happens at most once a month. A failure
            // is swallowed and trimLTDate is kept, so the next run retries.
            if (syncInfo.trimLTDate != ltDate) { // 初回
                try {
                    _client.CleanUp(ltDate.ToString("yyyyMMdd"));
                    syncInfo.trimLTDate = ltDate;
                    syncInfo.saveXDocument().Save(syncInfoPathName);
                    return true;
                } catch { }
            }
            return false;
        }

    }

}
