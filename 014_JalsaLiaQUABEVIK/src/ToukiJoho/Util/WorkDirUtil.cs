/*
 * Manages per-task working folders under a fixed subfolder of the user's temp path. Creating an
 * instance first deletes folders whose names start with a date more than ten days old. Make then
 * creates a uniquely named folder, and Close or Dispose deletes it again while IsDelete is true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

namespace JalsaLia.QUABEVIK.ToukiJoho.Util
{
    /// <summary>
    /// WorkDirユーティリティクラスです
    /// </summary>
    class WorkDirUtil : IDisposable
    {
        /// <summary>
        /// Stays empty until Make runs, so Close finds no such folder and deletes nothing.
        /// </summary>
        string workDir = string.Empty;

        public WorkDirUtil()
        {
            IsDelete = true;
            // The cleanup runs on every construction, before any call to Make.
            InitializedCheck();
        }

        /// <summary>
        /// 削除するかどうか
        /// </summary>
        public bool IsDelete { get; set; }

        /// <summary>
        /// 作成したWorkDir
        /// </summary>
        public string WorkDir { get { return workDir; } }

        /// <summary>
        /// ワークディレクトリのパスを取得します
        /// </summary>
        public string GetWorkDirPath
        {
            get
            {
                // Each access creates the folder if needed, so callers can use the path at once.
                string tmpPath = Path.Combine(Path.GetTempPath(), @"Legal\ToukiJoho\Work");

                if (!Directory.Exists(tmpPath))
                {
                    Directory.CreateDirectory(tmpPath);
                }

                return tmpPath;
            }
        }

        /// <summary>
        /// キャッシュ名生成
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string CreateCacheRandomName(string key)
        {
            // The name starts with a yyyyMMddHHmmss timestamp, which InitializedCheck reads back.
            // Then come the key and a 32-digit GUID that keeps names unique.
            return DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + key + "_" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// 使ったワークフォルダのファイル削除
        /// </summary>
        private void InitializedCheck()
        {
            // 10日前のファイルは問答無用に削除
            var now = DateTime.Today.AddDays(-10);
            // The cutoff is the date ten days before today, as a yyyyMMdd integer. Only folders
            // with a smaller prefix are deleted, so one from exactly ten days ago stays.
            int nowKey = int.Parse(now.ToString("yyyyMMdd"));

            List<string> deleteDirs = new List<string>();
            string[] dirs = Directory.GetDirectories(GetWorkDirPath);

            foreach (var dir in dirs)
            {
                try
                {
                    var basename = Path.GetFileName(dir);
                    // A name shorter than 8 characters, or one whose first 8 characters are not a
                    // number, throws here, and that folder is skipped and kept.
                    int dirKey = int.Parse(basename.Substring(0, 8));
                    if (nowKey > dirKey)
                    {
                        deleteDirs.Add(dir);
                    }
                }
                catch { }
            }

            foreach (var dir in deleteDirs)
            {
                try
                {
                    Directory.Delete(dir, true);
                }
                catch { }
            }
        }

        /// <summary>
        /// 指定されたkey名でワークディレクトリを作成します
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string Make(string key)
        {
            // Workフォルダ作成
            workDir = Path.Combine(GetWorkDirPath, CreateCacheRandomName(key));
            // A second call to Make replaces workDir, so Close deletes only the latest folder.
            if (!Directory.Exists(workDir))
            {
                Directory.CreateDirectory(workDir);
            }

            return WorkDir;
        }

        /// <summary>
        /// ワークディレクトリをクローズします
        /// </summary>
        public void Close()
        {
            try
            {
                // Setting IsDelete to false keeps the folder after disposal.
                if (IsDelete && Directory.Exists(workDir))
                {
                    Directory.Delete(workDir, true);
                }
            }
            catch
            {
            }
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// ワークフォルダを表示する
        /// </summary>
        public void Show()
        {
            // Opens the shared parent folder, not the folder created by Make.
            Process.Start(GetWorkDirPath);
        }
    }
}
