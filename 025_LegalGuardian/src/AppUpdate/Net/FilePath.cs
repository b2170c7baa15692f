/*
 * Wraps one file-system path, file or folder, with the checks and operations an update step needs:
 * existence, timestamps, move, delete, copy, folder creation and listing. It also builds sibling
 * temp-file names and opens files for writing. Most members pass the stored path straight to
 * System.IO. A relative path is therefore resolved against the current directory at each call, not
 * when the object is made. Folder-creating members make any missing parents before writing.
 */
using System;
using System.IO;

namespace Legal.Guardian.AppUpdate.Net {
    /// <summary>
    /// ファイルまたはフォルダのパスと、その操作
    /// </summary>
    public class FilePath {
        /// <summary>
        /// Stored exactly as given, without normalizing. Only AbsoluteFile and the members that
        /// call it resolve it to a full path.
        /// </summary>
        private string mPath;

        /// <summary>一時フォルダ</summary>
        public static string WinTempDir {
            get { return Path.GetTempPath(); }
        }

        public FilePath(string path) {
            if (path == null) throw new ArgumentNullException("path");
            this.mPath = path;
        }

        /// <summary>
        /// Path.Combine returns the name alone when the name is rooted. For example, ("C:\a",
        /// "D:\b") gives "D:\b".
        /// </summary>
        public FilePath(string parentPath, string name)
            : this(Path.Combine(parentPath, name)) {
        }

        public FilePath(FilePath parent, string name)
            : this(parent.mPath, name) {
        }

        /// <summary>フルパス</summary>
        public string AbsoluteFile {
            get { return Path.GetFullPath(this.mPath); }
        }

        /// <summary>ファイル名（フォルダ名）</summary>
        public string FileName {
            // Trailing separators are trimmed so a folder path such as "C:\kits\1.0\" yields "1.0"
            // rather than an empty string.
            get { return Path.GetFileName(this.mPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)); }
        }

        public bool IsExists {
            get { return this.IsFile || this.IsDirectory; }
        }

        public bool IsFile {
            get { return File.Exists(this.mPath); }
        }

        public bool IsDirectory {
            get { return Directory.Exists(this.mPath); }
        }

        /// <summary>
        /// ファイルの最終更新日時。ファイルが無ければnull。nullの設定は何もしません。
        /// </summary>
        public DateTime? LastModified {
            get {
                // Gives the local-time write stamp. It is null for a folder or a missing path,
                // because only files are checked.
                if (this.IsFile) return File.GetLastWriteTime(this.mPath);
                return null;
            }
            set {
                if (value.HasValue) {
                    File.SetLastWriteTime(this.mPath, value.Value);
                }
            }
        }

        /// <summary>
        /// ファイルまたはフォルダを移動（名前変更）します。
        /// </summary>
        public void RenameTo(FilePath dest) {
            // Anything that is not an existing folder goes to File.Move. A missing source
            // therefore throws from File.Move.
            if (this.IsDirectory) {
                Directory.Move(this.mPath, dest.mPath);
            } else {
                File.Move(this.mPath, dest.mPath);
            }
        }

        /// <summary>
        /// ファイルまたは空のフォルダを削除します。
        /// </summary>
        public void Delete() {
            if (this.IsDirectory) {
                // This delete is not recursive, so a folder with contents throws an IOException.
                // DeleteDirs is the recursive form.
                Directory.Delete(this.mPath);
            } else {
                this.DeleteFile();
            }
        }

        public void DeleteFile() {
            File.Delete(this.mPath);
        }

        /// <summary>
        /// フォルダを中身ごと削除します。
        /// </summary>
        public void DeleteDirs() {
            Directory.Delete(this.mPath, true);
        }

        public void MakeDirs() {
            // Creates every missing parent. It does nothing if the folder already exists.
            Directory.CreateDirectory(this.mPath);
        }

        /// <summary>
        /// サブフォルダの名前の一覧
        /// </summary>
        public string[] GetSubDirectoryList() {
            string[] dirs = Directory.GetDirectories(this.mPath);
            for (int i = 0; i < dirs.Length; i++) {
                // Full paths are reduced to bare names; for example, "C:\kits\1.0" becomes "1.0".
                dirs[i] = Path.GetFileName(dirs[i]);
            }
            return dirs;
        }

        /// <summary>
        /// 指定パスへファイルをコピーします。コピー先のフォルダが無ければ作ります。
        /// </summary>
        public void CopyFile(string destPath, bool overwrite) {
            // The path is resolved to a full path first. Otherwise a bare file name such as
            // "a.txt" would give an empty folder name, and CreateDirectory would throw on it.
            string dir = Path.GetDirectoryName(Path.GetFullPath(destPath));
            Directory.CreateDirectory(dir);
            File.Copy(this.mPath, destPath, overwrite);
        }

        /// <summary>
        /// 指定フォルダへ同じ名前でファイルをコピーします。
        /// </summary>
        public void CopyFileToDir(string destDir, bool overwrite) {
            this.CopyFile(Path.Combine(destDir, this.FileName), overwrite);
        }

        /// <summary>
        /// 同じフォルダに置く一時ファイルのパス
        /// </summary>
        public FilePath MakeFamilyTempFilePath() {
            string dir = Path.GetDirectoryName(this.AbsoluteFile);
            // The "N" format gives 32 hex digits without hyphens, for example
            // "KitManifest.xml.3f2a….tmp". This keeps the temp file on the same volume as the
            // target.
            return new FilePath(dir, this.FileName + "." + Guid.NewGuid().ToString("N") + ".tmp");
        }

        /// <summary>
        /// 書き込み用に開きます。フォルダが無ければ作り、既存のファイルは作り直します。
        /// </summary>
        public Stream CreateOutputStream() {
            Directory.CreateDirectory(Path.GetDirectoryName(this.AbsoluteFile));
            // FileMode.Create truncates an existing file, and FileShare.None keeps others out
            // until the caller disposes the stream.
            return new FileStream(this.mPath, FileMode.Create, FileAccess.Write, FileShare.None);
        }
    }
}
