/*
 * Synchronizes staff records in both directions between the local store and the staff web service,
 * while holding a lock that stops other terminals syncing at the same time. Sync downloads the
 * remote changes, loads the local changes since a cutoff, and compares the two lists by Uid and
 * LastModified. That comparison gives one list of records to write locally and one list to upload.
 * The local writes happen first. uploadRemoteUpdate then sends the local winners followed by the
 * remote records just applied. The submitDate value set while loading local changes is the time
 * saved once every submit has succeeded.
 */
using System;
using System.Xml;
using JalsaLia.DataAccess.Contact;
using JalsaLia.Model.Contact;
using JalsaLia.Util.Logging;
using JalsaLia.Util.Xml;

namespace JalsaLia.Sync.Contact
{
    public class LcStaffSync : SyncBase , ISyncProvider
    {
        private const WebClientUtility.ServiceName TARGET_ENTITY = WebClientUtility.ServiceName.staff;

        #region members
        /// <summary>
        /// Created on the first locked sync and reused by later calls on the same instance.
        /// </summary>
        private IStaffDataAccess _staffDa;
        #endregion

        #region constractors

        public LcStaffSync()
            : base(TARGET_ENTITY)
        {
        }
        #endregion

        #region ISyncProvider メンバ

        /// <summary>
        /// Passes DateTime.MinValue as the local cutoff. Only DateTime.MaxValue is replaced by the
        /// last sync time, so this overload never uses the stored sync time.
        /// </summary>
        public bool Sync()
        {
            return this.Sync(DateTime.MinValue);
        }
        #endregion

        /// <summary>
        /// Hides the base Sync(DateTime) and throws away the list of records applied locally. It
        /// returns true or throws, because result is never set to false.
        /// </summary>
        public new bool Sync(DateTime localDtm)
        {
            IStaffList localUpdate = null;
            bool result = true;

            result = this.Sync(localDtm, out localUpdate);
            return result;
        }
        /// <summary>
        /// localUpdate stays null if an exception escapes before the comparison. Otherwise it holds
        /// the remote records chosen for the local write, which may be an empty list.
        /// </summary>
        public bool Sync(DateTime localDtm, out IStaffList localUpdate)
        {
            bool result = true;
            localUpdate = null;
            try
            {
                if (lockSynchronizingProcess())
                {
                    if (_staffDa == null)
                    {
                        _staffDa = new StaffDA();
                    }

                    // Called on every locked run. Its return value is used only when the caller
                    // passed DateTime.MaxValue.
                    DateTime lastSyncTime = finishLastSynchronizing();
                    if (localDtm == DateTime.MaxValue)
                    {
                        localDtm = lastSyncTime;
                    }
                    // スタッフ情報取得
                    IStaffList remoteUpdate = downloadWebModified();
                    // Called after the download, so the submitDate set inside it is later than the
                    // remote request.
                    IStaffList localList = loadLocalModified(localDtm);
                    // Equal timestamps do not count here, so a record unchanged on both sides is
                    // not rewritten locally.
                    localUpdate = getDifferentItemList(remoteUpdate, localList, false);//remote -> local
                    // With ifEqAdd true, a local record whose LastModified equals the remote one
                    // is still uploaded. So is any local record the server did not report.
                    IStaffList remoteList = getDifferentItemList(localList, remoteUpdate, true); //local -> remote
                    if (localUpdate.Count > 0)
                    {
                        saveLocalUpdate(localUpdate);
                    }
                    // The upload also runs when only remote records were applied locally, because
                    // localUpdate is sent back to the server as a second group of batches.
                    if (remoteList.Count > 0 || localUpdate.Count > 0)
                    {
                        uploadRemoteUpdate(remoteList, localUpdate);
                    }
                }
                else
                {
                    // Thrown inside the try, so the finally block still calls
                    // unlockSynchronizingProcess on this path.
                    throw new Exception("他の端末が同期しています。この端末の同期処理は中止しました。");
                }
            }
            finally
            {
                unlockSynchronizingProcess();
            }
            return result;
        }

        /// <summary>
        /// Passing DateTime.MaxValue makes the local cutoff the time returned by
        /// finishLastSynchronizing.
        /// </summary>
        public IStaffList SyncAndGetLocalUpdateList()
        {
            IStaffList localUpdate = null;
            Sync(DateTime.MaxValue, out localUpdate);
            return localUpdate;
        }

        private IStaffList loadLocalModified(DateTime localDtm)
        {// 最終更新日から更新のあったスタッフ情報を取得する
            submitDate = DateTime.Now;
            IStaffList data = _staffDa.GetModifiedList(localDtm);
            return data;
        }

        private IStaffList downloadWebModified()
        {
            XmlDocument xmldoc = _client.Updated();
            IStaffList data = new StaffList();
            data.FromXml(xmldoc.DocumentElement);
            return data;
        }

        /// <summary>
        /// Example: remote Uid A at 10:00 and local A at 09:00 puts A in the remote-to-local result
        /// and leaves it out of local-to-remote. With both at 10:00, only the local-to-remote call
        /// (ifEqAdd true) includes A. Items missing from dataTo are always added, and a null
        /// dataFrom yields an empty list.
        /// </summary>
        private IStaffList getDifferentItemList(IStaffList dataFrom, IStaffList dataTo, bool ifEqAdd)
        {
            IStaffList result = new StaffList();
            if (dataFrom == null)
            {
                return result;
            }
            if (dataTo == null)
            {
                dataTo = new StaffList();
            }
            foreach (IStaff schFrom in dataFrom)
            {
                IStaff schTo = dataTo.GetAt(schFrom.Uid);
                if (schTo == null)
                { // 更新対象が存在しない場合
                    result.Add(schFrom);
                    continue;
                }
                if (schFrom.LastModified > schTo.LastModified
                    || (ifEqAdd && schFrom.LastModified == schTo.LastModified))
                { // 更新日時が新しい方を更新対象にする
                    result.Add(schFrom);
                }
            }
            return result;
        }

        private void saveLocalUpdate(IStaffList list)
        {
            foreach (IStaff data in list)
            {
                // Stops at the first record that Set rejects. Records before it are already
                // written, later ones are skipped, and the exception prevents the upload.
                if (!_staffDa.Set(data, data.LastModified))
                {
                    throw new Exception("IUserAccountList：データ登録エラー/" + data.Name);
                }
            }
        }

        /// <summary>
        /// Sends local winners in size-limited batches, then the locally applied remote records in
        /// batches of the same limit. The sync time is saved only if every request succeeds.
        /// </summary>
        private void uploadRemoteUpdate(IStaffList list, IStaffList localUpdate)
        {
            clearSynchronizingCondition();
            try
            {
                foreach (IStaffList part in new IStaffList[] { list, localUpdate })
                {
                    // itr advances only in the inner loop, so each outer pass builds one request
                    // that starts where the previous batch ended. An empty part sends no request.
                    for (int itr = 0; itr < part.Count; )
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        XmlNode sync = XmlCvtUtility.AddElement(xmldoc, "sync");
                        XmlNode staff_list_node = XmlCvtUtility.AddElement(sync, "stafflist");
                        long size = 0;
                        for (; itr < part.Count; )
                        {
                            XmlNode staff_node = XmlCvtUtility.AddElement(staff_list_node, "staff");
                            part[itr].ToXml(staff_node);
                            itr++;
                            size += System.Text.Encoding.UTF8.GetBytes(staff_node.OuterXml).Length;
                            // The size check runs after the node is added, so the node that
                            // crosses MaxSubmitSize stays in this batch. With a limit of 1000 and
                            // 400-byte nodes, the running size goes 400, 800, 1200, ending the
                            // batch at three nodes; the next batch starts at the fourth.
                            if (size > WebClientUtility.MaxSubmitSize)
                            { // この値以上を送信要求するとサーバー側で例外エラーが発生してしまう
                                break;
                            }
                        }

                        XmlDocument doc = _client.Submit(xmldoc);
                        // Each reply is recorded before the next batch is built.
                        addSynchronizingCondition(doc);
                    }
                }
            }
            catch (Exception error)
            {
                // Cleanup failures are swallowed so that the exception rethrown is the one from
                // the submit.
                try
                {
                    clearSynchronizingCondition();
                    _client.CleanUpAccept();
                }
                catch { }
                throw error;
            }
            // Reached only when no exception occurred, so a failed batch leaves the sync time
            // unsaved.
            saveSynchronizingCondition(submitDate);
        }
    }
}
