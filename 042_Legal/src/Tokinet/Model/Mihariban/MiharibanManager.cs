/*
 * A single process-wide manager for the watch feature. It decides whether to start the external
 * status-check program and which web resources to download, and it reports which of processing
 * status, important news and Legal news hold items newer than the user last confirmed. Cache,
 * options, processing status and both feeds are loaded lazily on first property access.
 * RefreshInfo, RefreshInfoOther and MiharibanOptionRefresh null these fields so the next access
 * reloads them from disk. Confirmed and the Kakuninbi setters only move cached dates forward and
 * then save. When work is skipped, the exit handlers given to RefreshWebInfo,
 * RunFenrobexShorijokyo and DoWebInfoSonota are invoked at once with null arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalsaLia.Util.IO;
using System.Xml.Linq;
using System.IO;
using Legal.G2Bridge.Tokinet.DataModel.Mihariban;
using Legal.G2Bridge.Tokinet.DataModel.DownloadResource;
using Legal.G2Bridge.G2ENV;
using System.Diagnostics;
using System.Reflection;
using Legal.G2Bridge.Tokinet.DataModel;
using System.Windows.Forms;

namespace Legal.Tokinet.Model.Mihariban
{
    /// <summary>
    /// 見張り番管理クラス
    /// </summary>
    public class MiharibanManager
    {
        #region メンバ
        /// <summary>
        /// 自身インスタンス
        /// </summary>
        private static MiharibanManager instance;
        /// <summary>
        /// Lazily created by the Cache property; null means the next access rebuilds it from the
        /// cache file.
        /// </summary>
        private MiharibanCache _cache;
        private MiharibanOption _miharibanOption;
        private ShoriJokyoGuard _syoriJokyo;
        private FenrobexNewsFeed _juyoOsirase;
        private LegalNewsFeed _legalNews;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// オブジェクトを生成する
        /// </summary>
        private MiharibanManager()
            : base()
        {
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 見張り番管理クラスのインスタンスを取得する
        /// </summary>
        public static MiharibanManager Instance
        {
            get
            {
                // Created on first access and then kept for the life of the process; the
                // constructor is private, so this is the only way to get a manager.
                if (MiharibanManager.instance == null)
                {
                    MiharibanManager.instance = new MiharibanManager();
                }
                return MiharibanManager.instance;
            }
        }
        /// <summary>
        /// 見張り番キャッシュ情報を取得する
        /// </summary>
        private MiharibanCache Cache
        {
            get
            {
                if (this._cache == null)
                {
                    this._cache = new MiharibanCache();
                    // Loading right after creation means a missing or unreadable cache file still
                    // yields an object whose dates are all DateTime.MinValue.
                    this._cache.Load();
                }
                return this._cache;
            }
        }
        /// <summary>
        /// 見張り番が停止中か取得する
        /// </summary>
        public bool IsStop { get; set; }
        /// <summary>
        /// 見張り番であるかとれる物件の一覧を設定する
        /// </summary>
        /// <param name="shinseiBangous">物件番号の配列</param>
        public static void SetConnectionData(string[] shinseiBangous)
        {
            // Rewrites the connection file as MiharibanConnection with one Connection element per
            // number in its ShinseiBangou attribute; null or empty entries are skipped, so an
            // empty array writes a root with no children.
            string filepath = G2ConnectionPath.MiharibanConnectPath;

            // 接続情報の書込
            using (TextWriter output = new StreamWriter(IOUtils.GetOutputStream(filepath)))
            {
                XElement root = new XElement("MiharibanConnection");
                foreach (string shinseiBangou in shinseiBangous)
                {
                    if (!string.IsNullOrEmpty(shinseiBangou))
                    {
                        root.Add(new XElement("Connection",
                            new XAttribute("ShinseiBangou", shinseiBangou)));
                    }
                }
                root.Save(output);
            }
        }

        #endregion

        #region 見張り番オプション情報管理
        /// <summary>
        /// Drops the cached options so the next MiharibanOption access reloads them from storage.
        /// </summary>
        public void MiharibanOptionRefresh()
        {
            this._miharibanOption = null;
        }

        /// <summary>
        /// 見張り番オプション情報を取得する
        /// </summary>
        public MiharibanOption MiharibanOption
        {
            get
            {
                if (this._miharibanOption == null)
                {
                    this._miharibanOption = new MiharibanOption();
                    this._miharibanOption.Load();
                }
                return this._miharibanOption;
            }
        }
        /// <summary>
        /// Web情報を更新する（前回の結果ファイルを破棄して処理を続行）
        /// </summary>
        /// <param name="ExitProcessHandler">終了ハンドラ</param>
        public void RefreshWebInfo(EventHandler ExitProcessHandler)
        {
            // Web情報取得
            bool run = true;

            // When online use is disabled, neither the stop flag nor the option is consulted.
            if (LglTopicsService.Instance.IsNoUseFenrobexOnline)
            {
                run = false;
            }
            else
            {

                if (this.IsStop)
                {
                    run = false;
                }

                // お試し情報が存在しなくて、WEB情報取得オプションがOFFだったら、
                // 初めから更新を行わないことにする
                if (!DemoSetting.IsExistTokinetDemoSetting && !this.MiharibanOption.WebCheck)
                {
                    run = false;
                }
            }

            // Either way the handler is called once: directly here when nothing runs, or through
            // RunFenrobexShorijokyo. A demo setting allows the run even when WebCheck is off.
            if (run)
            {
                // The Interval option must parse as a TimeSpan, for example "00:30:00" for thirty
                // minutes; a malformed value throws here before any process starts, and the
                // handler is then not called.
                TimeSpan interval = TimeSpan.Parse(this.MiharibanOption.Interval);
                RunFenrobexShorijokyo(interval, ExitProcessHandler);
            }
            else
            {
                if (ExitProcessHandler != null)
                {
                    ExitProcessHandler(null, null);
                }
            }
        }
        /// <summary>
        /// 法務局処理状況確認プロセスを起動する
        /// </summary>
        /// <param name="interval">次回処理までのインターバル</param>
        /// <param name="ExitProcessHandler">終了ハンドラ</param>
        public void RunFenrobexShorijokyo(TimeSpan? interval, EventHandler ExitProcessHandler)
        {
            // The checks run in order and the first blocking condition wins: online disabled,
            // backup lock, maintenance lock, then the working-hours rules, which apply only when
            // no demo setting exists.
            bool run = true;

            if (LglTopicsService.Instance.IsNoUseFenrobexOnline)
            {
                // No Use FenrobexJokyo
                run = false;
            }
            else if (this.IsBackupExecuting())
            {
                // バックアップとかち合った場合は、処理を行わない
                run = false;
            }
            else if (this.IsMaintenanceExecuting())
            {
                // メンテナンスモードとかち合った場合は、処理を行わない
                run = false;
            }
            else if (!DemoSetting.IsExistTokinetDemoSetting)
            {
                var datetime = DateTime.Now;
                var wd = datetime.DayOfWeek;
                if (wd == DayOfWeek.Sunday || wd == DayOfWeek.Saturday)
                {
                    // お試し作業中ではない場合は、日曜日・土曜日は処理を行わない
                    run = false;
                }
                // Local time as an HHmm integer: 08:29 gives 829 and is skipped, 20:59 gives 2059
                // and runs, 21:00 gives 2100 and is skipped.
                int time = int.Parse(datetime.ToString("HHmm"));

                if (run)
                {
                    if (time < 830 || 2100 <= time)
                    {
                        // お試し作業中ではない場合は、始業時間前・終業時間後は処理を行わない
                        run = false;
                    }
                }
            }

            if (run)
            {
                var assembly = Assembly.GetExecutingAssembly();
                var filepath = assembly.Location;
                // The helper program is expected in the same folder as this assembly.
                var progpath = Path.Combine(Path.GetDirectoryName(filepath), "LTokinetShoriJokyo.exe");

                Process process = new Process();
                // Quoting keeps paths that contain spaces intact as a single file name.
                process.StartInfo.FileName = "\"" + progpath + "\"";
                if (interval != null)
                {
                    // TimeSpan.ToString uses the constant format, so thirty minutes becomes
                    // "/Interval=00:30:00"; with a null interval the arguments hold only the watch
                    // flag.
                    process.StartInfo.Arguments = "/Interval=" + interval.Value.ToString();
                }

                // 見張り番であることを伝える
                process.StartInfo.Arguments += " /Mihariban=True";

                if (ExitProcessHandler != null)
                {
                    // Exited fires only when EnableRaisingEvents is set, and it is raised on a
                    // thread-pool thread unless a SynchronizingObject is assigned; without a
                    // handler the process is started and nothing waits for it.
                    process.EnableRaisingEvents = true;
                    process.Exited += ExitProcessHandler;
                }
                process.Start();
            }
            else
            {
                if (ExitProcessHandler != null)
                {
                    ExitProcessHandler(null, null);
                }
            }
        }
        /// <summary>
        /// バックアップが実行中であるか取得する
        /// </summary>
        private bool IsBackupExecuting()
        {
            // The lock file alone is not enough: if it exists but can be opened, the backup is
            // treated as finished. Any failure to open it, including access denied, counts as a
            // running backup.
            if (File.Exists(G2ConnectionPath.BackupLockFilePath))
            {
                try
                {
                    //バックアップ排他ファイルを取得できるか検査して正常バックアップを判定
                    using (FileStream fs = File.Open(G2ConnectionPath.BackupLockFilePath, FileMode.Open))
                    {
                        //ファイルロックが掛かっていないためバックアップ中ではない
                        return false;
                    }
                }
                catch { }
                //ファイルロックが掛かっているためバックアップ中
                return true;
            }
            return false;
        }
        /// <summary>
        /// メンテナンスが実行中であるか取得する
        /// </summary>
        private bool IsMaintenanceExecuting()
        {
            // Same rule as IsBackupExecuting, applied to the maintenance lock file.
            if (File.Exists(G2ConnectionPath.MaintenanceLockFilePath))
            {
                try
                {
                    //メンテナンス排他ファイルを取得できるか検査してメンテナンス中かを判定
                    using (FileStream fs = File.Open(G2ConnectionPath.MaintenanceLockFilePath, FileMode.Open))
                    {
                        //ファイルロックが掛かっていないためメンテナンス中ではない
                        return false;
                    }
                }
                catch { }
                //ファイルロックが掛かっているためメンテナンス中
                return true;
            }
            return false;
        }
        /// <summary>
        /// 見張り番が動作可能なバージョンのツールであるかを判定する
        /// </summary>
        public bool IsAppVersionOK
        {
            get
            {
                // With online use disabled the version is not checked at all.
                if (LglTopicsService.Instance.IsNoUseFenrobexOnline)
                {
                    return true;
                }

                var appId = LglTopicsService.Instance.AppID;
                // new Version throws on a null or malformed string; "9.01.00" parses as 9.1.0.
                var psver = new Version(LglTopicsService.Instance.PSVersion);
                //見張り番が動作可能な最低バージョン
                Version limitPver = null;
                // Only the two listed application IDs have a minimum; any other ID yields false.
                // For QUABEVIK, PSVersion 9.01.00 passes against 9.0.0 and 8.99.00 fails.
                switch (appId)
                {
                    case "QUABEVIK":
                        limitPver = new Version("9.00.00");
                        break;
                    case "AKIRA":
                        limitPver = new Version("7.00.00");
                        break;
                }

                //どの最低バージョンでもない
                if (limitPver == null)
                {
                    return false;
                }

                return psver >= limitPver;
            }
        }
        #endregion

        #region WEB情報取得管理
        /// <summary>
        /// 重要お知らせ・不動産情報をダウンロードする（その他のもの
        /// </summary>
        /// <param name="exitProcessHandler">IEventHandler</param>
        /// <param name="resultfile">結果ファイルパス</param>
        /// <param name="patch">パッチがある場合はtrue</param>
        /// <param name="hWnd">WINDOWハンドル</param>
        public void DoWebInfoSonota(EventHandler exitProcessHandler, string resultfile, bool patch, IntPtr hWnd)
        {
            // バックアップ確認
            if (IsBackupExecuting())
            {
                // During a backup or maintenance nothing is downloaded and the handler runs at
                // once.
                if (exitProcessHandler != null)
                {
                    exitProcessHandler(null, null);
                }
            }
            // メンテナンス確認
            else if (IsMaintenanceExecuting())
            {
                if (exitProcessHandler != null)
                {
                    exitProcessHandler(null, null);
                }
            }
            else
            {
                // Builds the resource list. With online use disabled it can end up holding only
                // LegalPatch and LegalNews, or nothing at all. The WebCheck option then selects
                // the ShareLocal update target instead of Local, and Compare mode is used either
                // way.
                List<DownloadResourceType> resourceType = new List<DownloadResourceType>();
                if (!LglTopicsService.Instance.IsNoUseFenrobexOnline)
                {
                    //次に重要お知らせと、各お知らせのダウンロード確認を行う
                    resourceType.Add(DownloadResourceType.Yoshiki);
                    resourceType.Add(DownloadResourceType.SiteFudosan);
                    resourceType.Add(DownloadResourceType.SiteShogyo);
                    resourceType.Add(DownloadResourceType.SiteChizu);
                    resourceType.Add(DownloadResourceType.SiteZumen);
                    resourceType.Add(DownloadResourceType.SiteShogyoOtsugo);
                    resourceType.Add(DownloadResourceType.FenrobexNews);
                    resourceType.Add(DownloadResourceType.KoshoList);
                    resourceType.Add(DownloadResourceType.SiteKyoutaku);
                    resourceType.Add(DownloadResourceType.ServiceCenter);
                }


                // パッチがある(見張り番から起動の時）場合は、
                if (patch)
                {
                    // LegalPatch is requested only when the caller passes patch as true.
                    resourceType.Add(DownloadResourceType.LegalPatch);
                }

                if (!LglTopicsService.Instance.IsNikon)
                {
                    resourceType.Add(DownloadResourceType.LegalNews);
                }

                // 見張り番WEB情報取得
                if (this.MiharibanOption.WebCheck)
                {
                    // 見張り番WEB情報取得オプションチェックありの場合
                    ResourceUpdateManager.Instance.UpdateResouces(resourceType.ToArray(), DownloadResourceUpdateTarget.ShareLocal,
                        DownloadResourceUpdateMode.Compare,
                        exitProcessHandler, resultfile,
                        hWnd);
                }
                else
                {
                    // 見張り番WEB情報取得オプションチェックなしの場合
                    ResourceUpdateManager.Instance.UpdateResouces(resourceType.ToArray(), DownloadResourceUpdateTarget.Local,
                        DownloadResourceUpdateMode.Compare,
                        exitProcessHandler, resultfile,
                        hWnd);
                }
            }
        }
        #endregion

        #region 確認情報管理
        /// <summary>
        /// 確認情報を更新する
        /// </summary>
        public void RefreshInfo()
        {
            // Also drops the processing status, which RefreshInfoOther keeps; setting _cache to
            // null twice does no harm.
            this._cache = null;
            this._syoriJokyo = null;
            RefreshInfoOther();
        }
        /// <summary>
        /// その他の確認情報を更新する
        /// </summary>
        public void RefreshInfoOther()
        {
            this._cache = null;
            this._juyoOsirase = null;
            this._legalNews = null;
        }
        /// <summary>
        /// 指定の確認種別が未確認であるかを取得する
        /// </summary>
        /// <param name="type">確認種別</param>
        public bool GetConfirmStatus(MiharibanConfirmType type)
        {
            // True means the type has something the user has not yet confirmed; Ishikakunin and
            // any other value give false.
            bool isConfirmed = false;

            switch (type)
            {
                case MiharibanConfirmType.Syorijokyo:
                    if (this.GetConfirmnSyorijokyoCount().Count > 0)
                    {
                        isConfirmed = true;
                    }
                    break;
                case MiharibanConfirmType.JuyoOsirase:
                    // An empty or unloaded feed reports DateTime.MinValue, which never exceeds the
                    // cached date, so this stays false.
                    if (this.JuyoOsirase.SaishuKoshinNichiji > this.Cache.FenrobexNewsKakuninbi)
                    {
                        isConfirmed = true;
                    }
                    break;
                case MiharibanConfirmType.LegalNews:
                    if (this.LegalNews.SaishuKoshinNichiji > this.Cache.LegalNewsKakuninbi)
                    {
                        isConfirmed = true;
                    }
                    break;
            }

            return isConfirmed;
        }
        /// <summary>
        /// 確認する処理状況情報を取得する
        /// </summary>
        public Dictionary<string, int> GetConfirmnSyorijokyoCount()
        {
            // Maps each application number to the highest status among its entries that qualify.
            // An entry qualifies if its check time is later than the cached confirmation date, it
            // matches this machine's name (case-insensitive) when ClientOnly is on, and the option
            // accepts its status. Two entries for one number with statuses 3 and 5 give 5.
            Dictionary<string, int> results = new Dictionary<string, int>();

            foreach (AnkenShoriJokyoGuard anken in this.SyoriJokyo.ShoriJokyos)
            {
                bool isConfirm = false;
                // An entry with no check time is never counted.
                if (anken.kakuninNichiji != null)
                {
                    //物件毎の確認日時が見張り番の確認日時より新しい場合
                    if (anken.kakuninNichiji.Value > this.Cache.SyorijokyoKakuninbi)
                    {
                        //クライアント監視オプションがONの場合
                        if (MiharibanOption.ClientOnly)
                        {
                            //クライアント名と自マシン名がマッチしていれば
                            if (anken.Client.ToUpper() == System.Environment.MachineName.ToUpper())
                            {
                                isConfirm = true;
                            }
                        }
                        else
                        {
                            //クライアント監視オプションがOFFなら
                            isConfirm = true;
                        }
                    }
                }
                if (isConfirm && MiharibanOption.CheckSyoriJokyo(anken.NewStatus.shoriJokyo))
                {
                    // 処理対象とする
                    if (results.ContainsKey(anken.ShinseiBangou))
                    {
                        // Only a higher status replaces the stored one, so the order of entries
                        // does not change the result.
                        if (results[anken.ShinseiBangou] < anken.NewStatus.shoriJokyo)
                        {
                            results[anken.ShinseiBangou] = anken.NewStatus.shoriJokyo;
                        }
                    }
                    else
                    {
                        results[anken.ShinseiBangou] = anken.NewStatus.shoriJokyo;
                    }
                }
            }

            return results;
        }
        /// <summary>
        /// 問合せなしの物件一覧（更新失敗含む）
        /// </summary>
        public Dictionary<string, int> GetUnExistSyorijokyoCount()
        {
            // Applies the same eligibility rules as GetConfirmnSyorijokyoCount but ignores the
            // status filter. Each number whose UnExistBangou is true maps to 1, and a null or
            // false value leaves it out.
            Dictionary<string, int> results = new Dictionary<string, int>();

            foreach (AnkenShoriJokyoGuard anken in this.SyoriJokyo.ShoriJokyos)
            {
                bool isConfirm = false;
                if (anken.kakuninNichiji != null)
                {
                    //物件毎の確認日時が見張り番の確認日時より新しい場合
                    if (anken.kakuninNichiji.Value > this.Cache.SyorijokyoKakuninbi)
                    {
                        //クライアント監視オプションがONの場合
                        if (MiharibanOption.ClientOnly)
                        {
                            //クライアント名と自マシン名がマッチしていれば
                            if (anken.Client.ToUpper() == System.Environment.MachineName.ToUpper())
                            {
                                isConfirm = true;
                            }
                        }
                        else
                        {
                            //クライアント監視オプションがOFFなら
                            isConfirm = true;
                        }
                    }
                }

                // クライアント、物件番号、確認日込み
                if (isConfirm)
                {
                    // 問い合わせ（番号）なしが対象の場合
                    if (anken.UnExistBangou != null)
                    {
                        if (anken.UnExistBangou.Value)
                        {
                            // 処理対象とする
                            results[anken.ShinseiBangou] = 1;
                        }
                    }
                }
            }

            return results;
        }
        /// <summary>
        /// 指定の確認種別の確認用紙の表示時にコールする
        /// </summary>
        /// <param name="type">確認種別</param>
        public void Confirmed(MiharibanConfirmType type)
        {
            // Only Syorijokyo and JuyoOsirase advance a date; LegalNews and Ishikakunin change
            // nothing, but the cache is still saved on every call.
            switch (type)
            {
                case MiharibanConfirmType.Syorijokyo:
                    {
                        // Moving only forward means confirming older data cannot make newer items
                        // look confirmed again.
                        if (this.SyoriJokyo.KakuninNichiji > this.Cache.SyorijokyoKakuninbi)
                        {
                            this.Cache.SyorijokyoKakuninbi = this.SyoriJokyo.KakuninNichiji;
                        }
                    }
                    break;
                case MiharibanConfirmType.JuyoOsirase:
                    {
                        if (this.JuyoOsirase.SaishuKoshinNichiji > this.Cache.FenrobexNewsKakuninbi)
                        {
                            this.Cache.FenrobexNewsKakuninbi = this.JuyoOsirase.SaishuKoshinNichiji;
                        }
                    }
                    break;
            }

            this.Cache.Save();
        }
        public DateTime SyorijokyoKakuninbi
        {
            get
            {
                return this.Cache.SyorijokyoKakuninbi;
            }
        }
        /// <summary>
        /// 処理状況
        /// </summary>
        public ShoriJokyoGuard SyoriJokyo
        {
            get
            {
                if (this._syoriJokyo == null)
                {
                    // Loaded once and then kept until RefreshInfo clears it.
                    this._syoriJokyo = ShoriJokyoGuard.CreateOrLoadIfExist();
                }
                return this._syoriJokyo;
            }
        }
        /// <summary>
        /// 重要お知らせの最終確認日（キャッシュ）
        /// </summary>
        public DateTime JuyoOsiraseKakuninbi
        {
            get
            {
                return this.Cache.FenrobexNewsKakuninbi;
            }
            set
            {
                // A value that is not later than the cached date is ignored and nothing is
                // written.
                if (value > this.Cache.FenrobexNewsKakuninbi)
                {
                    this.Cache.FenrobexNewsKakuninbi = value;
                    this.Cache.Save();
                }
            }
        }
        /// <summary>
        /// 重要お知らせフィード
        /// </summary>
        public FenrobexNewsFeed JuyoOsirase
        {
            get
            {
                if (this._juyoOsirase == null)
                {
                    this._juyoOsirase = new FenrobexNewsFeed();
                    try
                    {
                        // Loads the first file that Directory.GetFiles returns from the newest
                        // FenrobexNews folder. A missing or empty folder, or an unreadable feed, leaves
                        // an empty feed cached whose latest date is DateTime.MinValue. It is not
                        // retried until RefreshInfo or RefreshInfoOther clears it.
                        string directory = Directory.GetFiles(
                            ResourceUpdateManager.Instance.GetLastestResouceFolder(DownloadResourceType.FenrobexNews)
                            ).First();
                        // Despite its name, directory holds the path of the chosen feed file, and
                        // FenrobexNewsFeed.Load reads it as a URI.
                        this._juyoOsirase.Load(directory);
                    }
                    catch
                    {
                    }
                }
                return this._juyoOsirase;
            }
        }
        /// <summary>
        /// Legalニュースの最終確認日（キャッシュ）
        /// </summary>
        public DateTime LegalNewsKakuninbi
        {
            get
            {
                return this.Cache.LegalNewsKakuninbi;
            }
            set
            {
                // Same forward-only rule as JuyoOsiraseKakuninbi, with a save only when the date
                // advances.
                if (value > this.Cache.LegalNewsKakuninbi)
                {
                    this.Cache.LegalNewsKakuninbi = value;
                    this.Cache.Save();
                }
            }
        }
        /// <summary>
        /// Legalニュースフィード
        /// </summary>
        public LegalNewsFeed LegalNews
        {
            get
            {
                if (this._legalNews == null)
                {
                    // Built like JuyoOsirase: the first file in the newest LegalNews folder, with
                    // any failure leaving an empty feed cached until RefreshInfoOther.
                    this._legalNews = new LegalNewsFeed();
                    try
                    {
                        string directory = Directory.GetFiles(
                            ResourceUpdateManager.Instance.GetLastestResouceFolder(DownloadResourceType.LegalNews)
                            ).First();
                        this._legalNews.Load(directory);
                    }
                    catch
                    {
                    }
                }
                return this._legalNews;
            }
        }
        /// <summary>
        /// 様式情報
        /// </summary>
        public ResourceInfo Yoshiki
        {
            get
            {
                // Returns the whole resource info, unlike the site properties below, which return
                // only its LocalFeed.
                return ResourceUpdateManager.Instance.GetResouceInfo(DownloadResourceType.Yoshiki);
            }
        }
        /// <summary>
        /// サイト不動産情報
        /// </summary>
        public ResourceFeed SiteFudosan
        {
            get
            {
                return ResourceUpdateManager.Instance.GetResouceInfo(DownloadResourceType.SiteFudosan).LocalFeed;
            }
        }
        /// <summary>
        /// サイト商業登記情報
        /// </summary>
        public ResourceFeed SiteShogyo
        {
            get
            {
                return ResourceUpdateManager.Instance.GetResouceInfo(DownloadResourceType.SiteShogyo).LocalFeed;
            }
        }
        /// <summary>
        /// サイト地図情報
        /// </summary>
        public ResourceFeed SiteChizu
        {
            get
            {
                return ResourceUpdateManager.Instance.GetResouceInfo(DownloadResourceType.SiteChizu).LocalFeed;
            }
        }
        /// <summary>
        /// サイト図面情報
        /// </summary>
        public ResourceFeed SiteZumen
        {
            get
            {
                return ResourceUpdateManager.Instance.GetResouceInfo(DownloadResourceType.SiteZumen).LocalFeed;
            }
        }
        /// <summary>
        /// サイト商業登記PDF情報
        /// </summary>
        public ResourceFeed SiteShogyoOtsugo
        {
            get
            {
                return ResourceUpdateManager.Instance.GetResouceInfo(DownloadResourceType.SiteShogyoOtsugo).LocalFeed;
            }
        }
        /// <summary>
        /// サイト共託情報
        /// </summary>
        public ResourceFeed SiteKyoutaku
        {
            get
            {
                return ResourceUpdateManager.Instance.GetResouceInfo(DownloadResourceType.SiteKyoutaku).LocalFeed;
            }
        }
        /// <summary>
        /// 公証リスト情報
        /// </summary>
        public ResourceFeed KoshoList
        {
            get
            {
                return ResourceUpdateManager.Instance.GetResouceInfo(DownloadResourceType.KoshoList).LocalFeed;
            }
        }
        /// <summary>
        /// サービスセンター情報
        /// </summary>
        public ResourceFeed ServiceCenter
        {
            get
            {
                return ResourceUpdateManager.Instance.GetResouceInfo(DownloadResourceType.ServiceCenter).LocalFeed;
            }
        }
        #endregion

        #region 確認種別
        /// <summary>
        /// 見張り番の確認種別
        /// </summary>
        public enum MiharibanConfirmType : int
        {
            /// <summary>
            /// 処理状況
            /// </summary>
            Syorijokyo = 0,
            /// <summary>
            /// 重要お知らせ
            /// </summary>
            JuyoOsirase = 1,
            /// <summary>
            /// Legalニュース
            /// </summary>
            LegalNews = 2,
            /// <summary>
            /// 意思確認
            /// </summary>
            Ishikakunin = 3,
        }
        #endregion
    }
}
