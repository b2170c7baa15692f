/*
 * Carries one progress report for a stream copy: the bytes in the latest chunk and the running
 * total so far.
 */
using System;

namespace Legal.Guardian.AppUpdate.Net {
    /// <summary>
    /// Streamコピーの進捗状況
    /// </summary>
    public class StreamCopyEventArgs : EventArgs {
        private Int64 mThisTimeCopy;
        private Int64 mTotalCopy;

        /// <summary>
        /// Both counts are stored as given, and nothing checks their range or how they relate.
        /// </summary>
        public StreamCopyEventArgs(Int64 thisTimeCopy, Int64 totalCopy) {
            this.mThisTimeCopy = thisTimeCopy;
            this.mTotalCopy = totalCopy;
        }

        /// <summary>今回コピーしたbyte数</summary>
        public Int64 ThisTimeCopyBytes {
            get { return this.mThisTimeCopy; }
        }

        /// <summary>コピーした累計byte数</summary>
        public Int64 TotalCopyBytes {
            get { return this.mTotalCopy; }
        }
    }
}
