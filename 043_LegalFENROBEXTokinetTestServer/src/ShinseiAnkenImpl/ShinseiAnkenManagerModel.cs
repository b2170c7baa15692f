/*
 * A server-side model of application cases. Acceptance calls go to a UketsukeProcessor and lookups
 * go to a WPAnkenManager; both are created on first use and given this model. Case state is read
 * from ShinseiAnkenManager.xml under the Ankens data root at Startup and written back at Shutdown.
 * FIFOExecution runs queued callbacks on the thread pool one at a time, in queue order, each under
 * the execution context captured when it was queued. ShinseiBangouCreator builds application
 * numbers from the current time and a counter that wraps at 100.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;

using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.Util.IO;

#endregion

namespace Legal.FENROBEX.Tokinet.TestServer.ShinseiAnkenImpl
{
    class FIFOExecution
    {
        Queue<WorkItem> _workItems = new Queue<WorkItem>();
        /// <summary>
        /// True while a drain is scheduled or running. It is read and written only under the queue
        /// lock, so at most one drain exists and items never run concurrently.
        /// </summary>
        private bool _delegateQueuedOrRunning;

        public void QueueUserWorkItem(WaitCallback callback, object state)
        {
            var item = new WorkItem()
            {
                Callback = callback,
                State = state,
                Context = ExecutionContext.Capture()
            };
            
            lock (_workItems)
            {
                _workItems.Enqueue(item);
                if (!_delegateQueuedOrRunning)
                {
                    _delegateQueuedOrRunning = true;
                    // The thread-pool call does not carry the caller's context; each item's own
                    // captured context is restored in WorkItem.Execute instead.
                    ThreadPool.UnsafeQueueUserWorkItem(ProcessQueuedItems, null);
                }
            }
        }
        
        private void ProcessQueuedItems(object ignored)
        {
            while (true)
            {
                WorkItem item;
                lock (_workItems)
                {
                    // The flag is cleared under the same lock that enqueue takes. An item added
                    // right after this point therefore sees the flag false and schedules a new
                    // drain.
                    if (_workItems.Count == 0)
                    {
                        _delegateQueuedOrRunning = false;
                        break;
                    }

                    item = _workItems.Dequeue();
                }

                try
                {
                    // Runs outside the lock, so producers can keep enqueuing while a job executes.
                    item.Execute();
                }
                catch
                {
                    // When a job throws, a new drain is scheduled and this one ends so the
                    // remaining items still run, and the flag stays true for that drain.
                    ThreadPool.UnsafeQueueUserWorkItem(ProcessQueuedItems, null);
                    return;
                }
            }
        }

    }

    class WorkItem
    {
        public WaitCallback Callback;
        public object State;
        public ExecutionContext Context;

        /// <summary>
        /// One static delegate is shared by all items and receives the item itself as state, so no
        /// closure is made per item.
        /// </summary>
        static ContextCallback _contextCallback =
            new ContextCallback((s) =>
            {
                var item = (WorkItem)s;
                item.Callback(item.State);
            });

        public void Execute()
        {
            // Context is null when capture happened while context flow was suppressed; the
            // callback then runs directly on the pool thread.
            if (Context != null)
                ExecutionContext.Run(Context, _contextCallback, this);
            else
                Callback(State);
        }
    }
    /// <summary>
    /// サーバ側で扱う申請案件モデル.
    /// </summary>
    class ShinseiAnkenManagerModel : IModelComponent, IShinseiAnkenManager
    {
        UketsukeProcessor _uketsukeProcessor;
        /// <summary>
        /// Created on first use and then reused. It receives this model so it can reach the manager
        /// and executor.
        /// </summary>
        UketsukeProcessor UketsukeProcessor
        {
            get
            {
                if (_uketsukeProcessor == null)
                    _uketsukeProcessor = new UketsukeProcessor(this);

                return _uketsukeProcessor;
            }
        }

        WPAnkenManager _uketsukeAnkenMgr;
        public WPAnkenManager UketsukeAnkenManager
        {
            get
            {
                if (_uketsukeAnkenMgr == null)
                    _uketsukeAnkenMgr = new WPAnkenManager(this);

                return _uketsukeAnkenMgr;
            }
        }

        /// <summary>
        /// 申請案件フォルダのルートディレクトリ。
        /// </summary>
        public String AnkensDataRootPath
        {
            // The data root is read on every call. Example: root "D" and number "N" give
            // D\Ankens\N, and its package contents are in D\Ankens\N\Contents.
            get { return Path.Combine(ModelManager.Instance.DataRootPath, "Ankens"); }
        }

        /// <summary>
        /// 申請案件フォルダを返します。
        /// </summary>
        /// <param name="shinseiBango"></param>
        /// <returns></returns>
        public string GetFolderPath(string shinseiBango)
        {
            return Path.Combine(this.AnkensDataRootPath, shinseiBango);
        }

        /// <summary>
        /// 申請パッケージn内容構成ファイル群の配置フォルダを返します。
        /// </summary>
        /// <param name="shinseiBango">申請番号</param>
        /// <returns>申請パッケージの内容構成ファイル群の配置フォルダ</returns>
        public string GetShinseiPackageContents(String shinseiBango)
        {
            return Path.Combine(this.GetFolderPath(shinseiBango), "Contents");
        }

        /// <summary>
        /// 永続化ファイルへのパスを返します。
        /// </summary>
        /// <returns></returns>
        private String GetSerializeFilePath()
        {
            return Path.Combine(this.AnkensDataRootPath, "ShinseiAnkenManager.xml");
        }

        /// <summary>
        /// リソースを取得する。
        /// </summary>
        private void Load()
        {
            string filePath = GetSerializeFilePath();

            // A missing file means the manager starts empty, with no error.
            if (File.Exists(filePath))
            {
                XElement doc = XElement.Load(filePath);
                this.UketsukeAnkenManager.SetXElementValues(doc);
            }
        }

        private void Save()
        {
            // Load passes this whole root element back to SetXElementValues, so the two must agree
            // on the layout under it.
            XElement rootElement = new XElement("ShinseiAnkenManager",
                                        this.UketsukeAnkenManager.GetXElementValues());

            using (StreamWriter sw = new StreamWriter(IOUtils.GetOutputStream(GetSerializeFilePath()), 
                    System.Text.Encoding.UTF8))
                rootElement.Save(sw);
        }

        public void OnManagerStateChanged(WPAnkenManagerEvent e)
        {
            // Raised only when there are subscribers; handlers run on the caller's thread.
            if (ManagerStateChanged != null)
                ManagerStateChanged(this, e);
        }

        #region IModelComponent メンバ

        void IModelComponent.Startup()
        {
            this.Load();
        }

        void IModelComponent.Shutdown()
        {
            this.Save();
        }

        #endregion

        #region IShinseiAnkenManager メンバ

        public MtsShinseiAnken Uketsuke(MtsShinseiAnkenCtx ctx, byte[] data)
        {
            return this.UketsukeProcessor.Uketsuke(ctx, data);
        }

        public MtsShinseiAnken[] UketsukeRenken(MtsShinseiAnkenCtx ctx, byte[] data)
        {
            return this.UketsukeProcessor.UketsukeRenken(ctx, data);
        }

        public MtsShinseiAnken[] FindAnkens(MtsRequestCtx rctx, string[] shinseiBangos)
        {
            return this.UketsukeAnkenManager.FindAnkens(rctx, shinseiBangos);
        }

        public MtsShinseiAnken FindAnken(MtsRequestCtx rctx, String shinseiBango)
        {
            return this.UketsukeAnkenManager.FindAnken(rctx, shinseiBango);
        }

        public MtsShinseiAnken[] GetAnkenAll()
        {
            return this.UketsukeAnkenManager.GetAnkenAll();
        }

        public event EventHandler<WPAnkenManagerEvent> ManagerStateChanged;



        /// <summary>
        /// One executor per model, shared by every caller that goes through JobExecutor, so jobs
        /// from all of them run in one sequence.
        /// </summary>
        FIFOExecution _jobExec = new FIFOExecution();
        public FIFOExecution JobExecutor
        {
            get { return _jobExec; }
        }
        #endregion

        #region IShinseiAnkenManager メンバ


        public MtsShinseiAnken FindAnkenByNofuJoho(MtsRequestCtx rctx, string nofuBango, string kakuninBango)
        {
            return this.UketsukeAnkenManager.FindAnkenByNofuJoho(rctx, nofuBango, kakuninBango);
        }

        public bool RespondToRenkenIshiKakunin(MtsRequestCtx rctx, string renkenBango, bool decision)
        {
            return this.UketsukeAnkenManager.RespondToRenkenIshiKakunin(rctx, renkenBango, decision);
        }

        #endregion
    }

    static class ShinseiBangouCreator
    {
        /// <summary>
        /// Rolling counter that stays within 0 to 99 after each Create.
        /// </summary>
        static int _shinseiSeq = 0;
        
        public static string Create()
        {
            _shinseiSeq++;
            // The sequence runs 1, 2, …, 99, 0, 1, so it repeats after 100 calls.
            _shinseiSeq %= 100;
            DateTime now = DateTime.Now;
            // The result is "XX", then the two-digit year, month, day, hour, minute and second,
            // then the counter as three digits. Its first digit is always 0 (counter 7 gives
            // "007"), for 17 characters in all.
            string s = String.Format("XX{0:D2}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}{6:D3}",
                now.Year % 100,
                now.Month,
                now.Day,
                now.Hour,
                now.Minute,
                now.Second,
                _shinseiSeq);
            
            return s;
        }

    }
}
