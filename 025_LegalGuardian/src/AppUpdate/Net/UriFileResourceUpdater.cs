/*
 * Refreshes a local file from a remote resource. DoUpdate records the target and resets state.
 * Download opens the connection, sending If-Modified-Since from the local file's time unless the
 * update is forced, and streams the body into a temporary sibling file through a StreamCopier.
 * CommitReplace then swaps that file in for the target. Listeners get Connected once the response
 * stream opens, Downloading for each chunk, and Finished at the end. A 304 response leaves
 * ResultStatus at NotChange, other failures surface as ApplicationException, and a cancel ends as
 * UserCancel with the temporary file removed.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Security;

namespace Legal.Guardian.AppUpdate.Net {
    /// <summary>
    /// RFC2616に従うものとする。
    /// 
    /// 順序
    /// ------------
    /// (1) StatusCode==200 : 到達（ネットワーク)成功
    /// (2) IfModifiedSince を処理する
    /// (3) StatusCode==304 : 未更新である
    /// (4) StatusCode != 200 : エラー
    /// (5) 更新処理の実行
    /// </summary>
    public class UriFileResourceUpdater {
        private FilePath mTargetFile;
        private UriConnection uriCon;
        private DateTime? mLastModified = null;
        private String mResponseHeaderString = String.Empty;
        /// <summary>
        /// Each DoUpdate starts at NotChange; only CommitReplace sets Replace, and only the finally
        /// block in DoUpdate sets UserCancel.
        /// </summary>
        private UriFileResourceUpdateResultStatus mResultStatus = UriFileResourceUpdateResultStatus.NotChange;
        private FilePath mTemp; // 一時ファイル
        private bool mCancel = false;
        /// <summary>
        /// Byte counts from the latest StreamCopier event, copied into every event this class
        /// raises; DoUpdate does not reset them between calls.
        /// </summary>
        private Int64 mThisTimeCopy = 0;
        private Int64 mTotalCopy = 0;

        /// <summary>ダウンロード状態の変化</summary>
        public event EventHandler<UriFileResourceUpdateEventArgs> ProgressChanged;

        /// <summary>更新処理結果</summary>
        public UriFileResourceUpdateResultStatus ResultStatus {
            get { return this.mResultStatus; }
        }

        /// <summary>
        /// リモートリソースの更新処理を行います。
        /// </summary>
        /// <param name="uriCon"></param>
        /// <param name="targetFile">ローカルの更新対象ファイルのパス文字列</param>
        public void DoUpdate(UriConnection uriCon, string targetFile, bool bForceUpdate) {
            if (uriCon == null) throw new ArgumentNullException("uriCon");
            this.uriCon = uriCon;
            // An empty path is rejected the same way as null, with ArgumentNullException.
            if (String.IsNullOrEmpty(targetFile)) throw new ArgumentNullException("targetFile");
            this.mTargetFile = new FilePath(targetFile);
            this.mCancel = false;
            this.mResultStatus = UriFileResourceUpdateResultStatus.NotChange;

            try {
                this.Download(bForceUpdate);
            } catch (Exception ex) {
                string url = "";
                try {
                    url = uriCon.URI.ToString();
                } catch {
                }
                string file = "";
                try {
                    file = this.mTargetFile.AbsoluteFile;
                } catch {
                }
                string msg = url + "から" + file + "へのファイルアップデート処理に失敗しました";
                ApplicationException aEx = new ApplicationException(msg, ex);
                throw aEx;
            } finally {
                this.ClearTemp();

                if (this.mCancel) {
                    this.mResultStatus = UriFileResourceUpdateResultStatus.UserCancel;
                }
            }
            // Finished is raised only when no exception escaped, which includes the 304 case,
            // where no Connected or Downloading event came before it.
            this.OnProgressChanged(this.CreateEventArgs(UriFileResourceUpdateStatus.Finished, null));
        }

        /// <summary>
        /// 更新処理をキャンセルする。
        /// PCの処理状態によっては効かない場合もある。
        /// いくらか処理がすすんだ後にキャンセルされる根拠は無く、直後にダウンロードが完了して実行に移される処理ミスが発生する事もある。
        /// </summary>
        public void Cancel() {
            this.mCancel = true;
        }

        /// <summary>
        /// 最終変更時刻( HTTP Last-Modified Entity Header Fields )を返すプロパティ
        /// </summary>
        /// <returns></returns>
        public DateTime? GetLastModified() {
            return this.mLastModified;
        }
        /// <summary>
        /// Http応答ヘッダ(status las)
        /// </summary>
        public string GetResponseHeaderString() {
            return this.mResponseHeaderString;
        }

        private void Download(bool bForceUpdate) {
            // あえてローカル変数を使う
            // 更新処理に時間がかかる中でUriConnectionインスタンスに対する操作が
            // 行われたとしても影響を受けないように。
            UriConnection con = this.uriCon;

            // ターゲットファイルの存在を確認し、存在するならIfModifiedSinceに指定する
            if (!bForceUpdate) {
                // Example: a local file stamped with the server's earlier Last-Modified makes the
                // request conditional, and an unchanged resource answers 304; when this value is
                // absent no header is set and the whole resource is requested.
                DateTime? lm = this.mTargetFile.LastModified;
                if (lm.HasValue) {
                    con.IfModifiedSince = lm.Value;
                }
            }
            try {
                using (Stream inStream = con.GetInputStream()) {

                    this.OnProgressChanged(this.CreateEventArgs(UriFileResourceUpdateStatus.Connected, con));

                    // GetInputStream()で接続不成功など失敗すれば少なくともここはtryにしない（判別できないため）
                    // ここではたかだか変更日時がnullになる程度・・重要事項でもないのでキャプチャすることにする
                    DateTime? dtLastModified = con.LastModified;
                    try {
                        this.mResponseHeaderString = con.GetResponseHeaderAll();
                        this.mLastModified = con.LastModified;
                    } catch {
                    }

                    // The body goes to a separate temporary file, so the existing target stays
                    // untouched until the whole response has been copied.
                    this.mTemp = this.mTargetFile.MakeFamilyTempFilePath();
                    using (Stream outStream = this.mTemp.CreateOutputStream()) {

                        StreamCopier copier = new StreamCopier();
                        // The handler both relays progress and, after Cancel, stops the copier; it
                        // is detached in finally so the copier no longer refers to this updater
                        // once the copy ends.
                        copier.ProgressChanged += this.HandleStreamCopyEvent;
                        try {
                            copier.DoCopy(inStream, outStream);
                        } finally {
                            copier.ProgressChanged -= this.HandleStreamCopyEvent;
                        }
                        // The copier is new for this call, so CopyBytes is the total for this
                        // download only, including a partial one ended by cancel.
                        this.mTotalCopy = copier.CopyBytes;
                    }
                    // Called after the output stream's using block has closed the temporary file,
                    // so the file is complete and no longer held open when it is renamed.
                    this.CommitReplace(dtLastModified);
                }
            } catch (WebException ex) {
                // エラーステータスコードの解析に当処理を持たせるんじゃねえ感もありますが・・
                // とにかくステータスコード解析程度の処理はCatchするこのクラスが担わざるを得まいなあ。
                // 温情(ヲイ)してるわけじゃないよ・・・
                // WebResponseをメンバ変数に出来ない状況の中で、HttpWebResponse
                // .HeaderによるRFC準拠のレスポンスヘッダ文字列を再構築するにはこれが最もスマートな気がする。

                bool bNotModified = false;
                WebResponse response = ex.Response;
                if (response != null) {
                    HttpWebResponse httpRes = response as HttpWebResponse;
                    if (httpRes != null) {
                        try {
                            // RFC2616準拠の書式でレスポンス文字列を生成する
                            StringBuilder sb = new StringBuilder();
                            // Example: a 304 over HTTP 1.1 produces the status line "HTTP/1.1 304"
                            // plus the server's reason text, followed by the header block.
                            sb.AppendFormat("HTTP/{0} {1} {2}\r\n", httpRes.ProtocolVersion, (Int32)httpRes.StatusCode, httpRes.StatusDescription);
                            sb.Append(httpRes.Headers.ToString());
                            this.mResponseHeaderString = sb.ToString();
                        } catch {
                        }
                        // Only 304 counts as success here; any other status, a non-HTTP response
                        // or no response at all falls through to the rethrow.
                        if (httpRes.StatusCode == HttpStatusCode.NotModified) {
                            bNotModified = true;
                        }
                    }
                    response.Close();
                }
                if (false == bNotModified) {
                    // The bare throw keeps the original WebException and its stack trace, and
                    // DoUpdate then wraps it.
                    throw;
                }
            }
        }

        private UriFileResourceUpdateEventArgs CreateEventArgs(UriFileResourceUpdateStatus stat, UriConnection con) {
            return new UriFileResourceUpdateEventArgs(stat, con, this.mThisTimeCopy, this.mTotalCopy);
        }

        protected virtual void OnProgressChanged(UriFileResourceUpdateEventArgs e) {
            if (this.ProgressChanged != null) {
                this.ProgressChanged(this, e);
            }
        }

        private void HandleStreamCopyEvent(object sender, StreamCopyEventArgs e) {
            // After Cancel, progress is no longer forwarded and the copier stops before its next
            // read; CommitReplace then skips the swap, and ClearTemp in DoUpdate deletes the
            // partial temporary file.
            if (this.mCancel) {
                StreamCopier cp = sender as StreamCopier;
                if (cp != null) {
                    cp.Cancel();
                }
            } else {
                this.mThisTimeCopy = e.ThisTimeCopyBytes;
                this.mTotalCopy = e.TotalCopyBytes;
                this.OnProgressChanged(this.CreateEventArgs(UriFileResourceUpdateStatus.Downloading, null));
            }
        }

        private void CommitReplace(DateTime? dtLastModified) {
            // Skipped after a cancel or when no temporary file exists, which leaves the target
            // file untouched.
            if (!this.mCancel && this.mTemp.IsFile) {
                if (dtLastModified.HasValue) {
                    // Stamping the server's Last-Modified on the file that becomes the target
                    // means the next non-forced update sends that time as If-Modified-Since.
                    this.mTemp.LastModified = dtLastModified;
                }
                if (this.mTargetFile.IsFile) {
                    this.mTargetFile.DeleteFile();
                }
                this.mTemp.RenameTo(this.mTargetFile);

                // Commitの成否チェック
                if (this.mTargetFile.IsFile) {
                    this.mResultStatus = UriFileResourceUpdateResultStatus.Replace;
                }
            }
        }

        private void ClearTemp() {
            try {
                // Errors are swallowed so that cleanup never replaces the exception or result
                // DoUpdate is already handling.
                if (this.mTemp != null && this.mTemp.IsFile) {
                    this.mTemp.DeleteFile();
                }
            } catch {
            }
        }

    }
}
