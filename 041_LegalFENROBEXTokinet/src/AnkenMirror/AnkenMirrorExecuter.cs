/*
 * Packages a case data folder into a zip file under the system temp directory, grouped into one
 * folder per day. DoAnkenMirror first deletes day folders that are seven or more days old. It then
 * creates an empty work folder in today's folder, named from the case folder name and the GUID.
 * Two fixed top-level files and selected files from the Shinsei subfolder are copied into it, the
 * work folder is zipped beside itself, and it is removed once the zip exists. Instance lazily
 * creates and caches one object, and all paths are recomputed from DateTime.Now on each call.
 */
using System;
using System.Collections.Generic;

using JalsaLia.Util.Logging;

namespace Legal.FENROBEX.Tokinet.AnkenMirror
{
    /// <summary>
    /// 案件ミラー処理実行クラス
    /// </summary>
    public class AnkenMirrorExecuter
    {
        /// <summary>
        /// ロガー
        /// </summary>
        private static ILog Log = Logger.GetLog(typeof(AnkenMirrorExecuter));

        /// <summary>
        /// インスタンスオブジェクト
        /// </summary>
        private static AnkenMirrorExecuter _instance = null;
        /// <summary>
        /// インスタンスオブジェクトを取得します。
        /// </summary>
        public static AnkenMirrorExecuter Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AnkenMirrorExecuter();
                }

                return _instance;
            }
        }

        /// <summary>
        /// 日付時刻フォルダ名を取得します。
        /// </summary>
        /// <param name="dt">日付日時</param>
        /// <returns>"yyyyMMdd"形式の文字列</returns>
        private string GetDateTimeFolderName(DateTime dt)
        {
            // The fixed-width digit format makes a string comparison of two folder names follow
            // date order, which Clear relies on.
            return dt.ToString("yyyyMMdd");
        }

        /// <summary>
        /// ミラーフォルダのルートフォルダを作成します。
        /// </summary>
        private string GetMirrorRootFolder()
        {
            string tempDir = System.IO.Path.GetTempPath();
            // The root is the temp path plus Legal\AnkenMirror, and it is created on first use.
            string rootDir = System.IO.Path.Combine(System.IO.Path.Combine(tempDir, "Legal"), "AnkenMirror");
            if (!System.IO.Directory.Exists(rootDir))
            {
                System.IO.Directory.CreateDirectory(rootDir);
            }

            return rootDir;
        }

        /// <summary>
        /// 案件ミラー処理の日次フォルダを取得します。
        /// </summary>
        private string GetMirrorDateTimeFolder()
        {
            string rootDir = GetMirrorRootFolder();
            string dirDate = GetDateTimeFolderName(DateTime.Now);

            string destDir = System.IO.Path.Combine(rootDir, dirDate);
            if (!System.IO.Directory.Exists(destDir))
            {
                System.IO.Directory.CreateDirectory(destDir);
            }
            return destDir;
        }

        /// <summary>
        /// ミラー処理の出力フォルダを取得します。
        /// </summary>
        /// <param name="ankenPath">案件データフォルダ</param>
        private string GetMirrorFolder(Guid guid, string ankenPath)
        {
            string rootDir = GetMirrorDateTimeFolder();
            
            //案件データフォルダ名＋GUIDの文字列をフォルダ名にします。
            string ankenName = System.IO.Path.GetFileName(ankenPath);
            // The "N" format gives 32 hex digits with no hyphens, so the folder is named like
            // caseFolderName_ followed by those digits.
            string guidName = guid.ToString("N");
            string folderName = ankenName + "_" + guidName;

            // ルートフォルダ直下の作業用フォルダを作成
            string tempDir = System.IO.Path.Combine(rootDir, folderName);
            // An existing folder of the same name is removed recursively so the copies start from
            // an empty folder, because File.Copy without overwrite throws when the target file
            // exists.
            if (System.IO.Directory.Exists(tempDir))
            {
                System.IO.Directory.Delete(tempDir, true);
            }
            System.IO.Directory.CreateDirectory(tempDir);

            return tempDir;
        }

        /// <summary>
        /// 処理終了後に、古いフォルダを削除する。
        /// </summary>
        private void Clear()
        {
            List<string> delDir = new List<string>();
            // Any failure while pruning is swallowed, so cleanup problems never stop the mirroring
            // that follows.
            try
            {
                //古いフォルダ候補
                string rootDir = GetMirrorRootFolder();
                int Limit_day = 7;//ミラーリングしたファイルは、7日を過ぎてたら削除する
                // With a limit of 7, LimitDate is the folder name for seven days ago. A folder
                // named for that day or any earlier day compares less than or equal and is
                // deleted, while the folder from six days ago is kept.
                string LimitDate = GetDateTimeFolderName(DateTime.Now.AddDays(-1*Limit_day));
                foreach (string yyyymmdd in System.IO.Directory.GetDirectories(rootDir))
                {
                    string dirDate = System.IO.Path.GetFileName(yyyymmdd);
                    if (dirDate.CompareTo(LimitDate) <= 0)
                    {
                        delDir.Add(yyyymmdd);
                    }
                }
                // Targets are gathered first and deleted in a second loop, so the directory
                // listing is complete before anything is removed.
                foreach (string yyyymmdd in delDir)
                {
                    System.IO.Directory.Delete(yyyymmdd, true);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 申請フォルダのｺﾋﾟｰ処理（Xml,Xsl,Rdf,Bmp）
        /// </summary>
        private void CopyShinseiFolder(string srcDir, string dstDir)
        {
            // If the case folder has no Shinsei subfolder, GetFiles throws, and the error reaches
            // the caller through DoAnkenMirror's catch.
            string shinseiSrcFolder = System.IO.Path.Combine(srcDir, "Shinsei");
            string shinseiDistFolder = System.IO.Path.Combine(dstDir, "Shinsei");

            //出力先にフォルダを作成。
            if (!System.IO.Directory.Exists(shinseiDistFolder))
            {
                System.IO.Directory.CreateDirectory(shinseiDistFolder);
            }

            //XML,XSL,RDF,BMP（地図)は、必要なのでコピーする。それ以外はコピーしない。
            foreach (string fileName in System.IO.Directory.GetFiles(shinseiSrcFolder))
            {
                // Only files directly in Shinsei are looked at, and subfolders are not copied.
                string name =System.IO.Path.GetFileName(fileName);
                // Lowercasing makes the extension match case-insensitive, so a file ending in .BMP
                // is copied as well.
                string ext = System.IO.Path.GetExtension(name).ToLower();
                switch (ext)
                {
                    case ".xml":
                    case ".xsl":
                    case ".rdf":
                    case ".bmp":
                        System.IO.File.Copy(fileName, System.IO.Path.Combine(shinseiDistFolder, name));
                        break;
                    default:
                        //申請の添付ファイルはコピーしない
                        break;
                }
            }
        }

        /// <summary>
        /// 案件ミラー処理を実行します。
        /// </summary>
        /// <param name="ankenPath">案件データフォルダ</param>
        public void DoAnkenMirror(Guid guid, string ankenPath)
        {
            try
            {
                // Pruning runs before today's folder is used, so the current run's output is never
                // among the deleted folders.
                Clear();

                // ルートフォルダ直下の作業用フォルダを作成
                string outputFolder = GetMirrorFolder(guid, ankenPath);
                string outputRootFolder = GetMirrorDateTimeFolder();
                
                // The zip sits in the day folder next to the work folder and takes its name plus
                // .zip.
                string outputFileName = System.IO.Path.Combine(outputRootFolder, System.IO.Path.GetFileName(outputFolder)+".zip");
                // A zip left by an earlier run with the same case name and GUID is removed before
                // the new one is written.
                if (System.IO.File.Exists(outputFileName))
                {
                    System.IO.File.Delete(outputFileName);
                }

                //転送するファイル名をリスト化
                List<string> fileNames = new List<string>();
                //フォルダ直下のファイル
                fileNames.Add("ShinseiAnkenTrace.xml");//申請履歴XML
                fileNames.Add("Kobunsho.zip");//書式化ファイル一式

                //出力先にコピー
                foreach (var item in fileNames)
                {
                    // Either file may be absent, and it is then skipped without error.
                    if (System.IO.File.Exists(System.IO.Path.Combine(ankenPath, item)))
                    {
                        System.IO.File.Copy(System.IO.Path.Combine(ankenPath, item), System.IO.Path.Combine( outputFolder, item));
                    }
                }
                //申請フォルダはフォルダ指定して転送
                CopyShinseiFolder(ankenPath, outputFolder);

                //送信用にZIP化
                JalsaLia.Util.Zip.ZipUtil.CreateZipFile932(outputFileName, outputFolder, string.Empty);

                // The work folder is removed only when the zip was produced, so if zipping fails
                // to create the file, the copied files stay on disk.
                if (System.IO.File.Exists(outputFileName))
                {
                    //後始末
                    System.IO.Directory.Delete(outputFolder, true);
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                // Callers get a plain Exception whose message appends the original message, and
                // the full exception goes to the log on the line before.
                throw new Exception("ミラーリングの処理中にエラーが発生しました。" + ex.Message);
            }
        }
    }
}
