/*
 * Reads and writes INI-style profile sections that can exist at three levels: the organisation
 * files folder, the shared data folder under SysConfig\Profile and the user's application data
 * folder. LoadProfile reads the named section from each level's file that exists, in that order,
 * merges them into one bag and then evaluates every value through SymbolMap. The two save methods
 * pick the user or shared folder and pass the full path to SaveProfileImpl, which rewrites the
 * whole section. Base folders are looked up through SymbolMap on every access rather than stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JalsaLia.Util;

namespace Legal.G2Bridge.G2ENV
{
    public class G2ProfileService
    {
        /// <summary>
        /// LglOrgFilesDirのフルパスを取得する
        /// </summary>
        private static string LglOrgFilesPath
        {
            get
            {
                return SymbolMap.Instance.GetEvalString("$(LglOrgFilesDir)");
            }
        }

        /// <summary>
        /// LglDataPathのフルパスを取得する
        /// </summary>
        private static string LglDataPath
        {
            get
            {
                return SymbolMap.Instance.GetEvalString("$(LglDataRootDir)");
            }
        }

        /// <summary>
        /// %UserAppData%のフルパスを取得する
        /// </summary>
        private static string LglUserAppDataPath
        {
            get
            {
                return SymbolMap.Instance.GetEvalString("$(UsrAppData)");
            }
        }

        /// <summary>
        /// Outside Windows the '\' of "SysConfig\Profile" and of relative paths such as
        /// Sync\Session.ini become this system's separator, as SymbolMap does.
        /// </summary>
        private static string ToLocalPath(string path)
        {
            return (Path.DirectorySeparatorChar != '\\') ? path.Replace('\\', Path.DirectorySeparatorChar) : path;
        }

        /// <summary>
        /// プロファイルの内容を取得する
        /// </summary>
        /// <param name="relativePath">プロファイルファイルパス（%UserAppData%\Profile以下、または、<see cref="LglDataPath"/>\sysconfig\profile以下の相対パス）</param>
        /// <param name="section">セクション</param>
        /// <returns>プロファイルをロードするKVBag</returns>
        public static IKVBag LoadProfile(string relativePath, string section)
        {
            // Missing files are skipped silently, so a relative path present at no level returns
            // an empty bag rather than failing.
            IKVBag retKvb = new KVBag();

            //「$(LglOrgFilesDir)\Profile\relativePath」が存在した場合は読み込む
            string filePath = Path.Combine(LglOrgFilesPath, "Profile");
            filePath = ToLocalPath(Path.Combine(filePath, relativePath));
            if (File.Exists(filePath))
            {
                IKVBag kvb = new KVBag();
                ProfileUtil.LoadProfile(filePath, section, kvb);
                // Every level is merged with CopyFrom into the same bag, so the shared level is
                // applied after the organisation level and the user level after both.
                retKvb.CopyFrom(kvb);
            }

            //「LglDataPath\sysconfig\profile\relativePath」が存在した場合は読み込む
            filePath = Path.Combine(LglDataPath, "SysConfig\\Profile");
            filePath = ToLocalPath(Path.Combine(filePath, relativePath));
            if (File.Exists(filePath))
            {
                IKVBag kvb = new KVBag();
                ProfileUtil.LoadProfile(filePath, section, kvb);
                retKvb.CopyFrom(kvb);
            }

            //「%UserAppData%\Profile\relativePath」が存在した場合は読み込む
            filePath = Path.Combine(LglUserAppDataPath, "Profile");
            filePath = ToLocalPath(Path.Combine(filePath, relativePath));
            if (File.Exists(filePath))
            {
                IKVBag kvb = new KVBag();
                ProfileUtil.LoadProfile(filePath, section, kvb);
                retKvb.CopyFrom(kvb);
            }

            //プロファイルに記載された、$(LglDataPath)\等をSymbolMapで変換
            IKVBag retKvbEval = new KVBag();
            foreach (KeyValuePair<string, string> kv in retKvb)
            {
                // Only values are evaluated; keys are copied unchanged into the new bag that is
                // returned.
                retKvbEval.SetValue(kv.Key, SymbolMap.Instance.GetEvalString(kv.Value));
            }

            return retKvbEval;
        }

        /// <summary>
        /// プロファイルの内容を%UserAppData%に保存する
        /// </summary>
        /// <param name="relativePath">保存先のプロファイルファイルパス（%UserAppData%\Profile以下の相対パス）</param>
        /// <param name="section">セクション</param>
        /// <param name="kvb">保存するKVBag</param>
        public static void SaveProfile(string relativePath, string section, IKVBag kvb)
        {
            string filepath = Path.Combine(LglUserAppDataPath, "Profile");
            filepath = ToLocalPath(Path.Combine(filepath, relativePath));
            SaveProfileImpl(filepath, section, kvb);
        }

        /// <summary>
        /// プロファイルの内容を共有フォルダ( LglDataPath\sysconfig\profile)に保存する
        /// </summary>
        /// <param name="relativePath">保存先のプロファイルファイルパス（LglDataPath\sysconfig\profile以下の相対パス）</param>
        /// <param name="section">セクション</param>
        /// <param name="kvb">保存するKVBag</param>
        public static void SaveSharedProfile(string relativePath, string section, IKVBag kvb)
        {
            string filepath = Path.Combine(LglDataPath, "SysConfig\\Profile");
            filepath = ToLocalPath(Path.Combine(filepath, relativePath));
            SaveProfileImpl(filepath, section, kvb);
        }

        private static void SaveProfileImpl(string filepath, string section, IKVBag kvb)
        {
            // A null bag throws before anything on disk is touched; an empty bag is allowed and
            // leaves the section emptied.
            if (kvb == null)
            {
                throw new ArgumentNullException();
            }

            // ディレクトリが存在しないならば作成する
            if (!Directory.Exists(Path.GetDirectoryName(filepath)))
            {
                // Creating the folder first lets a relative path with a new subfolder be saved
                // without the caller preparing it.
                Directory.CreateDirectory(Path.GetDirectoryName(filepath));
            }

            // sectionを消す
            try
            {
                // Clearing first means keys absent from kvb don't survive from an earlier save; an
                // error while clearing is ignored so the writes below still run.
                ProfileUtil.WritePrivateProfileString(section, null, null, filepath);
            }
            catch
            {
            }

            // kvbに保存する値がなければ値は保存しない
            if (kvb.Count > 0)
            {
                foreach (KeyValuePair<string, string> kv in kvb)
                {
                    // One write per pair, each going into the freshly cleared section of the same
                    // file.
                    ProfileUtil.WritePrivateProfileString(section, kv.Key, kv.Value, filepath);
                }
            }
        }
    }
}
