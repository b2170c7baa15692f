/*
 * Keeps a downloadable resource current in two stages. UpdateShareResouce downloads it from the
 * web into a dated folder under the shared root and writes the shared feed. UpdateLocalResouce
 * copies the dated shared folder into a dated folder under the local root and writes the local
 * feed; it needs a loaded shared feed. Each stage writes inside a ResouceTransaction on its own
 * lock path, deletes older dated folders afterwards, and reports progress through
 * OnResourceUpdateEngine as CheckFeed, Transaction and Update start/end events. ExtractYoshiki
 * unpacks a form zip into a folder rooted at 様式 and can prune its subfolders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Legal.G2Bridge.Tokinet.DataModel.DownloadResource;
using JalsaLia.Util.IO;
using JalsaLia.Util.Zip;
using JalsaLia.Util;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    /// <summary>
    /// リソースダウンロードエンジン
    /// </summary>
    public class ResourceUpdateEngine
    {
        /// <summary>
        /// Settings shared by both update methods: the local and shared feeds, root folders, lock
        /// and feed paths, file name, resource type and file type.
        /// </summary>
        private ResourceInfo _info;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="info"></param>
        public ResourceUpdateEngine(ResourceInfo info)
        {
            _info = info;
        }

        /// <summary>
        /// ローカルリソースを更新する
        /// </summary>
        /// <param name="updateMode"></param>
        public void UpdateLocalResouce(DownloadResourceUpdateMode updateMode)
        {
            // For FenrobexNews and LegalPatch with no loaded shared feed, the method returns right
            // after this event and sends no further events.
            SendEvent(DownloadResourceUpdateTarget.Local, ResourceUpdatingStatus.CheckFeedStart);
            ResourceFeed localFeed = _info.LocalFeed;
            ResourceFeed shareFeed = _info.ShareFeed;

            // The local copy is built only from the shared folder, so without a loaded shared feed
            // there is nothing to copy; other resource types treat this as an error.
            if (!shareFeed.Loaded)
            {
                switch (_info.ResourceType)
                {
                    case DownloadResourceType.FenrobexNews:
                    case DownloadResourceType.LegalPatch:
                        //共有がないだけならローカル更新は不要
                        return;

                    default:
                        throw new Exception("共有リソースがダウンロードされていません");
                  
                }
            }            

            // In Compare mode the update is skipped when the local feed is at least as new as the
            // shared one. Example: local Updated 10:00 and shared 09:00 returns here without
            // transaction events, while local 08:00 continues. Force always continues.
            if (updateMode == DownloadResourceUpdateMode.Compare)
            {
                if (localFeed.Loaded && localFeed.Updated >= shareFeed.Updated)
                {
                    SendEvent(DownloadResourceUpdateTarget.Local, ResourceUpdatingStatus.CheckFeedEnd);
                    return;
                }
            }
            SendEvent(DownloadResourceUpdateTarget.Local, ResourceUpdatingStatus.CheckFeedEnd);
            SendEvent(DownloadResourceUpdateTarget.Local, ResourceUpdatingStatus.TransactionStart);

            // The transaction on LocalLockPath spans the folder writes, the feed save and the
            // pruning; TransactionEnd is sent only after it is disposed.
            using (ResouceTransaction tran = new ResouceTransaction(_info.LocalLockPath))
            {
                // The local folder name comes from the shared feed's Updated time, not its
                // Published time. The same name is later stored as the local feed's Link.
                string tPath = DateTimeUtility.GetSimpleDateTimeString(shareFeed.Updated);
                string localUpdateTime = Path.Combine(_info.LocalRootFolder, tPath);
                // An existing folder for the same timestamp counts as already current unless the
                // mode is Force. In that case neither UpdateStart/UpdateEnd is sent nor the local
                // feed rewritten.
                if (!Directory.Exists(localUpdateTime) || updateMode == DownloadResourceUpdateMode.Force)
                {
                    SendEvent(DownloadResourceUpdateTarget.Local, ResourceUpdatingStatus.UpdateStart);

                    switch (_info.FileType)
                    {
                        case DownloadResourceFileType.Zip:
                            //共有フォルダから、ローカルへコピー
                            var src = Directory.GetFiles(Path.Combine(_info.ShareRootFolder, shareFeed.Link)).First();
                            var tmp = GetTempFile();

                            try
                            {
                                // Up to three attempts, 3 seconds apart. Attempt 1 or 2 failing
                                // sleeps and retries; attempt 3 failing makes tryCount 3 > 2 and
                                // throws. Each attempt starts by removing any folder left by the
                                // previous one.
                                int tryCount = 0;
                                while (true)
                                {
                                    tryCount++;

                                    try
                                    {
                                        if (Directory.Exists(localUpdateTime))
                                            Directory.Delete(localUpdateTime, true);
                                            
                                        // Extraction reads a private temp copy rather than the
                                        // file in the shared folder.
                                        File.Copy(src, tmp, true);

                                        //解凍
                                        ExtractYoushiki(tmp, localUpdateTime, true);
                                        break;
                                    }
                                    catch
                                    {
                                        // Cleanup errors are swallowed so the retry-or-throw
                                        // decision below still runs.
                                        try
                                        {
                                            if (Directory.Exists(localUpdateTime))
                                                Directory.Delete(localUpdateTime, true);
                                        }
                                        catch
                                        { }

                                        if (tryCount > 2)
                                            throw new Exception("ダウンロードした様式の展開ができません");
                                        Thread.Sleep(3000);
                                    }
                                }

                            }
                            finally
                            {
                                // The temp copy is removed both after success and after the
                                // retries give up.
                                if (File.Exists(tmp))
                                    File.Delete(tmp);
                            }                            

                            break;

                        case DownloadResourceFileType.File:
                            var srcFolder = Path.Combine(_info.ShareRootFolder, shareFeed.Link);

                            //登記所区分データ（統合）の場合は、UTF-8(BOM付き)で書き出す
                            if (_info.ResourceType == DownloadResourceType.KoshoList)
                            {
                                // KoshoList data is read as UTF-8 and rewritten with a byte order
                                // mark (new UTF8Encoding(true)). Other File resources are copied
                                // folder to folder unchanged.
                                using (var sr = new StreamReader(Path.Combine(srcFolder, _info.ShareFileName), Encoding.UTF8))
                                {
                                    var data = sr.ReadToEnd();

                                    // The target folder must exist before StreamWriter can create
                                    // the file in it.
                                    System.IO.Directory.CreateDirectory(localUpdateTime);
                                    using (var sw = new StreamWriter(Path.Combine(localUpdateTime, _info.ShareFileName), false, new UTF8Encoding(true)))
                                    {
                                        sw.Write(data);
                                    }
                                }                                
                            }
                            else
                            {
                                IOUtils.CopyDirectory(srcFolder, localUpdateTime);
                            }

                            break;
                    }
                    // The shared feed instance is modified in place: its Link is switched to the
                    // local folder name before it is saved as the local feed, so the local feed
                    // points at the local copy.
                    shareFeed.Link = tPath;
                    shareFeed.SaveTo(_info.LocalFeedPath);
                    
                    //古いフォルダを削除
                    if (localFeed.Loaded)
                    {
                        try
                        {
                            // Deletes every folder under LocalRootFolder except the new one and
                            // the previous local feed's folder, so one older version stays. Names
                            // are compared lower-cased and any error stops pruning silently. Runs
                            // only when a local feed already existed.
                            foreach (var di in Directory.GetDirectories(_info.LocalRootFolder))
                            {
                                var linkName = Path.GetFileName(di).ToLower();
                                if (linkName != shareFeed.Link.ToLower() && linkName != localFeed.Link.ToLower())
                                {
                                    Directory.Delete(di, true);
                                }
                            }
                        }
                        catch { }
                    }

                    SendEvent(DownloadResourceUpdateTarget.Local, ResourceUpdatingStatus.UpdateEnd);
                }
            }//using tran

            SendEvent(DownloadResourceUpdateTarget.Local, ResourceUpdatingStatus.TransactionEnd);
        }

        /// <summary>
        /// 共有リソースを更新する
        /// </summary>
        /// <param name="updateMode"></param>
        public void UpdateShareResouce(DownloadResourceUpdateMode updateMode)
        {
            // Same event sequence as the local update, but for the shared copy fed from the web.
            SendEvent(DownloadResourceUpdateTarget.Share, ResourceUpdatingStatus.CheckFeedStart);

            var shareFeed = _info.ShareFeed;
            // The temp path is reserved before the try so the finally block can delete the
            // downloaded file on every exit.
            var src = GetTempFile();

            try
            {
                using (var webres = WebResourceFactory.CreateWebResource(_info))
                {

                    var publishDate = webres.Published;
                    // A web resource without a publish date means nothing to download; the method
                    // returns after CheckFeedEnd.
                    if (publishDate == null)
                    {
                        SendEvent(DownloadResourceUpdateTarget.Share, ResourceUpdatingStatus.CheckFeedEnd);
                        return;
                    }

                    if(updateMode == DownloadResourceUpdateMode.Compare)
                    {
                        //更新があるかを確認し強制更新を行う
                        var isCangeVersion = true;
                        // For LegalPatch, a reported version change switches to Force and bypasses
                        // the date comparison below.
                        if (_info.ResourceType == DownloadResourceType.LegalPatch)
                        {
                            var iscv = ((WebResourceLegalPatch)webres).IsCangeVersoin;
                            if (iscv != null && iscv.HasValue)
                            {
                                if (iscv.Value == true)
                                {
                                    updateMode = DownloadResourceUpdateMode.Force;
                                    isCangeVersion = false;
                                }
                            }
                        }

                        if (isCangeVersion == true)
                        {
                            // Skips when the stored shared feed was published at or after the web
                            // date. Example: stored Published 2 days ago and web 3 days ago
                            // returns here; a newer web date continues.
                            if (shareFeed.Loaded && publishDate.HasValue && shareFeed.Published >= publishDate)
                            {
                                SendEvent(DownloadResourceUpdateTarget.Share, ResourceUpdatingStatus.CheckFeedEnd);
                                return;
                            }
                        }
                    }
                    SendEvent(DownloadResourceUpdateTarget.Share, ResourceUpdatingStatus.CheckFeedEnd);
                    SendEvent(DownloadResourceUpdateTarget.Share, ResourceUpdatingStatus.TransactionStart);

                    using (ResouceTransaction tran = new ResouceTransaction(_info.ShareLockPath))
                    {
                        // Published keeps the web date, Updated records when this download ran,
                        // and Link names the dated folder built from the publish date.
                        var newFeed = new ResourceFeed()
                        {
                            Published = publishDate.Value,
                            Updated = DateTime.Now,
                            Link = DateTimeUtility.GetSimpleDateTimeString(publishDate.Value),
                            Title = _info.Title,
                        };

                        var shareUpdateTime = Path.Combine(_info.ShareRootFolder, newFeed.Link);
                        if (!Directory.Exists(shareUpdateTime) || updateMode == DownloadResourceUpdateMode.Force)
                        {
                            SendEvent(DownloadResourceUpdateTarget.Share, ResourceUpdatingStatus.UpdateStart);
                            // The payload is downloaded to the temp file first, then copied into
                            // the shared folder through a transact stream in Overwrite mode.
                            webres.DownloadResource(src);

                            using (Stream srcStream = IOUtils.GetInputStream(src))
                            using (Stream dstStream = IOUtils.OpenTransactStream(Path.Combine(shareUpdateTime, _info.ShareFileName), IOUtils.TransactStreamMode.Overwrite))
                            {
                                IOUtils.CopyStream(srcStream, dstStream);
                            }

                            //拡張情報
                            if (_info.ResourceType == DownloadResourceType.LegalNews)
                            {
                                newFeed.ExistUserID = ((WebResourceLegalNews)webres).ExistUserID;
                            }
                            else if (_info.ResourceType == DownloadResourceType.LegalPatch)
                            {
                                ((WebResourceLegalPatch)webres).PatchEntry.SaveTo(Path.Combine(shareUpdateTime, "Patch.xml"));
                            }

                            // The feed is saved only after the payload and Patch.xml are written,
                            // so the saved feed names a folder that already holds its file.
                            newFeed.SaveTo(_info.ShareFeedPath);

                            if (_info.ResourceType == DownloadResourceType.Yoshiki)
                            {
                                // bunrui.xml sits at the shared root rather than in the dated
                                // folder; failures writing it are ignored.
                                try{
                                    ((WebResourceYoshiki)webres).SaveBunrui(Path.Combine(_info.ShareRootFolder, "bunrui.xml"));
                                }
                                catch{}
                            }
                            

                            //古いフォルダを削除
                            if (shareFeed.Loaded && shareFeed.Link.ToLower() != newFeed.Link.ToLower())
                            {
                                try
                                {
                                    foreach (var di in Directory.GetDirectories(_info.ShareRootFolder))
                                    {
                                        var linkName = Path.GetFileName(di).ToLower();
                                        if (linkName != shareFeed.Link.ToLower() && linkName != newFeed.Link.ToLower())
                                        {
                                            Directory.Delete(di, true);
                                        }
                                    }
                                }
                                catch { }
                            }

                            SendEvent(DownloadResourceUpdateTarget.Share, ResourceUpdatingStatus.UpdateEnd);
                        }
                    }//using tran
                    SendEvent(DownloadResourceUpdateTarget.Share, ResourceUpdatingStatus.TransactionEnd);
                }//using

            }
            catch
            {
                // Rethrows unchanged so the finally block can delete the temp file without
                // altering the exception.
                throw;
            }
            finally
            {
                if (File.Exists(src))
                    File.Delete(src);
            }
        }

        /// <summary>
        /// 書式のデータを解凍する
        /// </summary>
        /// <param name="src">展開するZIPパス</param>
        /// <param name="dst">展開するフォルダパス</param>
        /// <param name="select">必要な書式を抽出するならTrue</param>
        public static void ExtractYoushiki(string src, string dst, bool select)
        {
            // Subfolder names kept under 様式/不動産 when select is true; the comparison is exact and
            // case-sensitive.
            var select_folders = new List<string>()
                         {
                            "HM0500000100001",
                            "HM0501100110001",
                            "HM0501100130001",
                            "HM0501199910001",
                            "HM0501199930001",
                            "HM0501200110001",
                            "HM0501200130001",
                            "HM0502100110001",
                            "HM0502200100001",
                            "HM0503000100001",
                            "HM0504000100001",
                            "HM0504000200001",
                            "HM0504000300001",
                            "HM0505000100001",
                            "HM0505000200001",
                            "HM0505099900001",
                            "HM0506000100001",
                            "HM0507000100001",
                            "HM0501250110001",
                            "HM0502250100001"
                         };

            Directory.CreateDirectory(dst);
            try
            {
                // Zip errors are wrapped in an exception with the original as its inner exception.
                ZipUtil.ExtractZipAll(src, dst);
            }
            catch (Exception ex)
            {
                throw new Exception("様式のZip解凍が失敗しました", ex);
            }

            // Normalizes the layout. If the zip has no 様式 folder but has 不動産 at the top, every
            // top-level folder is moved under a new 様式 folder; top-level files stay where they
            // are. Any other layout throws.
            if (!Directory.Exists(Path.Combine(dst, "様式")))
            {
                if (Directory.Exists(Path.Combine(dst, "不動産")))
                {
                    Directory.CreateDirectory(Path.Combine(dst, "様式"));
                    string childPath;
                    foreach (var child in Directory.GetDirectories(dst))
                    {
                        if (Path.GetFileName(child) != "様式")
                        {
                            childPath = Path.Combine(dst, "様式");
                            childPath = Path.Combine(childPath, Path.GetFileName(child));
                            Directory.Move(child, childPath);
                        }
                    }
                }
                else
                {
                    throw new Exception("ダウンロードした様式の構造が不正です");
                }
            }

            //書式をチェックして、あるなら保存
            if (select)
            {
                //書式フォルダ以外を削除
                string childPath;
                // Deletes every folder under 様式/不動産 not in select_folders. Failed deletes are
                // ignored, and GetDirectories throws if 様式 exists without 不動産.
                foreach (var child in Directory.GetDirectories(Path.Combine(dst, "様式", "不動産")))
                {
                    childPath = Path.GetFileName(child);
                    if (!select_folders.Contains(childPath))
                    {
                        try
                        {
                            Directory.Delete(child, true);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// 更新状況を通知する
        /// </summary>
        /// <param name="updateTarget"></param>
        /// <param name="updateStatus"></param>
        private void SendEvent(DownloadResourceUpdateTarget updateTarget, ResourceUpdatingStatus updateStatus, string message)
        {
            // Raised only when a handler is attached. The handler receives the resource info, the
            // target (Local or Share), the status and the message.
            if (this.OnResourceUpdateEngine != null)
                this.OnResourceUpdateEngine(_info, updateTarget, updateStatus, message);
        }

        private void SendEvent(DownloadResourceUpdateTarget updateTarget, ResourceUpdatingStatus updateStatus)
        {
            // Progress events from the update methods carry an empty message.
            SendEvent(updateTarget, updateStatus, string.Empty);
        }

        /// <summary>
        /// テンポラリファイルの名前を返す
        /// </summary>
        /// <returns></returns>
        private static string GetTempFile()
        {
            // Temp files go in a Legal subfolder of the system temp folder, created on demand.
            // Only a GUID-named path is returned; no file is created.
            var path = Path.Combine(Path.GetTempPath(), "Legal");
            //一時用フォルダがなければ作成
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return Path.Combine(path, Guid.NewGuid().ToString());
        }

        /// <summary>
        /// A public delegate field, so callers attach handlers directly; it is invoked
        /// synchronously on the thread running the update.
        /// </summary>
        public ResourceUpdateEngineHandler OnResourceUpdateEngine;
    }

    
}
