/*
 * Queries the processing status of many ShinseiBango values and hands each result to the request
 * that asked for it. ShoriJokyoRetriever collects requests, and Run groups them into sessions that
 * share endpoint and user name, holding at most 900 requests each. Sessions run one after another,
 * and their exceptions become error reports so that one failing session does not stop the rest.
 * Each ShoriJokyoRetrievalSession opens a TokinetSession using a password resolved through the
 * retriever, sends all its numbers in one query, and passes each result, or each absence, to the
 * matching request.
 */
namespace Legal.FENROBEX.Tokinet.WSClient.Extension
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;


	using Legal.FENROBEX.Tokinet.DataModel;

	using JalsaLia.Util;
	using JalsaLia.Util.Logging;

	/// <summary>
	/// 処理状況照会を行うクラス
	/// </summary>
	public class ShoriJokyoRetriever : ITokinetShinseiUserPasswordResolver
	{
		static ILog Log = Logger.GetLog(typeof(ShoriJokyoRetriever));

		/// <summary>
		/// May be null; that only fails when a password is requested, inside
		/// GetShinseiUserPassword.
		/// </summary>
		private ITokinetShinseiUserPasswordResolver _pwdResolver;
		private List<ShoriJokyoShokaiRequest> _items = new List<ShoriJokyoShokaiRequest>();
		private List<ShoriJokyoRetrievalSession> _qsessions = new List<ShoriJokyoRetrievalSession>();

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pwdResolver"></param>
		public ShoriJokyoRetriever(ITokinetShinseiUserPasswordResolver pwdResolver)
		{
			this._pwdResolver = pwdResolver;
		}

		/// <summary>
		/// 処理状況照会リクエストを追加します
		/// </summary>
		/// <param name="request"></param>
		public void AddRequest(ShoriJokyoShokaiRequest request)
		{
			if (request != null)
				this._items.Add(request);
		}

		public ShoriJokyoShokaiRequest[] GetRequests()
		{
			return this._items.ToArray();
		}

		/// <summary>
		/// Returns the first matching session, or null so that the caller creates a new one.
		/// </summary>
		private ShoriJokyoRetrievalSession FindBy(WsTokinetEndPoint ep, string userName)
		{
			foreach (var q in this._qsessions)
			{
				// Sessions are matched by endpoint and by user name, ignoring case. Full sessions are skipped.
				if (q.EndPoint.Equals(ep) && q.UserName.Equals(userName, StringComparison.OrdinalIgnoreCase) && q.Count < 900)
					return q;
			}
			return null;
		}

		/// <summary>
		/// 実行
		/// </summary>
		public void Run()
		{
			if (this._items.Count < 1)
				return;

			SetupQSessions();
			//処理状況照会
			foreach (var s in this._qsessions)
			{
				// Authentication and service-unavailable failures get fixed messages; other
				// exceptions report their own message.
				try
				{
					s.Run();
				}
				catch (TokinetWSAuthException ex)
				{
					Log.Write(ex);
					ShoriJokyoAppErrorReport.AddError("認証エラー");
				}
				catch (TokinetWSServiceUnavailableException ex2)
				{
					Log.Write(ex2);
					ShoriJokyoAppErrorReport.AddError("通信エラー");
				}
				catch (Exception ex)
				{
					Log.Write(ex);
					ShoriJokyoAppErrorReport.AddError(ex.Message);
				}
			}
		}

		/// <summary>
		/// Requests keep their order within a session. For example, 1000 requests for one endpoint
		/// and user give one session of 900 and another of 100.
		/// </summary>
		private void SetupQSessions()
		{
			foreach (var p in this._items)
			{
				var sess = FindBy(p.EndPoint, p.UserName);
				if (sess != null && sess.Count < 900) // awstokisvctokikaiでは900件制限
				{
					sess.AddRequest(p);
				}
				else
				{
					sess = new ShoriJokyoRetrievalSession(this);
					sess.EndPoint = p.EndPoint;
					sess.UserName = p.UserName;
					sess.AddRequest(p);
					this._qsessions.Add(sess);
				}
			}
		}

		#region ITokinetShinseiUserPasswordResolver メンバ

		/// <summary>
		/// Throws before any query when no resolver was given; CreateTSession calls this while
		/// opening each session.
		/// </summary>
		public string GetShinseiUserPassword(string userName)
		{
			if (this._pwdResolver == null)
				throw new Exception("ITokinetShinseiUserPasswordResolverが設定されていません");
			return this._pwdResolver.GetShinseiUserPassword(userName);
		}

		#endregion
	}

	/// <summary>
	/// 申請者セッション単位でのリトリーブ
	/// </summary>
	internal class ShoriJokyoRetrievalSession
	{
		static ILog Log = Logger.GetLog(typeof(ShoriJokyoRetrievalSession));

		/// <summary>
		/// Used only to resolve the password for UserName.
		/// </summary>
		private ShoriJokyoRetriever _retriver;

		private List<ShoriJokyoShokaiRequest> _items = new List<ShoriJokyoShokaiRequest>();

		/// <summary>
		/// Constructor.
		/// </summary>
		public ShoriJokyoRetrievalSession(ShoriJokyoRetriever retriever)
		{
			if (retriever == null)
				throw new ArgumentNullException("retriever");
			this._retriver = retriever;
		}

		public int Count
		{
			get { return this._items.Count; }
		}

		public void AddRequest(ShoriJokyoShokaiRequest req)
		{
			if (req != null)
				this._items.Add(req);
		}

		public WsTokinetEndPoint EndPoint
		{
			get;
			set;
		}

		public string UserName
		{
			get;
			set;
		}

		/// <summary>
		/// 実行
		/// </summary>
		public void Run()
		{
			// The using block disposes the session after every result has been handled, and also
			// when an exception is thrown.
			using (var tsession = CreateTSession())
			{
				var si = new List<string>();
				foreach (var p in this._items)
				{
					// Null or whitespace-only numbers are dropped, and the rest are sent trimmed.
					if (!String.IsNullOrEmpty(p.ShinseiBango) && !String.IsNullOrEmpty(p.ShinseiBango.Trim()))
					{
						si.Add(p.ShinseiBango.Trim());
					}
				}

				if (si.Count < 1)
				{
					return;
				}
				// 処理状況照会
				int cnt = 0;
				var res = tsession.RetrieveShoriJokyo(si.ToArray());
				if (res != null)
				{
					foreach (var r in res)
					{
						cnt++;
						try
						{
							// A failing result is reported without stopping the remaining results.
							this.EvalShoriJokyoShokaiResult(tsession, r);
						}
						catch (Exception ex)
						{
							Log.Write(ex);
							ShoriJokyoAppErrorReport.AddError(ex.Message);
						}
					}
					// Each sent number missing from the response is reported to its request
					// through OnUnExistShoriJokyo. The match here is exact and case-sensitive,
					// unlike FindRequest.
					foreach (var sibango in si)
					{
						bool exist = false;
						foreach (var res1 in res)
						{
							if (sibango.Equals(res1.ShinseiBango))
							{
								exist = true;
								break;
							}
						}
						if (!exist)
						{
							this.EvalUnExistShoriJokyoShokai(tsession, sibango);
						}
					}
				}
				// The count stays 0 when the response is null or empty. A warning is then logged,
				// and any failure of that logging is ignored.
				if (cnt < 1)
				{
					try
					{
						Log.Write(LogSeverity.Warn, "RetrieveShoriJokyoの結果データがありません");
					}
					catch
					{
					}
				}
			}
		}

		private TokinetSession CreateTSession()
		{
			var tsession = TokinetSession.Create(this.EndPoint, this.UserName,
				this._retriver.GetShinseiUserPassword(this.UserName));
			// A test call: an empty OriginalResult disposes the session and throws with the user
			// name, so Run never sends the status query.
			var shinUser = tsession.RetrieveShinseishaJoho();
			if (shinUser.OriginalResult == null || shinUser.OriginalResult.Length < 1)
			{
				tsession.Dispose();
				tsession = null;
				throw new Exception(this.UserName + ":申請者情報取得テストに失敗しました");
			}
			return tsession;
		}

		private void EvalShoriJokyoShokaiResult(TokinetSession session, ShinseiAnkenShoriJokyoShokai result)
		{
			// Results for numbers this session did not send are logged as errors and skipped.
			var req = this.FindRequest(result.ShinseiBango);
			if (req == null)
			{
				String m = "送信していない申請番号(" + result.ShinseiBango + ")を取得しています";
				Log.Write(LogSeverity.Error, m);
				return;
			}
			req.OnRetrieveShoriJokyo(session, result);
		}

		private void EvalUnExistShoriJokyoShokai(TokinetSession session, string shinseiBango)
		{
			var req = this.FindRequest(shinseiBango);
			if (req == null)
			{
				String m = "送信していない申請番号(" + shinseiBango + ")を取得しています";
				Log.Write(LogSeverity.Error, m);
				return;
			}
			req.OnUnExistShoriJokyo();
		}

		/// <summary>
		/// Returns the first request whose trimmed number matches, ignoring case; a null or empty
		/// number returns null.
		/// </summary>
		protected ShoriJokyoShokaiRequest FindRequest(string shinseiBango)
		{
			if (!String.IsNullOrEmpty(shinseiBango))
			{
				if (!String.IsNullOrEmpty(shinseiBango))
				{
					shinseiBango = shinseiBango.Trim();
				}
				
				foreach (var req in this._items)
				{
					// Case-insensitive match against the request's number, both numbers trimmed.
					if (req.ShinseiBango != null && shinseiBango.Equals(req.ShinseiBango.Trim(), StringComparison.OrdinalIgnoreCase))
						return req;
				}
			}
			return null;
		}

	}
}
