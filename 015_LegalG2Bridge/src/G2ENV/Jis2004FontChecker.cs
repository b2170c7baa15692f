/*
 * Decides whether the JIS2004 font setting applies. It first reads the jis2004 key from the
 * envdata section of LglWdCmd.ini under the profile path. If the file, the key or a usable value
 * is missing, it falls back to the Windows NT version, encoded as major times 100 plus minor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;


namespace Legal.G2Bridge.G2ENV
{
    public class Jis2004FontChecker
    {
        /// <summary>
        /// G2配下に日本語JIS2004フォントがインストールされているかをチェック
        /// </summary>
        public static bool IsInstalled2004()
        {
            // INIファイルの設定取得
            bool? bJis2004 = null;
            string strFilePath = Path.Combine(G2ConnectionPath.LegalWinProfilePath, "LglWdCmd.ini");
            if (!string.IsNullOrEmpty(strFilePath) && File.Exists(strFilePath))
            {
                // Keys are compared ignoring case, so a key written as JIS2004 in the file still
                // matches.
                var setEnv = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
                ProfileUtil.LoadProfile(strFilePath, "envdata", setEnv);
                if (setEnv.Keys.Contains("jis2004"))
                {
                    try
                    {
                        // Text of 0 or empty picks false and anything else picks true. The
                        // bool.Parse below replaces that choice only when the text is True or
                        // False; for other text such as 1 it throws, and the catch keeps the
                        // choice made here.
                        if (setEnv["jis2004"].ToString() == "0" || string.IsNullOrEmpty(setEnv["jis2004"].ToString()))
                        {
                            bJis2004 = false;
                        }
                        else
                        {
                            bJis2004 = true;
                        }
                        bJis2004 = bool.Parse(setEnv["jis2004"].ToString());
                    }
                    catch { }
                }
            }
            // OSチェック
            if (bJis2004 == null)
            {
                int iOSVer = GetSystemOSVersion();
                // Version 5.1 gives 501 and so false, and 6.0 gives 600 and so true. A non-NT
                // platform yields -1, which also lands on true.
                if (iOSVer > 0 && iOSVer < 600)
                {
                    bJis2004 = false;
                }
                else
                {
                    bJis2004 = true;
                }
            }
            return (bool)bJis2004;
        }

        /// <summary>
        /// OSバージョン取得
        /// </summary>
        static int GetSystemOSVersion()
        {
            int iOSVer = -1;

            // OS情報
            OperatingSystem objOSInfo = Environment.OSVersion;

            // OSタイプ
            if (objOSInfo.Platform == PlatformID.Win32NT)
            {
                iOSVer = objOSInfo.Version.Major * 100 + objOSInfo.Version.Minor;
            }
            return iOSVer;
        }

    }
}
