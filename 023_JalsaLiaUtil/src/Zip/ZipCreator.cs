/*
 * Collects pairs of a source file and its name inside the archive, then writes them all in one
 * Save call, choosing the library by whether a password is set. Without a password it uses
 * System.IO.Compression with the configured entry-name encoding; with one it streams each file
 * through SharpZipLib's ZipOutputStream, which encrypts every entry with the password. Source
 * files are read only at Save time, and Dispose just forgets the collected list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;

namespace JalsaLia.Util.Zip
{
    /// <summary>
    /// パスワード無しは System.IO.Compression で、パスワード付きは SharpZipLib で作る。
    /// </summary>
    internal class ZipCreator : IZipCreator
    {
        private readonly ZipToolCreateParam _param;
        private readonly List<KeyValuePair<string, string>> _items = new List<KeyValuePair<string, string>>();

        public ZipCreator(ZipToolCreateParam param)
        {
            // A null parameter falls back to the defaults: UTF-8 entry names and no password.
            _param = param ?? new ZipToolCreateParam();
        }

        public void AddItem(string fullPath, string directoryPathInArchive)
        {
            // Backslashes become forward slashes and outer slashes are trimmed, so \docs\sub\ with
            // a.txt is stored as docs/sub/a.txt; null or empty puts the file at the root.
            string dir = (directoryPathInArchive ?? string.Empty).Replace('\\', '/').Trim('/');
            string name = Path.GetFileName(fullPath);
            _items.Add(new KeyValuePair<string, string>(fullPath, dir.Length == 0 ? name : dir + "/" + name));
        }

        public void Save(string zipFileName)
        {
            if (string.IsNullOrEmpty(_param.Password))
            {
                SavePlain(zipFileName);
            }
            else
            {
                SaveWithPassword(zipFileName);
            }
        }

        private void SavePlain(string zipFileName)
        {
            // ZipArchiveMode.Create makes Save throw when the zip file already exists instead of
            // overwriting it.
            using (var archive = System.IO.Compression.ZipFile.Open(zipFileName, ZipArchiveMode.Create, _param.EntryEncoding))
            {
                foreach (var item in _items)
                {
                    archive.CreateEntryFromFile(item.Key, item.Value, CompressionLevel.Optimal);
                }
            }
        }

        private void SaveWithPassword(string zipFileName)
        {
            // The forced legacy encoding writes entry names in EntryEncoding without the UTF-8
            // flag, matching IsUnicodeText = false below.
            var codec = StringCodec.FromEncoding(_param.EntryEncoding).WithForcedLegacyEncoding();
            // FileMode.CreateNew also throws when the zip file already exists, as in the
            // unencrypted path.
            using (var fs = new FileStream(zipFileName, FileMode.CreateNew, FileAccess.Write))
            using (var zos = new ZipOutputStream(fs, codec))
            {
                zos.Password = _param.Password;
                foreach (var item in _items)
                {
                    // Setting Size before writing puts the length in the entry header up front;
                    // the timestamp is the source file's last write time.
                    var entry = new ZipEntry(item.Value) { DateTime = File.GetLastWriteTime(item.Key), IsUnicodeText = false, Size = new FileInfo(item.Key).Length };
                    zos.PutNextEntry(entry);
                    using (var input = File.OpenRead(item.Key))
                    {
                        // Bytes copied into zos are compressed and encrypted into the current
                        // entry until CloseEntry ends it.
                        input.CopyTo(zos);
                    }
                    zos.CloseEntry();
                }
            }
        }

        public void Dispose()
        {
            // Clearing the list is all the cleanup, since no file handles stay open between calls.
            _items.Clear();
        }
    }
}
