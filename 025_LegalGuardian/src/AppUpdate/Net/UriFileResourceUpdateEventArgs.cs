/*
 * Progress event data for UriFileResourceUpdater that adds the update stage and the connection to
 * the byte counts kept by StreamCopyEventArgs. The updater supplies the connection only with the
 * Connected stage; Downloading and Finished carry null.
 */
using System;

namespace Legal.Guardian.AppUpdate.Net {
    /// <summary>
    /// 指定Uri先リソースで指定ファイルをローカルファイルへ更新するステータスです
    /// </summary>
    public class UriFileResourceUpdateEventArgs : StreamCopyEventArgs {
        private UriFileResourceUpdateStatus mStat;
        private UriConnection mConnection;

        public UriFileResourceUpdateEventArgs(UriFileResourceUpdateStatus stat, UriConnection con, Int64 thisTimeCopy, Int64 totalCopy)
            : base(thisTimeCopy, totalCopy) {
            this.mStat = stat;
            this.mConnection = con;
        }

        /// <summary>ダウンロードステータス</summary>
        public UriFileResourceUpdateStatus Status {
            get { return this.mStat; }
        }

        /// <summary>
        /// ダウンロードに使用しているUriConnectionオブジェクト
        /// </summary>
        public UriConnection Connection {
            get { return this.mConnection; }
        }

    }
}
