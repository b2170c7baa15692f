/*
 * Caches one ResourceInfo per resource type and a Bunrui XML document in a single shared instance,
 * and resolves local folders for downloaded resources. Folder lookups first call
 * UpdateLocalResouce, which compares the share feed with the local feed. When an update is needed,
 * it writes an UpdateRequestSession file and runs LTokinetDownloader.exe from this assembly's
 * folder. The template-version lookup reloads the Bunrui XML through WebResourceYoshiki when
 * nothing is cached or the cache is over ten minutes old. GetLastestYoshikiFolder maps a procedure
 * ID prefix to a category subfolder and, if that folder is missing locally, extracts it from the
 * share folder's archive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Windows.Forms;
using Legal.G2Bridge.Tokinet.DataModel.DownloadResource;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    /// <summary>
    /// BunrovuXMLをキャッシュするために使用
    /// </summary>
    public class ResourceUpdateManager
    {
        /// <summary>
        /// シングルトン
        /// </summary>
        private static ResourceUpdateManager _instance;

        /// <summary>
        /// BunruiXMLをキャッシュ
        /// </summary>
        private XmlDocument docBunrui = null;

        /// <summary>
        /// リソース情報
        /// </summary>
        private Dictionary<DownloadResourceType, ResourceInfo> _infos = new Dictionary<DownloadResourceType,ResourceInfo>();

        /// <summary>
        /// BunruiXMLを最後に取得した日時
        /// </summary>
        private DateTime last_got_time = DateTime.MinValue;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private ResourceUpdateManager()
        {

        }

        public static ResourceUpdateManager Instance
        {
            get
            {
                // The instance is created on first access and the same object is returned to every
                // later caller.
                if (_instance == null)
                {
                    _instance = new ResourceUpdateManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// リソース情報取得
        /// </summary>
        /// <param name="resourceType"></param>
        /// <returns></returns>
        public ResourceInfo GetResouceInfo(DownloadResourceType resourceType)
        {
            // ResourceInfo.Create runs at most once per type here; later calls return the cached
            // object, so its feeds and folders are shared by all callers of this manager.
            if (!_infos.Keys.Contains(resourceType))
            {
                _infos[resourceType] = ResourceInfo.Create(resourceType);
            }
            return _infos[resourceType];
        }
        /// <summary>
        /// 利用するリソースタイプを取得
        /// </summary>
        /// <param name="kubun"></param>
        /// <returns></returns>
        public static DownloadResourceType GetResourceType(TokishoSiteSetKubun kubun)
        {
            // Each site kubun maps to the Site resource type of the same name; any other value
            // throws.
            switch (kubun)
            {
                case TokishoSiteSetKubun.Fudosan:
                    return DownloadResourceType.SiteFudosan;
                case TokishoSiteSetKubun.Shogyo:
                    return DownloadResourceType.SiteShogyo;
                case TokishoSiteSetKubun.Chizu:
                    return DownloadResourceType.SiteChizu;
                case TokishoSiteSetKubun.Zumen:
                    return DownloadResourceType.SiteZumen;
                case TokishoSiteSetKubun.ShogyoOtsugo:
                    return DownloadResourceType.SiteShogyoOtsugo;
                case TokishoSiteSetKubun.Kyoutaku:
                    return DownloadResourceType.SiteKyoutaku;
                default:
                    throw new Exception("指定の区分のURIは未定義です");
            }
        }
        /// <summary>
        /// Bunrui.xmlから指定した手続のテンプレートバージョンを取得する
        /// </summary>
        public string GetLatestTemplateVersionByTetsuzukiID(string tetsuzukiID)
        {
            // 前回読み込み時間から10分経過した場合
            if (docBunrui == null || DateTime.Now > last_got_time.AddMinutes(10.0))
            {
                // Clearing first means that if LoadBunrui throws, docBunrui stays null and
                // last_got_time is unchanged, so the next call tries the load again.
                docBunrui = null;
                var resourcec = new WebResourceYoshiki(GetResouceInfo(DownloadResourceType.Yoshiki));
                docBunrui = resourcec.LoadBunrui();
                // The timestamp is taken after loading finishes; e.g. a load finishing at 10:00 is
                // reused by calls up to 10:10, and the first call after that reloads.
                last_got_time = DateTime.Now;
            }
            // Selects the テンプレートバージョン attribute of the 様式 element whose ID attribute equals
            // tetsuzukiID, inserted as-is between double quotes.
            string xpath = "//様式[@ID=\"" + tetsuzukiID + "\"]/@テンプレートバージョン";
            var node = docBunrui.SelectSingleNode(xpath);
            // If no 様式 matches, SelectSingleNode returns null and this line throws a
            // NullReferenceException.
            return node.InnerText;
        }

        /// <summary>
        /// 指定したリソースの最新版フォルダを取得する。必要に応じて最新版リソースをダウンロードする
        /// </summary>
        /// <param name="resourceType"></param>
        /// <returns></returns>
        public string GetLastestResouceFolder(DownloadResourceType resourceType)
        {
            // Compare mode lets UpdateLocalResouce skip the downloader when the local copy is
            // current; the folder is read afterwards so it reflects any update just made.
            UpdateLocalResouce(resourceType, DownloadResourceUpdateMode.Compare);
            return GetResouceInfo(resourceType).CurrentLocalResouceFolder;
        }
        /// <summary>
        /// 様式の最新版本体が置いてあるフォルダを取得する
        /// </summary>
        /// <param name="tetsuzukiID"></param>
        /// <returns></returns>
        public string GetLastestYoshikiFolder(string tetsuzukiID)
        {
            string bunrui = string.Empty;

            // Prefixes are checked in order, ignoring case; e.g. "hm06..." maps to 商業・法人, while an
            // ID such as "HM11..." matches no branch and throws.
            if (tetsuzukiID.StartsWith("HM05", StringComparison.OrdinalIgnoreCase))
            {
                bunrui = "不動産";
            }
            else if (tetsuzukiID.StartsWith("HM06", StringComparison.OrdinalIgnoreCase))
            {
                bunrui = "商業・法人";
            }
            else if (tetsuzukiID.StartsWith("HM07", StringComparison.OrdinalIgnoreCase))
            {
                bunrui = "成年後見";
            }
            else if (tetsuzukiID.StartsWith("HM08", StringComparison.OrdinalIgnoreCase))
            {
                bunrui = "債権";
            }
            else if (tetsuzukiID.StartsWith("HM09", StringComparison.OrdinalIgnoreCase))
            {
                bunrui = "供託";
            }
            else if (tetsuzukiID.StartsWith("HM10", StringComparison.OrdinalIgnoreCase))
            {
                bunrui = "電子公証";
            }
            else if (tetsuzukiID.StartsWith("HM12", StringComparison.OrdinalIgnoreCase))
            {
                bunrui = "動産";
            }
            else if (tetsuzukiID.StartsWith("信託目録", StringComparison.OrdinalIgnoreCase))
            {
                bunrui = "目録";
            }
            else
            {
                throw new Exception("未知の手続が指定されています");
            }

            // Gives <Yoshiki folder>\様式\<category>\<tetsuzukiID>; getting the Yoshiki folder may
            // itself run and wait for the downloader.
            string folder = Path.Combine(GetLastestResouceFolder(DownloadResourceType.Yoshiki), "様式", bunrui, tetsuzukiID);

            // 様式のローカルが存在しない場合、ここで明示的に共有フォルダから取ってきてしまう
            if (!Directory.Exists(folder))
            {
                var feed = this.GetResouceInfo(DownloadResourceType.Yoshiki);
                // Uses the first file found in the share feed's link folder under the share root;
                // First throws InvalidOperationException if that folder holds no files.
                string localfile = Directory.GetFiles(Path.Combine(feed.ShareRootFolder, feed.ShareFeed.Link)).First();

                // 作業動作のため一時ファイルにコピーしておく
                string localfile1 = GetTempFile();
                // Both paths are fresh GUID names under the temp folder that do not exist yet:
                // localfile1 receives the copied archive and dir is the extraction target.
                string dir = GetTempFile();
                try
                {
                    // 共有フォルダからファイルをコピー
                    File.Copy(localfile, localfile1);

                    // ファイルを解凍
                    ResourceUpdateEngine.ExtractYoushiki(localfile1, dir, false);
                    var sourceFolder = Path.Combine(dir, "様式", bunrui, tetsuzukiID);
                    // If the archive has no folder for this ID, nothing is moved and the returned
                    // path still does not exist.
                    if (Directory.Exists(sourceFolder))
                    {
                        // The extracted folder is moved into place rather than copied, so only the
                        // rest of the extraction tree is left for cleanup.
                        Directory.Move(sourceFolder, folder);
                    }
                }
                finally
                {
                    // かたずける
                    if (File.Exists(localfile1))
                    {
                        // The finally block runs even when the copy, extraction or move fails,
                        // removing the copied archive and the entire extraction tree.
                        File.Delete(localfile1);
                    }
                    if (Directory.Exists(dir))
                    {
                        Directory.Delete(dir, true);
                    }
                }
            }
            return folder;
        }

        /// <summary>
        /// 最新版がローカルにダウンロードされるまで待つ
        /// </summary>
        /// <param name="resourceType"></param>
        /// <param name="mode"></param>
        private void UpdateLocalResouce(DownloadResourceType resourceType, DownloadResourceUpdateMode mode)
        {
            // Local is the default; ShareLocal is used only when the share feed failed to load.
            DownloadResourceUpdateTarget target = DownloadResourceUpdateTarget.Local;
            var feed = GetResouceInfo(resourceType).ShareFeed;
            if (!feed.Loaded)
            {
                // 共有フォルダ再読み込みに失敗していた場合→共有フォルダからローカルにロードしてみる
                if (resourceType == DownloadResourceType.FenrobexNews)
                {
                    // 法務局ニュースだけは終了してよい
                    return;
                }
                // Without a loaded share feed, FenrobexNews returns with no update, while every
                // other type asks the downloader to load from the share folder into local.
                target = DownloadResourceUpdateTarget.ShareLocal;
            }
            else if (mode == DownloadResourceUpdateMode.Compare)
            {
                // 更新チェックの場合、2回以上の共有フォルダアクセスは行わない
                var localfeed = GetResouceInfo(resourceType).LocalFeed;
                // Skips the downloader when the local feed loaded and its Updated is not older
                // than the share feed's; e.g. equal timestamps start no process. Modes other than
                // Compare always continue.
                if (localfeed.Loaded && localfeed.Updated >= feed.Updated)
                {
                    return;
                }
            }
            // Wraps the single type in an array for the batch update method.
            UpdateResouces(new List<DownloadResourceType>() { resourceType }.ToArray(), target, mode);
        }

        /// <summary>
        /// リソースを更新する
        /// </summary>
        /// <param name="resourceTypes"></param>
        /// <param name="target"></param>
        /// <param name="mode"></param>
        private void UpdateResouces(DownloadResourceType[] resourceTypes, DownloadResourceUpdateTarget target, DownloadResourceUpdateMode mode)
        {
            string saveFile = GetTempFile();
            // Session file auto-deletion is turned on and no exit handler is attached, since this
            // method waits for the result itself.
            Process process = ExecuteUpdateProcess(saveFile, resourceTypes, target, mode, IntPtr.Zero, true, null);

            // Blocks the calling thread until the downloader exits; the session file is then
            // removed if it is still there.
            process.WaitForExit();
            if (File.Exists(saveFile))
            {
                File.Delete(saveFile);
            }
        }

        /// <summary>
        /// リソースを更新する(ダウンロードプロセスが終了次第ターゲットの処理を実行)
        /// </summary>
        /// <param name="resourceTypes"></param>
        /// <param name="target"></param>
        /// <param name="mode"></param>
        /// <param name="hWnd"></param>
        /// <param name="exitHandler"></param>
        public void UpdateResouces(DownloadResourceType[] resourceTypes, DownloadResourceUpdateTarget target, DownloadResourceUpdateMode mode, EventHandler exitHandler, string resultfile, IntPtr hWnd)
        {
            bool autoDelete = false;
            // With no result file, a temporary path is generated and marked for auto-deletion; a
            // caller-supplied file is kept. This overload returns at once, and exitHandler runs
            // when the process exits.
            if (string.IsNullOrEmpty(resultfile))
            {
                resultfile = GetTempFile();
                autoDelete = true;
            }
            ExecuteUpdateProcess(resultfile, resourceTypes, target, mode, hWnd, autoDelete, exitHandler);
        }

        private Process ExecuteUpdateProcess(string savepath, DownloadResourceType[] resourceTypes, DownloadResourceUpdateTarget target, DownloadResourceUpdateMode mode, IntPtr hWnd, bool autoDelete, EventHandler exitHandler)
        {
            var session = new UpdateRequestSession();
            // The flag and window handle are stored in the session file for the downloader to
            // read.
            session.AutoDeleteSessionFile = autoDelete;
            session.ParentWindowHandle = hWnd;

            foreach (var resType in resourceTypes)
            {
                session.Requests.Add(new UpdateRequest()
                {
                    ResourceType = resType,
                    UpdateTarget = target,
                    UpdateMode = mode,
                });
            }
            // The session is saved before the process starts, because the downloader reads it
            // through the /SessionFile argument.
            session.Save(savepath);

            // プロセスをキック
            System.Reflection.Assembly asem = System.Reflection.Assembly.GetExecutingAssembly();
            string dllfile = asem.Location;
            // The downloader must sit in the same folder as the executing assembly.
            string execFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(dllfile), "LTokinetDownloader.exe");
            // E.g. /Action=更新 /SessionFile="C:\...\Legal\<guid>"; the quotes keep a path with
            // spaces as one argument.
            string args = "/Action=" + "更新" + " /SessionFile=\"" + savepath + "\"";
            Process p = new Process();
            p.StartInfo.Arguments = args;
            p.StartInfo.FileName = execFile;
            if (exitHandler != null)
            {
                // Exited is raised only when EnableRaisingEvents is true, so it is set together
                // with the handler.
                p.EnableRaisingEvents = true;
                p.Exited += exitHandler;
            }
            p.Start();
            return p;
        }

        private static string GetTempFile()
        {
            // Every temporary session file and work folder lives under a Legal subfolder of the
            // system temp path, created here if missing.
            string basedir = Path.Combine(Path.GetTempPath(), "Legal");
            if (!Directory.Exists(basedir)) Directory.CreateDirectory(basedir);

            // Returns only a unique GUID-named path; neither a file nor a folder is created at it.
            return Path.Combine(basedir, Guid.NewGuid().ToString());
        }
    }
}
