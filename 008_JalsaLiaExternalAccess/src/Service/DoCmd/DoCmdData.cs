/*
 * Message containers for DoCmd calls. AbstractDoCmdData carries a header dictionary, a text body
 * and an optional stream. DoCmdRequest and DoCmdResponse add the request and response roles, and
 * the response also carries a ResponseStatus. DoCmdDataHeaderDef gathers header names and
 * content-type values. The error and not-supported responses preset their status and pass an
 * exception to SetExceptionBody.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace JalsaLia.ExternalAccess.Service.DoCmd
{
    #region 抽象クラス
    public abstract class AbstractDoCmdData : MarshalByRefObject, IJalsaLiaDoCmdData, IJalsaLiaDoCmdStream
    {
        /// <summary>リクエストに格納する電文ヘッダ部
        /// </summary>
        private Dictionary<string, string> _header = null;

        /// <summary>リクエストに格納する電文本文部
        /// </summary>
        private string _body = string.Empty;

        /// <summary>リクエストに格納するストリーム
        /// </summary>
        private Stream _streambody = null;

        /// <summary>引数なしコンストラクタ
        /// </summary>
        public AbstractDoCmdData()
        {
        }

        /// <summary>data情報から格納していたdataを設定するコンストラクタ
        /// </summary>
        /// <param name="data"></param>
        public AbstractDoCmdData(IJalsaLiaDoCmdData data)
        {
            //dataの中で、ヘッダがなければ、初期化をしない。
            if (data.Header != null)
            {
                // The copy gets its own case-insensitive dictionary, so later header changes don't
                // reach the source. Source keys that differ only in case make this throw
                // ArgumentException.
                this._header = new Dictionary<string, string>(data.Header, StringComparer.CurrentCultureIgnoreCase);
            }

            //dataの中で、bodyがなければ、bodyは処理しない。
            if (!string.IsNullOrEmpty(data.Body))
            {
                // A null or empty source body leaves the default empty string, and this
                // constructor never copies the stream.
                this._body = data.Body;
            }
        }


        #region プロパティの定義
        /// <summary>ヘッダ情報を取得または設定する。
        /// </summary>
        public Dictionary<string, string> Header
        {
            get
            {
                // Created on first read, so callers can add headers without a null check.
                // Assigning null makes the next read start a fresh empty dictionary.
                if (_header == null)
                {
                    _header = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
                }
                return _header;
            }

            set
            {
                // The assigned dictionary is stored as is and keeps its own comparer, so a
                // case-sensitive dictionary set here makes header lookups case-sensitive.
                _header = value;
            }
        }

        /// <summary>電文本文を取得または設定する。
        /// </summary>
        public string Body
        {
            get
            {
                return _body;
            }

            set
            {
                _body = value;
            }
        }

        /// <summary>ストリームを取得または設定する。
        /// </summary>
        public Stream StreamBody
        {
            get
            {
                return _streambody;
            }

            set
            {
                _streambody = value;
            }
        }
        #endregion
    }
    #endregion

    #region ヘッダ定義
    public static class DoCmdDataHeaderDef
    {
        public const string ContentType = "Content-Type";
        public const string ContentType_Xml = "application/xml";
        public const string ContentType_Exception = "application/x-exception";
        public const string ContentType_Dictionary = "application/x-dictionary";
        public const string ContentType_Stream = "application/x-stream";

        public const string XFromAppUser = "X-From-AppUser";
        public const string XFromAppUser_Data_Format = "{0};{1};{2}";
        /// <summary>
        /// Example: ("app1", "u01", "Clerk") gives "app1;u01;Clerk". A null argument becomes an
        /// empty part.
        /// </summary>
        public static string CreateXFromAppUserString(string appId, string userId, string userName)
        {
            return string.Format(XFromAppUser_Data_Format, appId, userId, userName);
        }
    }
    #endregion

    #region リクエスト、レスポンス
    /// <summary>DoCmdサービスへのリクエスト用クラスである。
    /// </summary>
    public class DoCmdRequest : AbstractDoCmdData, IJalsaLiaDoCmdRequest
    {
        /// <summary>引数なしのコンストラクタ。
        /// </summary>
        public DoCmdRequest()
            : base()
        {
        }

        /// <summary>
        /// IDoCmdDataのdataを含めて、初期化するコンストラクタ
        /// </summary>
        /// <param name="data"></param>
        public DoCmdRequest(IJalsaLiaDoCmdData data)
            : base(data)
        {
        }
    }

    /// <summary>DoCmdサービスへのレスポンス用クラスである。
    /// </summary>
    public class DoCmdResponse : AbstractDoCmdData, IJalsaLiaDoCmdResponse
    {
        #region コンストラクタ
        /// <summary>引数なしのコンストラクタ。
        /// </summary>
        public DoCmdResponse()
            : base()
        {
        }

        /// <summary>
        /// Copies header and body; Status stays at the enum's default.
        /// </summary>
        public DoCmdResponse(IJalsaLiaDoCmdData data)
            : base(data)
        {
        }

        /// <summary>
        /// Chosen over the IJalsaLiaDoCmdData overload when the argument is statically typed as a
        /// response, and also copies Status.
        /// </summary>
        public DoCmdResponse(IJalsaLiaDoCmdResponse request)
            : base(request)
        {
            this.Status = request.Status;
        }

        /// <summary>
        /// Uses the parameterless base constructor, so the body starts as an empty string and the
        /// header is created on first read.
        /// </summary>
        public DoCmdResponse(ResponseStatus status)
        {
            this.Status = status;
        }
        #endregion

        #region プロパティの定義
        /// <summary>処理結果ステータスを取得または設定する。
        /// </summary>
        public ResponseStatus Status { get; set; }

        #endregion
    }
    #endregion

    #region 応答用オブジェクト
    ///<summary>処理結果が失敗時用の応答クラスである
    ///</summary>
    public class DoCmdResponseError : DoCmdResponse
    {
        /// <summary>引数を含めたコンストラクタ。
        /// </summary>
        public DoCmdResponseError(Exception ex)
            : base(ResponseStatus.Error)
        {
            // Status is already Error from the base call; the exception is then handed to
            // SetExceptionBody.
            this.SetExceptionBody(ex);
        }
    }

    public class DoCmdResponseNotSupport : DoCmdResponse
    {
        /// <summary>引数なしのコンストラクタ。
        /// </summary>
        public DoCmdResponseNotSupport()
            : base(ResponseStatus.NotSupport)
        {
            // Wraps a fixed default message in an Exception so this response has the same form as
            // the message overload.
            this.SetExceptionBody(new Exception("未サポート"));
        }

        public DoCmdResponseNotSupport(string message)
            : base(ResponseStatus.NotSupport)
        {
            this.SetExceptionBody(new Exception(message));
        }

    }
    #endregion

}
