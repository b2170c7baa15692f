using System;
using System.Collections.Generic;
using System.Diagnostics;
using JalsaLia.ExternalAccess.Util;

namespace Legal.G2Bridge.G2ENV
{
    /// <summary>
    /// G2アプリケーション(ホスト製品)との連携を行うクラスです。
    /// STAND-IN: the G2 host application is not part of this project and does not run here.
    /// - What local files tell is answered for real: the kit manifest beside the program
    ///   (KitManifest.xml) gives KitManifestAppID, AppName and KitVersion.
    /// - What only the host knows is a plain stand-in: the host is taken to be the installed kit
    ///   (AppID, PSVersion and DSVersion are the kit's; empty and 0.0.0 without a kit manifest, as in
    ///   a standalone start), with no patch applied, no data-store upgrade running and no product
    ///   variant (Bellerio, Nikon, no online application).
    /// - The host calls (Run and its Process overload, Show, NavigateTopic, DoCmdBag, GetSyorijokyoSession, UpdateSyorijokyo)
    ///   go to the host window through G2ExtAction. The stand-in has no host window, so no call is
    ///   accepted: DoCmdBag returns -1 and the others throw.
    /// </summary>
    public class LglTopicsService
    {
        /// <summary>
        /// STAND-IN: the window of the G2 host application; there is none here.
        /// </summary>
        private static readonly IntPtr HostWindow = IntPtr.Zero;

        private static object _lock = new object();

        private static LglTopicsService _instance;

        private readonly KitmanifestSimpleData _kit;

        /// <summary>
        /// インスタンス
        /// </summary>
        public static LglTopicsService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new LglTopicsService();
                        }
                    }
                }
                return _instance;
            }
        }

        private LglTopicsService()
        {
            _kit = SymbolMap.LoadKitManifest();
        }

        /// <summary>
        /// キットマニフェストのAppID
        /// </summary>
        public string KitManifestAppID
        {
            get { return _kit.AppId; }
        }

        /// <summary>
        /// アプリケーション名(キットマニフェストのAppTitle)
        /// </summary>
        public string AppName
        {
            get { return _kit.AppTitle; }
        }

        /// <summary>
        /// キットのバージョン
        /// </summary>
        public string KitVersion
        {
            get { return _kit.Version.ToString(); }
        }

        /// <summary>
        /// ホストのAppID (STAND-IN: the kit's)
        /// </summary>
        public string AppID
        {
            get { return _kit.AppId; }
        }

        /// <summary>
        /// ホストのプログラムのバージョン (STAND-IN: the kit's)
        /// </summary>
        public string PSVersion
        {
            get { return _kit.Version.ToString(); }
        }

        /// <summary>
        /// ホストのデータのバージョン (STAND-IN: the kit's, the data being in step with the program)
        /// </summary>
        public string DSVersion
        {
            get { return _kit.Version.ToString(); }
        }

        /// <summary>
        /// ホストに適用されたパッチ番号 (STAND-IN: none)
        /// </summary>
        public string PSPatchVersion
        {
            get { return "0"; }
        }

        /// <summary>
        /// データのバージョンアップ中か (STAND-IN: no)
        /// </summary>
        public bool IsUpdatedDSVersion
        {
            get { return false; }
        }

        /// <summary>
        /// Bellerio か (STAND-IN: no)
        /// </summary>
        public bool IsBellerio
        {
            get { return false; }
        }

        /// <summary>
        /// Nikon 版か (STAND-IN: no)
        /// </summary>
        public bool IsNikon
        {
            get { return false; }
        }

        /// <summary>
        /// オンライン申請を使わない製品か (STAND-IN: no)
        /// </summary>
        public bool IsNoUseFenrobexOnline
        {
            get { return false; }
        }

        /// <summary>
        /// ホストのコマンドを実行する
        /// </summary>
        /// <param name="command">コマンド</param>
        /// <param name="args">引数("/名前=値")</param>
        /// <param name="waitProcess">コマンドの終了を待つか</param>
        public void Run(string command, string[] args, bool waitProcess = false)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            info.Add("Args", string.Join(" ", args));
            info.Add("Wait", waitProcess ? "1" : "0");
            Request(ExtActionType.DoCmd, command, info);
        }

        /// <summary>
        /// ホストのコマンドを別プロセスで実行し、その終了を exited で知らせる
        /// STAND-IN: the host would hand back the process that runs the command; with no host window
        /// the request is refused and this throws, as Run does.
        /// </summary>
        public Process Run(string command, string[] args, EventHandler exited)
        {
            Run(command, args, false);
            throw new InvalidOperationException("G2アプリケーションがプロセスを返しませんでした: " + command);
        }

        /// <summary>
        /// ホストの画面(トピック)を表示する
        /// </summary>
        public void Show(string topic, string[] args, bool modal)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            info.Add("Args", string.Join(" ", args));
            info.Add("Modal", modal ? "1" : "0");
            Request(ExtActionType.NavigateTo, topic, info);
        }

        /// <summary>
        /// ホストの画面(トピック)へ遷移する
        /// </summary>
        public void NavigateTopic(string topic, string[] args)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            info.Add("Args", string.Join(" ", args));
            Request(ExtActionType.NavigateTo, topic, info);
        }

        /// <summary>
        /// ホストのコマンドを値の組で実行する
        /// </summary>
        /// <param name="command">コマンド("Meibo\meiboXML" など)</param>
        /// <param name="param">引数</param>
        /// <param name="result">ホストが返した値を受け取る</param>
        /// <returns>ホストの処理キー。失敗は負</returns>
        public long DoCmdBag(string command, Dictionary<string, string> param, Dictionary<string, string> result)
        {
            return Send(ExtActionType.DoCmd, command, param, result);
        }

        /// <summary>
        /// 処理状況照会のセッションファイルをホストに作成させる
        /// </summary>
        public void GetSyorijokyoSession(string sessionFile)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            info.Add("SessionFile", sessionFile);
            Request(ExtActionType.DoCmd, "GetSyorijokyoSession", info);
        }

        /// <summary>
        /// 処理状況照会の結果(セッションファイル)をホストに反映させる
        /// </summary>
        public void UpdateSyorijokyo(string sessionFile)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            info.Add("SessionFile", sessionFile);
            Request(ExtActionType.DoCmd, "UpdateSyorijokyo", info);
        }

        private void Request(ExtActionType type, string path, Dictionary<string, string> info)
        {
            if (Send(type, path, info, null) < 0)
            {
                throw new InvalidOperationException("G2アプリケーションが要求を受け付けませんでした: " + path);
            }
        }

        /// <summary>
        /// 情報ファイルに要求を書いてホストに渡す。ホストが受け付けたら、その返した値を result に読む。
        /// </summary>
        private long Send(ExtActionType type, string path, Dictionary<string, string> info, Dictionary<string, string> result)
        {
            G2ExtAction action = new G2ExtAction(type, HostWindow);
            action.SetInfo("Path", path);
            action.SetInfo(info);
            long key = action.DoAction();
            if (key >= 0 && result != null)
            {
                action.GetInfo(result);
            }
            return key;
        }
    }
}
