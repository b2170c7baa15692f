/*
 * Finds the installed application-form support program through the uninstall registry entry and
 * starts it. The install folder always comes from GetInstallLocation. The exe path and the
 * Site_inf folder are both built from that folder with Path.Combine. An empty install location
 * gives an empty exe path. LaunchWaitForExit checks the folder and then the exe file before
 * starting the process, and it blocks until the process exits. Each stage of failure throws a
 * different exception type.
 */
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

namespace Legal.FENROBEX.Mars
{
    /// <summary>
    /// 申請書作成支援ソフトを起動します。
    /// </summary>
    public static class FenrobexAplMars
    {
        /// <summary>
        /// 申請書作成支援ソフトの実行ファイルのファイル名
        /// </summary>
        private const string FenrobexAplExeName = @"申請書作成支援ソフト.exe";

        /// <summary>
        /// インストーラーが登録しているインストール位置を取得します。
        /// </summary>
        public static string GetInstallLocation()
        {
            try
            {
                // レジストリからインストール位置を取得する。
                object guid = Microsoft.Win32.Registry.GetValue(
                     @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\申請書作成支援ソフト",
                     "InstallLocation", "");

                // Registry.GetValue returns null when the key itself is absent. It returns the
                // given default "" when the key exists but has no InstallLocation value. Both
                // cases end as an empty string.
                if (guid != null)
                {
                    return guid.ToString();
                }
            }
            catch
            {
                // 取得できない場合は、空文字を返す。
            }

            return string.Empty;
        }

        /// <summary>
        /// 申請書作成支援ソフトの実行ファイルのフルパスを取得する。
        /// </summary>
        /// <returns>申請書作成支援ソフト.exeのパス</returns>
        public static string GetExeFullPath()
        {
            // Returns an empty string instead of a path when no install location is registered.
            return MakeExeFullPath(FenrobexAplMars.GetInstallLocation());
        }

        /// <summary>
        /// 申請書作成支援ソフトの実行ファイルのフルパスを作成する。
        /// </summary>
        /// <param name="installDir">申請書作成支援ソフトのインストールフォルダ</param>
        /// <returns>申請書作成支援ソフトの実行ファイルのフルパス</returns>
        private static string MakeExeFullPath(string installDir)
        {
            // インストール先が取得できなかった場合は、空文字を返す。
            if (!String.IsNullOrEmpty(installDir))
            {
                return Path.Combine(installDir, FenrobexAplExeName);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// サイト情報ファイルの格納フォルダを取得する。
        /// </summary>
        /// <returns>サイト情報ファイルの格納フォルダのパス</returns>
        public static string GetSiteInfPath()
        {
            string installPath = FenrobexAplMars.GetInstallLocation();
            // With an empty install location, Path.Combine yields the bare relative "Site_inf",
            // which resolves against the current directory.
            return Path.Combine(installPath, "Site_inf");
        }

        /// <summary>
        /// 申請書作成支援ソフトを引数付きコマンドラインで起動し、終了を待機します。
        /// </summary>
        /// <param name="args"> 引数 </param>
        public static void LaunchWaitForExit(string args)
        {
            // 申請書作成支援ソフトのインストール先を取得する。
            string installDir = GetInstallLocation();

            if (String.IsNullOrEmpty(installDir))
            {
                // インストール先をレジストリから取得できなかった。
                string msg = "申請書作成支援ソフトのインストール位置が取得できませんでした。インストールされていない可能性があります。";
                throw new ApplicationException(msg);
            }

            // インストール先から、申請書作成支援ソフトの実行ファイルのパスを作成する。
            string exeFullPath = MakeExeFullPath(installDir);

            if (!File.Exists(exeFullPath))
            {
                // 実行ファイルがない。
                string msg = FenrobexAplExeName + "が見つかりません";
                // The exception carries the full path that was checked.
                throw new FileNotFoundException(msg, exeFullPath);
            }

            try
            {
                Process proc = new Process();

                proc.StartInfo.FileName = exeFullPath;
                proc.StartInfo.Arguments = args;
                // The working directory is the install folder, so relative paths used by the
                // started program resolve there instead of in the caller's directory.
                proc.StartInfo.WorkingDirectory = installDir;

                proc.Start();
                // Blocks the calling thread until the launched program exits, with no timeout.
                proc.WaitForExit();
            }
            catch (Exception err)
            {
                string msg = exeFullPath + "起動エラー";
                // A failure while starting or waiting is wrapped with the exe path in the message
                // and the original kept as InnerException. The two checks above throw before this
                // block, so their exceptions are not wrapped.
                throw new Exception(msg, err);
            }

        }
    }
}
