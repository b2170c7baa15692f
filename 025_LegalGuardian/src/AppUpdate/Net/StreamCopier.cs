/*
 * Copies one stream into another in chunks of CopyBufferSize bytes and raises ProgressChanged
 * after each chunk with that chunk's size and the running total. A caller stops the loop with
 * Cancel, usually from a ProgressChanged handler. DoCopy clears the flag when it starts, so Cancel
 * only takes effect while a copy is running.
 */
using System;
using System.IO;

namespace Legal.Guardian.AppUpdate.Net {
    /// <summary>
    /// StreamのD&Dを行い、進捗状況の通知とキャンセル処理を扱います
    /// </summary>
    public class StreamCopier {
        private Int32 mBufSiz = 4096;
        private bool mCancel = false;
        /// <summary>
        /// Running total of bytes written; DoCopy does not reset it, so on a reused instance it
        /// continues from the previous copy's count.
        /// </summary>
        private Int64 mTotalBytes = 0; // リモートファイルサイズ相当

        public Int32 CopyBufferSize {
            get { return this.mBufSiz; }
            set { this.mBufSiz = value; }
        }

        public bool IsCancel {
            get { return this.mCancel; }
        }


        public void Cancel() {
            this.mCancel = true;
        }


        /// <summary>ダウンロード進捗状態の変化</summary>
        public event EventHandler<StreamCopyEventArgs> ProgressChanged;

        /// <summary>コピーした累計byte数を返すプロパティ</summary>
        public long CopyBytes {
            get { return this.mTotalBytes; }
        }


        public void DoCopy(System.IO.Stream source, System.IO.Stream destination) {
            this.mCancel = false;
            if (source == null) {
                throw new ArgumentNullException("source");
            }
            if (destination == null) {
                throw new ArgumentNullException("destination");
            }
            // A size below 1 is raised to 1 and stored back, so after CopyBufferSize is set to 0
            // or -5, every read asks for one byte.
            if (this.mBufSiz < 1) this.mBufSiz = 1;
            byte[] buffer = new byte[this.mBufSiz];
            if (buffer == null) {
                throw new OutOfMemoryException("バッファが確保できませんでした");
            }

            bool bContinue = true;
            while (bContinue) {
                // Cancel is checked only between chunks, so a chunk already read has been written
                // and reported before the loop stops.
                if (this.mCancel) {
                    if (this.mTotalBytes > 0) {
                        destination.Flush();
                    }
                    bContinue = false;
                } else {
                    Int32 sz = source.Read(buffer, 0, buffer.Length);
                    // Read returning 0 marks the end of the source, and the flush there leaves
                    // everything in the destination before DoCopy returns.
                    if (sz > 0) {
                        destination.Write(buffer, 0, sz);
                        this.mTotalBytes += sz;
                        this.OnProgressChanged(new StreamCopyEventArgs(sz, this.mTotalBytes));
                    } else {
                        destination.Flush();
                        bContinue = false;
                    }
                }
            }
        }

        protected virtual void OnProgressChanged(StreamCopyEventArgs e) {
            if (this.ProgressChanged != null) {
                this.ProgressChanged(this, e);
            }
        }
    }
}
