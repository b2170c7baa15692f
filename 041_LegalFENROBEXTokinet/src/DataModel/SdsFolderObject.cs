/*
 * Base for folder-backed objects. OpenFrom records a folder path after checking that it exists,
 * MakeFullPath builds child paths from it, and CloneCopyTo copies the whole folder tree elsewhere.
 * Subclasses create an instance and then call OpenFrom before using any path member.
 */
using System;

using System.IO;
namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// SdsFolderObject クラスは、パッケージのためのフォルダ構造をもつクラスの基底クラスです。
    /// </summary>
    public abstract class SdsFolderObject
    {
        // フォルダパスフィールド
        string _folderPath = null;

        protected SdsFolderObject()
        {
        }

        /// <summary>
        /// このメソッドは、指定されたパス文字列にあるフォルダを開く処理を行います。
        /// </summary>
        /// <param name="folderPath">開かれたフォルダ名</param>
        protected virtual void OpenFrom(string folderPath)
        {
            if (!Directory.Exists(folderPath))
            {
                throw new DirectoryNotFoundException(folderPath + "が存在しません");
            }

            _folderPath = folderPath;
        }

        /// <summary>
        /// このプロパティは、開かれているフォルダ名を返します。
        /// </summary>
        public string FolderPath
        {
            // Null until OpenFrom succeeds, so MakeFullPath and every path built from it rely on
            // OpenFrom having run first.
            get { return _folderPath; }
        }

        /// <summary>
        /// 指定した名前の子ファイルの絶対パスを作成して返します。
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string MakeFullPath(string fileName)
        {
            // Path.Combine joins the name to the folder: folder C:\case and "index.rdf" give
            // C:\case\index.rdf. A rooted name is returned as it is.
            return Path.Combine(this.FolderPath, fileName);
        }

        /// <summary>
        /// 指定されたパスに申請案件のクローンを作成。
        /// </summary>
        /// <param name="destinationDir">作成先のパス</param>
        public void CloneCopyTo(string destinationDir)
        {
            if (string.IsNullOrEmpty(destinationDir)) throw new ArgumentNullException("destinationDirが設定されていません");
            CopyDirectory(this.FolderPath, destinationDir);
        }

        /// <summary>
        /// Recursive copy that creates the destination if needed, copies each file with overwrite
        /// on, then repeats for each subfolder under the same name. So C:\a\x\f.txt copied from
        /// C:\a to D:\b lands at D:\b\x\f.txt. Files already in the destination but not in the
        /// source are left in place.
        /// </summary>
        private static void CopyDirectory(string sourceDirName, string destDirName)
        {
            // フォルダーが存在する場合でも、例外をスローしません
            if (!System.IO.Directory.Exists(destDirName))
            {
                System.IO.Directory.CreateDirectory(destDirName);
            }

            // すべてのファイルを現在のディレクトリにコピーします
            string[] files = System.IO.Directory.GetFiles(sourceDirName);
            foreach (string file in files)
            {
                string destpath = System.IO.Path.Combine(destDirName, System.IO.Path.GetFileName(file));
                System.IO.File.Copy(file, destpath, true);
            }

            // サブフォルダをコピーを再帰処理する
            string[] dirs = System.IO.Directory.GetDirectories(sourceDirName);
            foreach (string dir in dirs)
            {
                string newdir = System.IO.Path.Combine(destDirName, System.IO.Path.GetFileName(dir));
                CopyDirectory(dir, newdir);
            }
        }
    }
}
