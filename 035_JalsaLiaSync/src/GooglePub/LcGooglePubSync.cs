/*
 * Synchronizes entries of the icalexport service in both directions, using the same steps as the
 * other sync providers. Under the cross-terminal lock it downloads the remote changes and loads
 * the local entries modified since a cutoff. Both lists are compared by Uid and LastModified:
 * newer remote entries are written locally, and newer or equal local entries are uploaded. The
 * upload sends the local winners and then the entries just written locally, in size-limited
 * batches. The submitDate captured during the local load is saved as the sync time only when every
 * batch succeeds.
 */
using System;
using System.Xml;
using JalsaLia.DataAccess.Calendar;
using JalsaLia.Model.Calendar;
using JalsaLia.Util.Logging;
using JalsaLia.Util.Xml;

namespace JalsaLia.Sync.GooglePub
{
    public class LcGooglePubSync : SyncBase , ISyncProvider
    {
        private const WebClientUtility.ServiceName TARGET_ENTITY = WebClientUtility.ServiceName.icalexport;

        #region members
        /// <summary>
        /// Created on the first locked sync and kept for later calls on this instance.
        /// </summary>
        private IGooglePubDataAccess _googlePubDa;
        #endregion

        #region constractors

        public LcGooglePubSync()
            : base(TARGET_ENTITY)
        {
        }
        #endregion

        #region ISyncProvider メンバ

        /// <summary>
        /// Uses DateTime.MinValue as the cutoff. Because only DateTime.MaxValue is swapped for the
        /// last sync time, the stored time is ignored here.
        /// </summary>
        public bool Sync()
        {
            return this.Sync(DateTime.MinValue);
        }
        #endregion

        /// <summary>
        /// Hides the base Sync(DateTime). Returns true or throws, since result is never changed.
        /// </summary>
        public new bool Sync(DateTime localDtm)
        {
            bool result = true;
            try
            {
                if (lockSynchronizingProcess())
                {
                    if (_googlePubDa == null)
                    {
                        _googlePubDa = new GooglePubDA();
                    }

                    // Runs on every locked sync. Its return value replaces localDtm only when the
                    // caller passed DateTime.MaxValue.
                    DateTime lastSyncTime = finishLastSynchronizing();
                    if (localDtm == DateTime.MaxValue)
                    {
                        localDtm = lastSyncTime;
                    }
                    // 最終更新日から更新のあったスケジュールを取得する
                    IGooglePubList remoteUpdate = downloadWebModified();
                    // Loaded after the download, so submitDate is set after the remote request was
                    // made.
                    IGooglePubList localList = loadLocalModified(localDtm);
                    // ifEqAdd false: an entry with the same LastModified on both sides is not
                    // written locally again.
                    IGooglePubList localUpdate = getDifferentItemList(remoteUpdate, localList, false);
                    // ifEqAdd true: on equal timestamps the local copy is uploaded. Local entries
                    // the server did not return are always uploaded.
                    IGooglePubList remoteList = getDifferentItemList(localList, remoteUpdate, true);
                    if (localUpdate.Count > 0)
                    { // 反映
                        saveLocalUpdate(localUpdate);
                    }
                    // The upload runs even with no local winners, because entries written locally
                    // are sent back in the second loop.
                    if (remoteList.Count > 0 || localUpdate.Count > 0)
                    {
                        uploadRemoteUpdate(remoteList, localUpdate);
                    }
                }
                else
                {
                    // Thrown inside the try, so the finally block runs unlockSynchronizingProcess
                    // on this path as well.
                    throw new Exception("他の端末が同期しています。この端末の同期処理は中止しました。");
                }
            }
            finally
            {
                unlockSynchronizingProcess();
            }
            return result;
        }

        private IGooglePubList loadLocalModified(DateTime localDtm)
        {// 最終更新日から更新のあったスケジュールを取得する
            submitDate = DateTime.Now;
            IGooglePubList data = _googlePubDa.GetModifiedList(localDtm);
            return data;
        }

        private IGooglePubList downloadWebModified()
        {
            XmlDocument xmldoc = _client.Updated();
            IGooglePubList data = new GooglePubList();
            data.FromXml(xmldoc.DocumentElement);
            return data;
        }

        /// <summary>
        /// Example: remote Uid X at 10:00 and local X at 09:00 puts X only in the remote-to-local
        /// result. At equal times only the call with ifEqAdd true adds it. A null dataFrom returns
        /// an empty list, and a null dataTo makes every source entry count as new.
        /// </summary>
        private IGooglePubList getDifferentItemList(IGooglePubList dataFrom, IGooglePubList dataTo, bool ifEqAdd)
        {
            IGooglePubList result = new GooglePubList();
            if (dataFrom == null)
            {
                return result;
            }
            if (dataTo == null)
            {
                dataTo = new GooglePubList();
            }
            foreach (IGooglePub schFrom in dataFrom)
            {
                    IGooglePub schTo = dataTo.GetAt(schFrom.Uid);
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

        private void saveLocalUpdate(IGooglePubList list)
        {
            foreach (IGooglePub data in list)
            {
                // The first entry that Set rejects aborts the sync. Entries already written stay
                // written, and no upload follows.
                if (!_googlePubDa.Set(data , data.LastModified))
                {
                    throw new Exception("IUserAccountList：データ登録エラー/" + data.Name);
                }
            }
        }

        /// <summary>
        /// Batches are limited by MaxSubmitSize; remote winners applied locally follow in batches
        /// of the same limit. The sync time is saved only after all submits succeed.
        /// </summary>
        private void uploadRemoteUpdate(IGooglePubList list, IGooglePubList localUpdate)
        {
            clearSynchronizingCondition();
            try
            {
                // itr moves only inside the inner loop, so each outer pass submits one batch that
                // resumes where the last one stopped. An empty list sends nothing.
                for (int itr = 0; itr < list.Count; )
                {
                    XmlDocument xmldoc = new XmlDocument();
                    XmlNode sync = XmlCvtUtility.AddElement(xmldoc, "sync");
                    XmlNode list_node = XmlCvtUtility.AddElement(sync, "icalexportlist");
                    long size = 0;
                    for (; itr < list.Count; )
                    {
                        XmlNode node = XmlCvtUtility.AddElement(list_node, "icalexport");
                        list[itr].ToXml(node);
                        itr++;
                        size += System.Text.Encoding.UTF8.GetBytes(node.OuterXml).Length;
                        // The size is added after the node is appended, so the node that crosses
                        // MaxSubmitSize is kept in this batch. With a limit of 1000 and 600-byte
                        // nodes, the batch ends at two nodes (1200 bytes).
                        if (size > WebClientUtility.MaxSubmitSize)
                        { // この値以上を送信要求するとサーバー側で例外エラーが発生してしまう
                            break;
                        }
                    }

                    XmlDocument doc = _client.Submit(xmldoc);
                    addSynchronizingCondition(doc);
                }
                // Same batching as above, applied to the entries already written locally. These
                // are sent only after every batch of local winners has been submitted.
                for (int itr = 0; itr < localUpdate.Count; )
                {
                    XmlDocument xmldoc = new XmlDocument();
                    XmlNode sync = XmlCvtUtility.AddElement(xmldoc, "sync");
                    XmlNode list_node = XmlCvtUtility.AddElement(sync, "icalexportlist");
                    long size = 0;
                    for (; itr < localUpdate.Count; )
                    {
                        XmlNode node = XmlCvtUtility.AddElement(list_node, "icalexport");
                        localUpdate[itr].ToXml(node);
                        itr++;
                        size += System.Text.Encoding.UTF8.GetBytes(node.OuterXml).Length;
                        if (size > WebClientUtility.MaxSubmitSize)
                        { // この値以上を送信要求するとサーバー側で例外エラーが発生してしまう
                            break;
                        }
                    }

                    XmlDocument doc = _client.Submit(xmldoc);
                    addSynchronizingCondition(doc);
                }
            }
            catch (Exception error)
            {
                // Best-effort cleanup. Any exception here is ignored so the original submit error
                // is rethrown.
                try
                {
                    clearSynchronizingCondition();
                    _client.CleanUpAccept();
                }
                catch { }
                throw error;
            }
            // Reached only when both loops finish without an exception.
            saveSynchronizingCondition(submitDate);
        }
    }
}
