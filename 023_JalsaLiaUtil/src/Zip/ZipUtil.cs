/*
 * Builds zip files from a folder's contents and extracts whole zips, reading entry names in the
 * encoding carried by a ZipToolCreateParam. Every overload without a param, and every method given
 * a null param, falls back to GetCreateParam932. Creation goes through an IZipCreator from
 * CreateDefaultZipCreator: each file is added under its relative folder, then the archive is
 * saved. Extraction uses SharpZipLib, and password failures become MyBadPasswordException.
 * IsZipFile instead tries to open the file with System.IO.Compression.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace JalsaLia.Util.Zip
{
    /// <summary>
    /// zipファイルの作成と展開
    /// </summary>
    public static class ZipUtil
    {
        /// <summary>
        /// パスワードが無い、または違うために展開できない
        /// </summary>
        public class MyBadPasswordException : Exception
        {
            public MyBadPasswordException(string message, Exception inner)
                : base(message, inner)
            {
            }
        }

        /// <summary>
        /// エントリ名をShift_JIS(コードページ932)で扱う設定
        /// </summary>
        public static ZipToolCreateParam GetCreateParam932()
        {
            return new ZipToolCreateParam { EntryEncoding = Encoding.GetEncoding(932) };
        }

        public static IZipCreator CreateDefaultZipCreator(ZipToolCreateParam param)
        {
            return new ZipCreator(param);
        }

        public static void CreateZipFile932(string zipFileName, string srcDir)
        {
            CreateZipFile932(zipFileName, srcDir, string.Empty);
        }

        public static void CreateZipFile932(string zipFileName, string srcDir, string directoryPathInArchive)
        {
            CreateZipFile932(zipFileName, srcDir, directoryPathInArchive, GetCreateParam932());
        }

        /// <summary>
        /// フォルダの中身をzipにする。エントリ名は param の文字コード(既定はShift_JIS)で書く。
        /// </summary>
        /// <param name="directoryPathInArchive">zip内のフォルダ。空かnullならzipの直下。</param>
        public static void CreateZipFile932(string zipFileName, string srcDir, string directoryPathInArchive, ZipToolCreateParam param)
        {
            // Trailing separators are trimmed so that Substring(root.Length) cuts exactly the
            // root: for srcDir "C:\d\", root is "C:\d", and the file "C:\d\s\a.txt" gives "\s",
            // then "s" after TrimStart; a file directly in root gives "".
            string root = Path.GetFullPath(srcDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            using (IZipCreator zc = CreateDefaultZipCreator(param ?? GetCreateParam932()))
            {
                foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                {
                    string rel = Path.GetDirectoryName(file).Substring(root.Length).TrimStart(Path.DirectorySeparatorChar);
                    // Path.Combine with an empty first part returns rel unchanged, so with no
                    // archive folder the zip mirrors srcDir's layout.
                    zc.AddItem(file, Path.Combine(directoryPathInArchive ?? string.Empty, rel));
                }
                // Save runs once, after every file has been added; the using block then disposes
                // the creator even when an add or the save throws.
                zc.Save(zipFileName);
            }
        }

        public static void ExtractZipAll(string zipFileName, string outputDir)
        {
            ExtractZipAll(zipFileName, outputDir, GetCreateParam932());
        }

        /// <summary>
        /// zipを全て展開する。暗号化されたエントリにパスワードが無い、または違う時は MyBadPasswordException。
        /// </summary>
        public static void ExtractZipAll(string zipFileName, string outputDir, ZipToolCreateParam param)
        {
            param = param ?? GetCreateParam932();
            // CreateDirectory does nothing when the folder already exists, so extracting into an
            // existing folder is allowed and existing files of the same name are overwritten by
            // File.Create.
            Directory.CreateDirectory(outputDir);
            using (var zf = new ICSharpCode.SharpZipLib.Zip.ZipFile(zipFileName, StringCodec.FromEncoding(param.EntryEncoding)))
            {
                if (!string.IsNullOrEmpty(param.Password))
                {
                    zf.Password = param.Password;
                }
                foreach (ZipEntry entry in zf)
                {
                    // Zip entry names use '/', which is turned into the local separator before
                    // joining with outputDir.
                    string path = Path.Combine(outputDir, entry.Name.Replace('/', Path.DirectorySeparatorChar));
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(path);
                        continue;
                    }
                    // An encrypted entry with no password fails before its stream is opened;
                    // entries extracted earlier stay on disk.
                    if (entry.IsCrypted && string.IsNullOrEmpty(param.Password))
                    {
                        throw new MyBadPasswordException("パスワードが必要です:" + zipFileName, null);
                    }
                    // The parent folder is created here because a zip need not contain directory
                    // entries for every folder.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    try
                    {
                        using (Stream input = zf.GetInputStream(entry))
                        using (Stream output = File.Create(path))
                        {
                            input.CopyTo(output);
                        }
                    }
                    // A wrong password passes the one-byte check of the encryption header now and then;
                    // its garbage then fails to inflate instead.
                    catch (Exception ex) when (ex is ICSharpCode.SharpZipLib.SharpZipBaseException || ex is IndexOutOfRangeException)
                    {
                        // Only encrypted entries turn a decompression failure into
                        // MyBadPasswordException; other entries rethrow the original exception.
                        if (entry.IsCrypted)
                        {
                            throw new MyBadPasswordException("パスワードが違います:" + zipFileName, ex);
                        }
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// zipとして開けるかを返す
        /// </summary>
        public static bool IsZipFile(string fileName, ZipToolCreateParam param)
        {
            try
            {
                // Any failure to open, whether missing file, bad format or access error, is
                // reported as false rather than thrown.
                using (var archive = System.IO.Compression.ZipFile.Open(fileName, System.IO.Compression.ZipArchiveMode.Read, (param ?? GetCreateParam932()).EntryEncoding))
                {
                    return archive.Entries != null;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
