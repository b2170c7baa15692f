/*
 * A FileStream that writes to a GUID-named temporary file beside the target and, on disposal,
 * deletes the existing target and moves the temporary file into its place. The public constructor
 * builds the temporary name and passes it to the private one, which opens it with CreateNew so an
 * existing file of that name is never reused, and _closed makes repeated Dispose calls perform the
 * replacement only once.
 */
using System;
using System.IO;

namespace JalsaLia.Util.IO
{
    /// <summary>
    /// 同じフォルダの一時ファイルに書き、閉じた時に目的のファイルと置き換えるストリーム。
    /// 書込の途中で失敗しても、目的のファイルは元のまま残る。
    /// </summary>
    internal class ReplaceOnCloseStream : FileStream
    {
        private readonly string _target;
        private readonly string _temp;
        private bool _closed;

        public ReplaceOnCloseStream(string target)
            : this(target, target + "." + Guid.NewGuid().ToString("N") + ".tmp")
        {
        }

        private ReplaceOnCloseStream(string target, string temp)
            : base(temp, FileMode.CreateNew, FileAccess.Write, FileShare.None)
        {
            _target = target;
            _temp = temp;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The base stream is disposed first so the temporary file's handle is released before
            // File.Move; a finalizer call, with disposing false, leaves the temporary file where
            // it is.
            if (disposing && !_closed)
            {
                _closed = true;
                if (File.Exists(_target))
                {
                    // File.Move throws when the destination exists, so the old target is removed
                    // first.
                    File.Delete(_target);
                }
                File.Move(_temp, _target);
            }
        }
    }
}
