/*
 * Parses the launcher switches and chooses the application context. Init requires an existing
 * /boxdir folder and picks the commercial or property context from GetBoxType. It then passes the
 * folder, the read-only flag and the initial material name to that context. Until Init succeeds,
 * AppCtx is null and ExitCode reports 1.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Legal.TJBView.Fudousan;
using Legal.TJBView.Syougyou;
using Ltkb = Legal.ToukiJouhouBox;

namespace Legal.TJBView
{
    /// <summary>
    /// 登記情報BOXビューアの起動用クラス。
    /// 引数：/boxdir=登記情報BOXのフォルダ、/boxtype=BOXの種類（TJBox.xmlにないとき）、
    /// /SelectedMaterial=初めに選ぶ資料の名前、/ReadOnly（読み取り専用）
    /// </summary>
    public class TJBViewApp
    {
        private TJBViewAppCtx _appCtx;

        /// <summary>
        /// 初期化。BOXのTJBox.xmlのBoxType（ないときは/boxtype、それもないときは物件）で商業か物件かを選ぶ。
        /// </summary>
        /// <param name="args">起動パラメータ</param>
        public void Init(string[] args)
        {
            string dir = GetCommandLineValue(args, "/boxdir");
            if (string.IsNullOrEmpty(dir))
            {
                // Thrown before any context is created, so a first failed Init leaves AppCtx null
                // and ExitCode at 1.
                throw new ArgumentException("登記情報BOXのフォルダが指定されていません");
            }
            if (!Directory.Exists(dir))
            {
                throw new DirectoryNotFoundException("登記情報BOXのフォルダがありません：" + dir);
            }

            if (GetBoxType(dir, GetCommandLineValue(args, "/boxtype")) == Ltkb.ToukiJouhouBoxType.SyougyouBox)
            {
                _appCtx = new TJBViewSyougyouAppCtx();
            }
            else
            {
                _appCtx = new TJBViewBukkenAppCtx();
            }
            _appCtx.BoxDirectory = dir;
            _appCtx.ReadOnly = HasCommandLineKey(args, "/ReadOnly");
            _appCtx.SelectedMaterial = GetCommandLineValue(args, "/SelectedMaterial");
        }

        /// <summary>
        /// アプリケーションコンテキスト
        /// </summary>
        public TJBViewAppCtx AppCtx
        {
            get { return _appCtx; }
        }

        /// <summary>
        /// 終了コード（起動前は1）
        /// </summary>
        public int ExitCode
        {
            get { return (_appCtx != null) ? _appCtx.ExitCode : 1; }
        }

        /// <summary>
        /// TJBox.xmlに書かれたBOXの種類。ファイルや要素がないときはboxType、それも商業でないときは物件。
        /// </summary>
        public static Ltkb.ToukiJouhouBoxType GetBoxType(string dir, string boxType)
        {
            string path = Path.Combine(dir, "TJBox.xml");
            // When the BoxType element is present, its trimmed text replaces the passed value,
            // even if that text is not a known type name.
            XElement type = File.Exists(path) ? XElement.Load(path).Element("BoxType") : null;
            if (type != null)
            {
                boxType = type.Value.Trim();
            }
            // The comparison ignores case; for example "syougyoubox" gives SyougyouBox, while an
            // empty string, null or "Other" gives BukkenBox.
            if (Ltkb.ToukiJouhouBoxType.SyougyouBox.ToString().Equals(boxType, StringComparison.OrdinalIgnoreCase))
            {
                return Ltkb.ToukiJouhouBoxType.SyougyouBox;
            }
            return Ltkb.ToukiJouhouBoxType.BukkenBox;
        }

        /// <summary>
        /// "/Key=値" の値。キーの大文字小文字は区別しない。ないときは空文字列。
        /// </summary>
        private static string GetCommandLineValue(string[] args, string key)
        {
            if (args == null) return string.Empty;
            foreach (string arg in args)
            {
                // The first matching argument wins; a bare "/boxdir" without "=" does not match
                // here, so the result is an empty string.
                if (arg != null && arg.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase))
                {
                    // Surrounding double quotes are removed; for example /boxdir="C:\a b" gives
                    // C:\a b.
                    return arg.Substring(key.Length + 1).Trim('"');
                }
            }
            return string.Empty;
        }

        private static bool HasCommandLineKey(string[] args, string key)
        {
            if (args == null) return false;
            foreach (string arg in args)
            {
                // Both the bare switch and the key=value form count, so "/ReadOnly=false" still
                // sets read-only.
                if (arg != null && (arg.Equals(key, StringComparison.OrdinalIgnoreCase) || arg.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
