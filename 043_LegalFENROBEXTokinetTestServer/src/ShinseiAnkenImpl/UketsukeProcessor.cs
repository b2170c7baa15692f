/*
 * Accepts submitted application data, either as a single entry or as a linked group sent in
 * several parts. Each part's bytes are written to a per-number folder as Data.zip, extracted, and
 * read for package metadata and an optional server control XML. Linked parts wait in
 * _shikakariRenkens, under a lock on that list, until the part whose Seq equals Total arrives. The
 * group is then registered as a whole. Delivery processing is queued on the model's JobExecutor,
 * and its outcome is recorded as ShoriJokyo values on the entries.
 */
using System;
using JalsaLia.Util.Logging;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.FENROBEX.Tokinet.TestServer.ShinseiAnkenImpl
{
    class UketsukeProcessor
    {
        public UketsukeProcessor(ShinseiAnkenManagerModel model)
        {
            _model = model;
        }


        public MtsShinseiAnken Uketsuke(MtsShinseiAnkenCtx ctx, byte[] data)
        {
            // Only a Total of exactly 1 is accepted here; anything else is rejected before any
            // storage is written.
            if (ctx.Total != 1) throw new TokinetErrorException(WsSubmitStatus.E7Tetsuzuki.Code);
            // The entry is fully built, with files stored and the package read, before
            // registration. Delivery then runs asynchronously, so the caller gets the entry before
            // delivery finishes.
            MtsShinseiAnken sa = CreateEntry(ctx, data);
            _model.UketsukeAnkenManager.AddShinseiAnken(sa);
            DoTotatsuShori(sa);
            return sa;
        }


        public MtsShinseiAnken[] UketsukeRenken(MtsShinseiAnkenCtx ctx, byte[] data)
        {
            if (ctx.Total < 2)
            {
                Log.Write(LogSeverity.Error, "submitReneknShinseiAnkenがTotalが１の状態で呼ばれている");
                throw new TokinetErrorException(WsSubmitStatus.E5RenkenParam.Code);
            }

            Renken renk = null;
            
            // Seq 1 creates the group and publishes it at once, so later parts can find it; the
            // group holds no entries until CreateEntry returns.
            if (ctx.Seq == 1)
            {
                renk = new Renken();
                lock (_shikakariRenkens) _shikakariRenkens.Add(renk);
            }
            else
            {
                // The lock is needed because FindRenken enumerates the shared list; a sequence gap
                // throws from inside it.
                lock (_shikakariRenkens) renk = FindRenken(ctx);
                if (renk == null)
                {
                    Log.Write(LogSeverity.Error, "連件ではない");
                    throw new TokinetErrorException(WsSubmitStatus.E5RenkenParam.Code);
                }
            }
            // Any failure discards the whole group from the pending list. Later parts of that
            // group then find nothing and get E5RenkenParam.
            try
            {
                MtsShinseiAnken sa = CreateEntry(ctx, data);
                lock (_shikakariRenkens) renk.Add(sa);
                // Every entry in a group carries the same RenkenID, taken from the group.
                sa.RenkenID = renk.RenkenID;

                // With Total 3, Seq 1 and 2 return null, and Seq 3 registers, queues and returns
                // all three entries together.
                if (ctx.Total == ctx.Seq)
                {
                    _model.UketsukeAnkenManager.AddShinseiAnken(renk.ToArray());
               
                    lock (_shikakariRenkens) _shikakariRenkens.Remove(renk);

                    DoTotatsuShori(renk);
                    return renk.ToArray();
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                if (renk != null)
                {
                    lock (_shikakariRenkens) _shikakariRenkens.Remove(renk);
                }
                throw;
            }
        }


        /// <summary>
        /// Matches on the first entry's SessionId, UserName and Total, so a group with no entries
        /// yet is skipped. For the first match, Seq must equal Count + 1: a group holding 2 entries
        /// accepts Seq 3, and Seq 2 or 4 throws. Returns null when no group matches.
        /// </summary>
        Renken FindRenken(MtsShinseiAnkenCtx ctx)
        {
            foreach (Renken e in _shikakariRenkens)
            {
                if (e.Count > 0 && e[0].ShinseiCtx.SessionId.Equals(ctx.SessionId) &&
                    e[0].ShinseiCtx.UserName.Equals(ctx.UserName) && e[0].ShinseiCtx.Total == ctx.Total)
                {
                    if (e.Count + 1 == ctx.Seq)
                        return e;
                    else
                    {
                        Log.Write(LogSeverity.Error, "シーケンス番号が連続していない");
                        throw new TokinetErrorException(WsSubmitStatus.E5RenkenParam.Code);
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Generates a new number, stores and extracts the data, then fills the entry from the
        /// package. Server control settings read from the package can then force an error or a
        /// delay.
        /// </summary>
        MtsShinseiAnken CreateEntry(MtsShinseiAnkenCtx ctx, byte[] data)
        {
            string shinseiBango = ShinseiBangouCreator.Create();
            MakeAnkenStorage(shinseiBango, data);

            MtsShinseiAnken sa = new MtsShinseiAnken();
            sa.ShinseiCtx = ctx;
            sa.ShinseiBango = shinseiBango;
            sa.SaishuKoshinNichiji = DateTime.Now;

            CheckShinseiPackage(sa);

            // 順番待ちシミュレーション
            if (sa.ServerControl != null)
            {
                // The error is thrown after the storage folder for this number has already been
                // written.
                if (sa.ServerControl.TotatsuFault != null && sa.ServerControl.TotatsuFault.OccurrenceStatus < 20)
                {
                    throw new TokinetErrorException(sa.ServerControl.TotatsuFault.ErrorStatus);
                }
                try
                {
                    // Delays of 10 seconds or less are ignored; with 15 seconds the calling thread
                    // blocks for 15 seconds. Errors from the wait are swallowed.
                    if (sa.ServerControl.UketsukeWait != null && sa.ServerControl.UketsukeWait.Value.TotalSeconds > 10)
                        System.Threading.Thread.Sleep(sa.ServerControl.UketsukeWait.Value);
                }
                catch
                { }
            }

            return sa;
        }


        /// <summary>
        /// Null or empty data is rejected with status 7 before any folder is created.
        /// </summary>
        void MakeAnkenStorage(string shinseiBango, byte[] data)
        {
            if (data == null || data.Length < 1)
            {
                throw new TokinetErrorException(7);
            }
            string d = _model.GetFolderPath(shinseiBango);
            if (!System.IO.Directory.Exists(d))
            {
                System.IO.Directory.CreateDirectory(d);
            }

            string z = System.IO.Path.Combine(d, "Data.zip");
            using (System.IO.Stream stm = JalsaLia.Util.IO.IOUtils.GetOutputStream(z))
            {
                stm.Write(data, 0, data.Length);
            }
            try
            {
                // Extraction errors of any kind are logged and reported as E7Tetsuzuki.
                string pkg = _model.GetShinseiPackageContents(shinseiBango);
                JalsaLia.Util.Zip.ZipUtil.ExtractZipAll(z, pkg);
            }
            catch(Exception e)
            {
                Log.Write(e);
                throw new TokinetErrorException(WsSubmitStatus.E7Tetsuzuki.Code);
            }
        }


        /// <summary>
        /// Opening the folder or reading its index is not guarded, so those errors propagate to the
        /// caller. A failure reading TesuryoGaku only leaves NofuTotal unset.
        /// </summary>
        void CheckShinseiPackage(MtsShinseiAnken sa)
        {
            string pkg = _model.GetShinseiPackageContents(sa.ShinseiBango);
            SdsShinseiFolder f = SdsShinseiFolder.Open(pkg);
            var kj = f.IndexRdf.KanriJoho;
            sa.TetsuzukiID = kj.TetsuzukiID;
            sa.TetsuzukiMeisho = kj.TetsuzukiMeisho;
            var ci = f.IndexRdf.Commission;
            try
            {
                sa.NofuTotal = ci.TesuryoGaku;
            }
            catch
            { }

            // サーバ制御情報
            try
            {
                // The first attachment ending in .xml, in any letter case, that loads as non-null
                // becomes ServerControl. Any error during the scan leaves ServerControl as it was.
                foreach (var d in f.GetSubmitItems().GetAllFileInfo())
                {
                    if (d.IsAttachment)
                    {
                        string p = d.FullPath;
                        if (p.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                        {
                            var sc = MtsServerControl.LoadFromFile(p);
                            if (sc != null)
                            {
                                sa.ServerControl = sc;
                                break;
                            }
                        }
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// Returns as soon as the work item is queued.
        /// </summary>
        void DoTotatsuShori(MtsShinseiAnken ank)
        {
            _model.JobExecutor.QueueUserWorkItem(new System.Threading.WaitCallback(OnDoTotatsuShori), ank);
        }


        /// <summary>
        /// Post-processing runs only when the entry reports IsTotatsu. Any exception marks the
        /// entry with status 53 and raises its status change.
        /// </summary>
        void OnDoTotatsuShori(object state)
        {
            MtsShinseiAnken ank = (MtsShinseiAnken)state;
            try
            {
                ank.DoTotatsuShori();
                if (ank.IsTotatsu)
                {
                    _model.UketsukeAnkenManager.PostTotatsuAtoShori(ank);
                }
            }
            catch
            {
                ank.ShoriJokyo = 53;
                ank.OnStatusChanged();
            }
        }


        void DoTotatsuShori(Renken renk)
        {
            _model.JobExecutor.QueueUserWorkItem(new System.Threading.WaitCallback(OnDoRenkenTotatsuShori), renk);
        }


        /// <summary>
        /// Every entry is processed first, and post-processing runs only if all of them report
        /// IsTotatsu. Otherwise, entries below 50 that are not already 21 are set to 21 and
        /// notified; entries at 50 or above keep their status.
        /// </summary>
        void OnDoRenkenTotatsuShori(object state)
        {
            Renken renk = (Renken)state;
            try
            {
                bool hasError = false;
                foreach (MtsShinseiAnken ank in renk)
                {
                    ank.DoTotatsuShori();
                    if (ank.IsTotatsu == false)
                    {
                        hasError = true;
                    }
                }
                if (!hasError)
                {
                    foreach (MtsShinseiAnken ank in renk)
                    {
                        _model.UketsukeAnkenManager.PostTotatsuAtoShori(ank);
                    }
                }
                else
                {
                    foreach (MtsShinseiAnken ank in renk)
                    {
                        if (ank.ShoriJokyo < 50 &&
                            ank.ShoriJokyo != 21)
                        {
                            ank.ShoriJokyo = 21;
                            ank.OnStatusChanged();
                            continue;
                        }
                    }
                }
            }
            catch
            {
                // On an exception the same marking is applied, with its own errors suppressed.
                try
                {
                    foreach (MtsShinseiAnken ank in renk)
                    {
                        if (ank.ShoriJokyo < 50 &&
                            ank.ShoriJokyo != 21)
                        {
                            ank.ShoriJokyo = 21;
                            ank.OnStatusChanged();
                            continue;
                        }
                    }
                }
                catch
                { }
            }
        }


        ShinseiAnkenManagerModel _model;
        ILog Log = Logger.GetLog(typeof(UketsukeProcessor));
        /// <summary>
        /// Groups still waiting for further parts; access is guarded by locking this list.
        /// </summary>
        System.Collections.Generic.List<Renken> _shikakariRenkens = new System.Collections.Generic.List<Renken>();


        /// <summary>
        /// A pending group of entries. Its RenkenID is a new GUID in "N" format, 32 hex digits
        /// without hyphens, assigned at construction.
        /// </summary>
        class Renken : System.Collections.Generic.List<MtsShinseiAnken>
        {
            public Renken()
            {
                this.RenkenID = Guid.NewGuid().ToString("N");
            }
            public string RenkenID { get; set; }
        }
    }
}
