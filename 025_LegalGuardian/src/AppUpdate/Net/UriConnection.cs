/*
 * Opens an http, https or file URI and returns a stream over its content. It keeps the last
 * response so its Last-Modified value and headers can be read after GetInputStream. An
 * If-Modified-Since date set beforehand is sent only on HTTP requests. Each GetInputStream closes
 * the previous response, and Dispose closes the current one. The returned stream therefore stays
 * valid only until the next call or disposal.
 */
using System;
using System.IO;
using System.Net;

namespace Legal.Guardian.AppUpdate.Net {
    /// <summary>
    /// URI(http, https, file)のリソースへの接続。
    /// HTTPのエラー応答(304 Not Modifiedを含む)はGetInputStreamからWebExceptionとして通知されます。
    /// </summary>
    public class UriConnection : IDisposable {
        private Uri mUri;
        /// <summary>
        /// Null means no If-Modified-Since header is sent. Once the property is set, it cannot be
        /// cleared back to null.
        /// </summary>
        private DateTime? mIfModifiedSince;
        private WebResponse mResponse;

        public static UriConnection CreateUriConnection(string uriString) {
            return CreateUriConnection(new Uri(uriString));
        }

        public static UriConnection CreateUriConnection(Uri uri) {
            if (uri == null) throw new ArgumentNullException("uri");
            return new UriConnection(uri);
        }

        protected UriConnection(Uri uri) {
            this.mUri = uri;
        }

        public Uri URI {
            get { return this.mUri; }
        }

        /// <summary>
        /// HTTPのIf-Modified-Since。GetInputStreamの前に設定します。
        /// </summary>
        public DateTime IfModifiedSince {
            // When nothing has been set, this returns DateTime.MinValue, which cannot be told
            // apart from a real MinValue.
            get { return this.mIfModifiedSince.GetValueOrDefault(); }
            set { this.mIfModifiedSince = value; }
        }

        /// <summary>
        /// リソースに接続し、その内容を読むストリームを返します。
        /// </summary>
        public Stream GetInputStream() {
            // Closes any earlier response first, so calling this again opens a fresh request. A
            // stream returned by the previous call becomes unusable.
            this.CloseResponse();
            WebRequest req = WebRequest.Create(this.mUri);
            HttpWebRequest httpReq = req as HttpWebRequest;
            // Only HTTP(S) requests get the header. For file URIs the date is ignored.
            if (httpReq != null && this.mIfModifiedSince.HasValue) {
                httpReq.IfModifiedSince = this.mIfModifiedSince.Value;
            }
            // Error statuses, including 304 when the resource is unchanged, throw a WebException
            // here. In that case no response is stored.
            this.mResponse = req.GetResponse();
            return this.mResponse.GetResponseStream();
        }

        /// <summary>
        /// 応答のLast-Modified（fileはファイルの更新日時）。分からなければnull。
        /// </summary>
        public DateTime? LastModified {
            get {
                HttpWebResponse httpRes = this.mResponse as HttpWebResponse;
                if (httpRes != null) {
                    // The raw header is checked first because HttpWebResponse.LastModified falls
                    // back to the current time when the header is absent. That fallback would look
                    // like a fresh change.
                    if (string.IsNullOrEmpty(httpRes.Headers[HttpResponseHeader.LastModified])) {
                        return null;
                    }
                    return httpRes.LastModified;
                }
                if (this.mResponse != null && this.mUri.IsFile) {
                    // For file URIs the time is read from disk when this property is read, not
                    // when the response arrived.
                    return File.GetLastWriteTime(this.mUri.LocalPath);
                }
                return null;
            }
        }

        /// <summary>
        /// 応答ヘッダ全体（HTTPはステータス行を含む）
        /// </summary>
        public string GetResponseHeaderAll() {
            if (this.mResponse == null) {
                return string.Empty;
            }
            HttpWebResponse httpRes = this.mResponse as HttpWebResponse;
            if (httpRes != null) {
                // Builds a status line such as "HTTP/1.1 200 OK\r\n" ahead of the header block.
                return string.Format("HTTP/{0} {1} {2}\r\n", httpRes.ProtocolVersion, (Int32)httpRes.StatusCode, httpRes.StatusDescription)
                    + httpRes.Headers.ToString();
            }
            return this.mResponse.Headers.ToString();
        }

        private void CloseResponse() {
            if (this.mResponse != null) {
                this.mResponse.Close();
                this.mResponse = null;
            }
        }

        public void Dispose() {
            this.CloseResponse();
        }
    }
}
