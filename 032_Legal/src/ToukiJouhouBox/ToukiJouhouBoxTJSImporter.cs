/*
 * Imports TJS data from a directory into a box on disk. The caller sets TJSDataDirectory,
 * BoxDirectory and BoxType, then calls DoImport. DoImport checks the two paths, builds the box
 * type, loads it from BoxDirectory, imports, and saves even when the import step threw.
 */
using System;
using System.IO;
using Legal.ToukiJouhouBox.Syougyou;
using Legal.ToukiJouhouBox.Bukken;
using JalsaLia.Util.Logging;

namespace Legal.ToukiJouhouBox
{
    public class ToukiJouhouBoxTJSImporter
    {
        private static ILog Log = Logger.GetLog(typeof(ToukiJouhouBoxTJSImporter));

        private string _tjsDir = string.Empty;
        private string _boxDir = string.Empty;

        /// <summary>
        /// TJSデータのディレクトリ
        /// </summary>
        public string TJSDataDirectory
        {
            set
            {
                _tjsDir = value;
            }
            get
            {
                return _tjsDir;
            }
        }

        /// <summary>
        /// ToukiJouhouBoxシステムのディレクトリ
        /// </summary>
        public string BoxDirectory
        {
            set
            {
                _boxDir = value;
            }
            get
            {
                return _boxDir;
            }
        }

        private ToukiJouhouBoxType _boxType;
        /// <summary>
        /// ToukiJouhouBoxシステムの種別
        /// </summary>
        public ToukiJouhouBoxType BoxType
        {
            set
            {
                _boxType = value;
            }
            get
            {
                return _boxType;
            }
        }

        /// <summary>
        /// 実処理
        /// </summary>
        public void DoImport()
        {
            //破綻チェック
            if (string.IsNullOrEmpty(this.TJSDataDirectory)) {
                // The first two checks need the TJS directory set and existing. The box directory
                // only has to be non-empty; whether it exists is not checked here.
                throw new ArgumentNullException("TSJDataDirectoryが指定されていません");
            }

            if (!Directory.Exists(this.TJSDataDirectory)) {
                throw new DirectoryNotFoundException(this.TJSDataDirectory + "が存在しません");
            }

            if (string.IsNullOrEmpty(this.BoxDirectory)) {
                throw new ArgumentNullException("BoxDirectoryが指定されていません");
            }


            ToukiJouhouBox box = null;
            // Only SyougyouBox picks SyougyouBox; every other value, including the enum's default,
            // picks BukkenBox.
            if (this.BoxType == ToukiJouhouBoxType.SyougyouBox) {
                box = new SyougyouBox();
            }
            else {
                box = new BukkenBox();
            }
            
            box.Load(this.BoxDirectory);

            //指定ディレクトリに格納されているTJSファイルを取り込む。
            try {
                // Exceptions from the import are logged and not rethrown, so the caller cannot
                // tell a failed import from a successful one.
                box.ImportTJSDataAction(this.TJSDataDirectory);
            }
            catch (Exception e) {
                Log.Write(e);
            }
           

            // Runs whether or not the import failed. Exceptions from Load or Save are not caught
            // and reach the caller.
            box.Save();
        }

    }
}
