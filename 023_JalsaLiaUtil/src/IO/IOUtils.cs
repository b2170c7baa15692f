/*
 * Shared file and stream helpers: plain open and copy helpers, recursive folder copy and delete
 * that clear read-only attributes first, and OpenTransactStream, which opens a file in one of the
 * TransactStreamMode ways and retries while another holder has it. Open maps each mode to a
 * FileMode, FileAccess and FileShare combination, or to a ReplaceOnCloseStream for Overwrite, and
 * every writing mode creates the parent folder first. OpenTransactStream catches the IOException
 * that a sharing conflict throws, sleeps 100 ms and tries again until the timeout, but gives up at
 * once when a read mode finds the file absent.
 */
using System;
using System.IO;
using System.Threading;

namespace JalsaLia.Util.IO
{
    /// <summary>
    /// ファイル・フォルダ・ストリームの共通処理
    /// </summary>
    public static class IOUtils
    {
        /// <summary>
        /// トランザクションストリームの開き方
        /// </summary>
        public enum TransactStreamMode
        {
            /// <summary>読込。書込中の間は待つ。</summary>
            Read,
            /// <summary>読込。他の読込・書込を妨げない。</summary>
            ReadOnly,
            /// <summary>書込(作り直し)。閉じるまで他を締め出す。</summary>
            Write,
            /// <summary>一時ファイルに書き、閉じた時に置き換える。読む側は旧版か新版の全体を見る。</summary>
            Overwrite,
            /// <summary>読込と書き戻し。閉じるまで他を締め出す。</summary>
            Update,
            /// <summary>排他ロック。閉じるまで他を締め出す。</summary>
            Exclude,
            /// <summary>書込ロック。閉じるまで他を締め出す。</summary>
            WriteLock,
        }

        /// <summary>ロックを待つ既定の秒数</summary>
        private const int DefaultTimeoutSeconds = 30;

        public static Stream GetInputStream(string path)
        {
            // FileShare.Read lets other readers in but makes this open fail while a writer holds
            // the file.
            return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// 書込用に開く。フォルダがなければ作り、既存のファイルは作り直す。
        /// </summary>
        public static Stream GetOutputStream(string path)
        {
            CreateParentDirectory(path);
            // FileMode.Create truncates an existing file, and FileShare.None keeps other openers
            // out until the stream is disposed.
            return new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
        }

        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[81920];
            int read;
            // Copies from the input's current position until Read returns 0; neither stream is
            // flushed or closed here.
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// フォルダを中身ごとコピーする。コピー先に同名のファイルがあれば上書きする。
        /// </summary>
        public static void CopyDirectory(string src, string dst)
        {
            Directory.CreateDirectory(dst);
            foreach (string file in Directory.GetFiles(src))
            {
                string target = Path.Combine(dst, Path.GetFileName(file));
                if (File.Exists(target))
                {
                    // File.Copy refuses to overwrite a read-only target, so its attributes are
                    // reset to Normal first.
                    File.SetAttributes(target, FileAttributes.Normal);
                }
                File.Copy(file, target, true);
            }
            // Subfolders are copied by recursion after the files, so the whole tree below src is
            // reproduced under dst.
            foreach (string dir in Directory.GetDirectories(src))
            {
                CopyDirectory(dir, Path.Combine(dst, Path.GetFileName(dir)));
            }
        }

        /// <summary>
        /// フォルダを中身ごと削除する。読取専用のファイルも消す。無ければ何もしない。
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(path))
            {
                // File.Delete fails on read-only files, so attributes are reset to Normal first.
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
            foreach (string dir in Directory.GetDirectories(path))
            {
                DeleteDirectory(dir);
            }
            // Resetting the folder's own attributes clears a read-only flag so the non-recursive
            // Directory.Delete can remove it once its contents are gone.
            File.SetAttributes(path, FileAttributes.Directory);
            Directory.Delete(path, false);
        }

        public static Stream OpenTransactStream(string path, TransactStreamMode mode)
        {
            return OpenTransactStream(path, mode, DefaultTimeoutSeconds);
        }

        /// <summary>
        /// 他のプロセス・スレッドと取り合うファイルを開く。相手が閉じるまで timeoutSeconds 秒まで待つ。
        /// </summary>
        public static Stream OpenTransactStream(string path, TransactStreamMode mode, int timeoutSeconds)
        {
            // The deadline is wall-clock time; with a timeout of 0 or less, the first failed
            // attempt is rethrown.
            DateTime limit = DateTime.Now.AddSeconds(timeoutSeconds);
            while (true)
            {
                try
                {
                    return Open(path, mode);
                }
                catch (IOException)
                {
                    // For Read and ReadOnly a missing file raises FileNotFoundException, itself an
                    // IOException, so without this check it would be retried until the deadline;
                    // other IO failures such as a sharing violation keep the loop going.
                    if (DateTime.Now >= limit || (mode != TransactStreamMode.Overwrite && IsMissing(path, mode)))
                    {
                        throw;
                    }
                }
                // The 100 ms pause keeps the loop from spinning; UnauthorizedAccessException and
                // other non-IO exceptions are not caught and leave at once.
                Thread.Sleep(100);
            }
        }

        private static bool IsMissing(string path, TransactStreamMode mode)
        {
            // Only the two read modes treat a missing file as final, since the writing modes
            // create it.
            return (mode == TransactStreamMode.Read || mode == TransactStreamMode.ReadOnly) && !File.Exists(path);
        }

        private static Stream Open(string path, TransactStreamMode mode)
        {
            switch (mode)
            {
                case TransactStreamMode.Read:
                    return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                case TransactStreamMode.ReadOnly:
                    // FileShare.ReadWrite lets later writers open the file too, but this open
                    // still waits while a holder opened it with FileShare.None.
                    return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                case TransactStreamMode.Write:
                    CreateParentDirectory(path);
                    return new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
                case TransactStreamMode.Overwrite:
                    CreateParentDirectory(path);
                    // The target itself is not opened here, so readers keep seeing the old content
                    // until the stream is disposed and the temporary file takes its place.
                    return new ReplaceOnCloseStream(path);
                case TransactStreamMode.Update:
                    CreateParentDirectory(path);
                    return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                default:
                    CreateParentDirectory(path);
                    // Exclude, WriteLock and any other value open read-write without truncating
                    // and create the file if missing, the same as Update.
                    return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
        }

        private static void CreateParentDirectory(string path)
        {
            // GetDirectoryName returns null for a root path, which the check skips.
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
    }
}
