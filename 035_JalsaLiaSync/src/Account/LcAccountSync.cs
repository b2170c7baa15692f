/*
 * Two-way sync of user accounts between the local database and the account web service, built on
 * SyncBase for locking, accept tracking and the stored sync dates. A run takes the file lock and
 * confirms the previous upload. It then downloads the web's modified accounts and loads the local
 * ones changed since the chosen date. Comparing the two lists by ID and LastModified gives the
 * web-newer accounts, which are written locally, and the local-new accounts. Both sets are then
 * uploaded in size-limited batches, and their accept IDs are saved for the next run to confirm;
 * the lock is released on every path.
 */
using System;
using System.Text;
using System.Xml;

using JalsaLia.Util.Xml;
using JalsaLia.Model;
using JalsaLia.Sync;
using JalsaLia.Sync.Http;
using JalsaLia.Model.UserAccount;
using JalsaLia.DataAccess.UserAccount;

namespace JalsaLia.Sync.Account {
    public class LcAccountSync : SyncBase, ISyncProvider {

        private const WebClientUtility.ServiceName TARGET_ENTITY = WebClientUtility.ServiceName.account;
        /// <summary>
        /// Created on the first Sync and reused by later calls on the same instance.
        /// </summary>
        private IAccountDataAccess _accountDa;

        public LcAccountSync()
            : base(WebClientUtility.ServiceName.account) {
        }

        /// <summary>
        /// Passes DateTime.MinValue, which is not MaxValue, so localDtm is not replaced by the
        /// confirmed date and MinValue reaches the local query unchanged.
        /// </summary>
        public bool Sync() {
            return Sync(DateTime.MinValue);
        }

        /// <summary>
        /// Returns true when it completes; every failure, including a lock held elsewhere, leaves
        /// as an exception. Passing DateTime.MaxValue means start from the date confirmed by the
        /// last finished sync.
        /// </summary>
        public bool Sync(DateTime localDtm) {

            bool retVal = true;

            try {
                if (lockSynchronizingProcess()) {

                    if (_accountDa == null) {
                        _accountDa = new AccountDA();
                    }

                    // Must run before the lists are built: it promotes the last upload's date once
                    // the server has accepted it, and throws while that upload is still being
                    // accepted.
                    DateTime prevSyncDtm = finishLastSynchronizing();

                    if (localDtm == DateTime.MaxValue) {
                        // 初回同期日時の決定 ＝ 前回の本来必要な同期日時
                        localDtm = prevSyncDtm;
                    }

                    IUserAccountList webUpdate = downloadWebModified();
                    IUserAccountList localUpdate = loadLocalModified(localDtm);

                    // Example: web ID 7 with a later LastModified than local goes into
                    // remoteUpdate; ID 8 with equal times goes only into localNew, since ifEqAdd
                    // is true only there; an ID on one side only lands in the list drawn from that
                    // side.
                    IUserAccountList remoteUpdate = getDifferentItemList(webUpdate, localUpdate, false);
                    IUserAccountList localNew = getDifferentItemList(localUpdate, webUpdate, true);

                    if (remoteUpdate.Count > 0) {
                        // ローカルデータベースに反映させる。
                        saveLocalUpdate(remoteUpdate);
                    }

                    // Web-newer accounts are uploaded as well, after being saved locally.
                    if (localNew.Count > 0 || remoteUpdate.Count > 0) {
                        // リモートに反映をいれる
                        uploadRemoteUpdate(localNew, remoteUpdate);
                    }
                } else {
                    throw new Exception("同期中の端末が存在しています。この端末の同期処理は中止しました。");
                }
            } finally { // if exception occured, unlock sync process and 
                unlockSynchronizingProcess();
            }
            return retVal;
        }


        private IUserAccountList loadLocalModified(DateTime localDtm) {
            // Taken before the local query; it is stored as the pending sync date only when an
            // upload finishes.
            submitDate = DateTime.Now; // 本当は少し待った方がいい日時
            IUserAccountList retVal = _accountDa.GetWebSyncModifiedList(localDtm);
            return retVal;
        }

        private IUserAccountList downloadWebModified() {
            XmlDocument xdSrc = _client.Updated();
            IUserAccountList retVal = new UserAccountList();
            retVal.FromXml(xdSrc.DocumentElement);
            return retVal;
        }

        // 引数に次のものを期待する。
        // dataFrom : 比較元のデータリスト。戻り値はここから必要な分を抽出する
        // dataTo : 比較先のデータリスト
        // ifEqAdd : 比較して同一だった場合（Modified同一）に比較元を返すか否か
        // （最終的に比較先のみに存在するものは返さない）
        private IUserAccountList getDifferentItemList(IUserAccountList dataFrom, IUserAccountList dataTo, bool ifEqAdd) {
            UserAccountList retVal = new UserAccountList();

            if (dataFrom == null) return retVal;
            if (dataTo == null) dataTo = new UserAccountList();

            foreach (IUserAccount updt in dataFrom) {
                IUserAccount item = dataTo.GetAt(updt.ID);
                if (item == null) {
                    retVal.Add(updt); // from側が最新情報
                } else if (updt.LastModified > item.LastModified
                    || (ifEqAdd && updt.LastModified == item.LastModified)) {
                    retVal.Add(updt); // from側が最新情報
                }
            }
            return retVal;
        }

        private void saveLocalUpdate(IUserAccountList list) {
            foreach (IUserAccount account in list) {
                // The first failed write throws, so accounts before it stay saved and the upload
                // is skipped.
                if (!_accountDa.Set(account, account.LastModified)) {
                    throw new Exception("IUserAccountList：データ登録エラー/" + account.ID);
                }
            }
        }

        private void uploadRemoteUpdate(IUserAccountList list, IUserAccountList localUpdate) {
            // Drops IDs from any earlier run, so only this upload's accept IDs get saved.
            clearSynchronizingCondition();
            try {

                // The remote-origin records follow the local ones, cut into batches the same way.
                foreach (IUserAccountList part in new IUserAccountList[] { list, localUpdate }) {
                    int idx = 0;
                    // Each outer pass builds one sync/useraccountlist document; the inner loop
                    // always adds at least one account, so idx advances.
                    while (idx < part.Count) {
                        XmlDocument docEmpXml = new XmlDocument();
                        XmlNode syncNode = docEmpXml.AddElement("sync");
                        XmlNode userAccountListNode = syncNode.AddElement("useraccountlist");
                        long usedLen = 0;
                        while (idx < part.Count) {
                            XmlNode userAccountNode = userAccountListNode.AddElement("useraccount");
                            part[idx].ToXml(userAccountNode);
                            idx++;
                            usedLen += System.Text.Encoding.UTF8.GetBytes(userAccountNode.OuterXml).Length;
                            // The check follows the add, so a batch can pass MaxSubmitSize by one
                            // account: with a limit of 1000 and 600-byte nodes, each batch holds
                            // two.
                            if (usedLen > WebClientUtility.MaxSubmitSize) {
                                break;
                            }
                        }
                        XmlDocument retval = _client.Submit(docEmpXml);

                        // Records the accept ID, or throws when the status is not 100.
                        this.addSynchronizingCondition(retval);
                    }
                }
            } catch (Exception e) {
                // Clears the recorded IDs and the server accept state; errors here are swallowed
                // so that the first exception is the one rethrown.
                try {
                    clearSynchronizingCondition();
                    _client.CleanUpAccept();
                } catch { }
                throw e;
            }

            // Reached only after every batch is accepted; persists submitDate with the IDs for
            // finishLastSynchronizing.
            saveSynchronizingCondition(submitDate);
        }
    }
}
