/*
 * Small file-system checks and a save helper: existence tests that treat null or empty paths as
 * absent, the application base folder, write probes for folders and files, and a stream-to-file
 * copy that reports failure as false instead of throwing. ProveFileAccess builds on
 * ProveDirectoryAccess, and SaveBinaryStream relies on IOUtils to create the parent folder and
 * copy the bytes.
 */
using System;
using System.IO;
using System.Text;

namespace JalsaLia.Util.IO
{
    /// <summary>
    /// ファイルの存在・書込確認と保存
    /// </summary>
    public static class FileUtility
    {
        /// <summary>
        /// テキストファイルの文字コード(Shift_JIS)
        /// </summary>
        public static Encoding FileEncoding
        {
            get { return Encoding.GetEncoding(932); }
        }

        public static bool FileExists(string path)
        {
            // A null or empty path gives false before the file system is asked.
            return !string.IsNullOrEmpty(path) && File.Exists(path);
        }

        public static bool DirectoryExists(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        /// <summary>
        /// アプリケーションの起動フォルダ
        /// </summary>
        public static string GetAppStartupPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// フォルダに書き込めるかを確かめる。無ければ作る。
        /// </summary>
        public static bool ProveDirectoryAccess(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                // A random GUID name keeps the probe from colliding with an existing file or with
                // another probe running at the same time.
                string probe = Path.Combine(path, Guid.NewGuid().ToString("N") + ".tmp");
                // Creating and then deleting a real file proves both write and delete rights,
                // which the folder's existence alone does not show.
                File.WriteAllBytes(probe, new byte[0]);
                File.Delete(probe);
                return true;
            }
            catch (Exception)
            {
                // Any failure, including a null or invalid path, missing permission or a locked
                // folder, is reported as false.
                return false;
            }
        }

        /// <summary>
        /// ファイルに書き込めるかを確かめる。フォルダが無ければ作る。
        /// </summary>
        public static bool ProveFileAccess(string fileName)
        {
            try
            {
                // GetFullPath resolves a relative name against the current folder, so a bare file
                // name still yields a parent folder to probe.
                string dir = Path.GetDirectoryName(Path.GetFullPath(fileName));
                if (!ProveDirectoryAccess(dir))
                {
                    return false;
                }
                if (File.Exists(fileName))
                {
                    // Opening an existing file for write with FileShare.None fails while another
                    // process has it open or when it is read-only; the stream is closed at once
                    // and the content is left unchanged.
                    using (new FileStream(fileName, FileMode.Open, FileAccess.Write, FileShare.None))
                    {
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// ストリームの残りをファイルに保存する。失敗すると false。
        /// </summary>
        public static bool SaveBinaryStream(Stream stream, string fileName)
        {
            try
            {
                // GetOutputStream creates missing folders and truncates an existing file; the copy
                // runs from the stream's current position to its end.
                using (Stream os = IOUtils.GetOutputStream(fileName))
                {
                    IOUtils.CopyStream(stream, os);
                }
                return true;
            }
            catch (Exception)
            {
                // Exceptions from opening, reading or writing all become false, so the caller
                // learns only success or failure.
                return false;
            }
        }
    }
}
