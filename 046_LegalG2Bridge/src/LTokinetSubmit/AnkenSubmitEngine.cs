/*
 * Reads a session XML file into submit requests, runs them through a BatchAnkenSubmitter, and
 * writes the successful results back into the same file. LoadSessionFile must run first. It sets
 * the file name, the user ID and the server type, and PrepareSubmitters and OpenTokinetWSSession
 * both depend on those values. During submission the submitter calls back through the extension
 * interface. On each finish, the engine rewrites the session file with a fresh Results element and
 * then raises its own events for the UI. Disposing releases only the web-service session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.DataModel.Mihariban;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.WSClient;
using Legal.FENROBEX.Tokinet.WSClient.Extension;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using JalsaLia.Util.Xml;


namespace Legal.G2Bridge.LTokinetSubmit
{
    public class AnkenSubmitEngine : IDisposable, IBatchAnkenSubmitterExtension 
    {
		private static readonly ILog Log = Logger.GetLog(
			typeof(AnkenSubmitEngine));
		
		#region Dispose

		/// <summary>
		/// Created with the engine; the constructor registers this engine as its Extension, so
		/// status callbacks arrive in OnRequestSubmitStatusChange and OnSubmitterStatusChange.
		/// </summary>
		private BatchAnkenSubmitter _bsubmitter = new BatchAnkenSubmitter();
		private bool disposed = false;
		private TokinetSession _tnSession = null;

		public AnkenSubmitEngine()
        {
			_bsubmitter.Extension = this;
		}

		/// <summary>
		/// Passes false so the finalizer never touches the managed _tnSession.
		/// </summary>
		~AnkenSubmitEngine()
		{
			Dispose(false);
        }

        /// <summary>
        /// The disposed flag makes repeated calls harmless; only the disposing path releases and
        /// clears the session, while a finalizer call just sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
			if (!disposed)
			{
                if (disposing)
				{
					if (_tnSession != null)
					{
						_tnSession.Dispose();
						_tnSession = null;
					}
				}

				disposed = true;
			}
        }

        public void Dispose()
        {
            // 管理リソースの解放
            Dispose(true);

			// ガーベージコレクトの抑制
			GC.SuppressFinalize(this);
        }
        #endregion

		public BatchAnkenSubmitter Ankens { get { return _bsubmitter; } }

		private string _usrName;
		/// <summary>
		/// Stays empty when the session file has no Header element.
		/// </summary>
		private string _svrType = string.Empty;

		public string UserName { get { return _usrName; } }
		public string ServerType { get { return _svrType; } }

		/// <summary>
		/// Throws when no endpoint matches ServerType, so PrepareSubmitters and
		/// OpenTokinetWSSession fail unless LoadSessionFile has set a matching type.
		/// </summary>
		public WsTokinetEndPoint GetTokinetEndPoint()
		{
			WsTokinetEndPoint epint = WsTokinetEndPoint.FindByServerType(_svrType);
			if (epint == null)
			{
				throw new Exception("送信先サーバーが指定されていません");
			}
			return epint;
		}

		private string _sessionFileName = string.Empty;

		public string SessionFileName { get { return _sessionFileName; } }

		/// <summary>
		/// Reads the file again on every call and strips Results, so a save replaces the old
		/// results instead of appending to them.
		/// </summary>
		private XElement LoadRequestSession()
		{
			XElement xSession = XElement.Load(SessionFileName);

			// 連携済情報はとりあえず削除する
			XElement xResults = xSession.Element("Results");
			if (xResults != null)
			{
				xResults.Remove();
			}
			return xSession;
		}

		public void LoadSessionFile(String fileName)
		{
			if (false == File.Exists(fileName)) { throw new FileNotFoundException(fileName); }
			// Set before loading because LoadRequestSession reads SessionFileName.
			_sessionFileName = fileName;

			XElement xSession = LoadRequestSession();

			XElement xHeader = xSession.Element("Header");
			if (xHeader != null)
			{
				_usrName = xHeader.GetStringValue("UserID");
				_svrType = xHeader.GetStringValue("ServerType");
			}

			// The file must contain Requests, and each Request must have a Type attribute, or
			// dereferencing them throws; Request types other than the two handled are skipped.
			var queryRequests = from x in xSession.Element("Requests").Elements("Request") 
								select x;
			foreach( var rqst in queryRequests )
			{
				string rqstType = rqst.Attribute("Type").Value;

				// Each Anken becomes its own group of one: Total 1, Seq 1, and DojuniBango forced
				// to 1 even when the element gave DojuniBangou.
				if ("単件".Equals(rqstType))
				{
					foreach (var ank in rqst.Elements("Anken"))
					{
						var areq = new SubmitAnkenRequest();
						SetAnkenRequestFromElement(areq, ank);
						areq.Total = 1;
						areq.Seq = 1;
						areq.DojuniBango = 1;
						_bsubmitter.AddAnkenRequest(areq);
					}
				}
				else if ("連件".Equals(rqstType))
				{
					// All Anken are gathered first because Total needs the count; three Anken get
					// Total 3 and Seq 1, 2, 3 in document order, and DojuniBango keeps whatever
					// the element set.
					var listAnken = new List<SubmitAnkenRequest>();
					foreach (var ank in rqst.Elements("Anken"))
					{
						var areq = new SubmitAnkenRequest();
						SetAnkenRequestFromElement(areq, ank);
						listAnken.Add(areq);
					}
					int total = listAnken.Count;
					int seq = 1;
					foreach (var a in listAnken)
					{
						a.Total = total;
						a.Seq = seq;
						seq++;
					}

					foreach (var a in listAnken)
					{
						_bsubmitter.AddAnkenRequest(a);
					}
				}
			}
		}

		public void PrepareSubmitters()
		{
			_bsubmitter.PrepareSubmitters(GetTokinetEndPoint());
		}

		/// <summary>
		/// Names match case-insensitively; any other child goes into Extra under its local name, a
		/// later duplicate overwrites an earlier one, and a non-numeric DojuniBangou makes
		/// int.Parse throw.
		/// </summary>
		private void SetAnkenRequestFromElement(SubmitAnkenRequest req, XElement ank)
		{
			foreach (var ex in ank.Elements())
			{
				string lneme = ex.Name.LocalName;
				if (lneme.Equals("TokishoCode", StringComparison.OrdinalIgnoreCase))
				{
					req.TokishoCode = ex.Value;
				}
				else if (lneme.Equals("AnkenFolder", StringComparison.OrdinalIgnoreCase))
				{
					req.AnkenFolder = ex.Value;
				}
				else if (lneme.Equals("AnkenID", StringComparison.OrdinalIgnoreCase))
				{
					req.AnkenID = ex.Value;
				}
				else if (lneme.Equals("DojuniBangou", StringComparison.OrdinalIgnoreCase))
				{
					req.DojuniBango = int.Parse(ex.Value);
				}
				else
				{
					req.Extra[lneme] = ex.Value;
				}
			}
		}

        private void SaveSessionFile()
        {
            var xResults = new XElement("Results");

            foreach (SubmitAnkenRequest req in _bsubmitter)
            {
				// Trace and backup failures are only logged, so one request cannot stop the
				// results from being written.
				try
				{
					req.SaveTrace();
					req.SaveBackup();
				}
				catch (Exception ex)
				{
					Log.Write(ex);
				}

                // Only finished, successful requests produce a Result; others leave no entry.
                if (req.State == SubmitAnkenRequest.StateType.Finished && req.IsSubmitSuccess)
                {
                    XElement xResult = new XElement("Result", new object[]{
							new XElement("AnkenID", req.AnkenID),
							new XElement("sinseiBangou", req.ShinseiBango),
							new XElement("saishuKoshinNichiji", DateTimeUtility.GetSimpleDateTimeString(req.SaishuKoshinNichiji)),
							new XElement("status", req.SubmitResponseStatus)
							});
                    xResults.Add(xResult);
                }
			}

            XElement xSession = LoadRequestSession();
            xSession.Add(xResults);
            xSession.Save(SessionFileName);
		}

		/// <summary>
		/// Needs LoadSessionFile first for the server type and user; the password is looked up by
		/// user name, and the session is stored for disposal and given to the submitter before
		/// CheckSession.
		/// </summary>
		public void OpenTokinetWSSession()
		{
			WsTokinetEndPoint epint = GetTokinetEndPoint();
			if (string.IsNullOrEmpty(_usrName))
			{
				throw new Exception("認証ユーザが指定されていません");
			}

			string password = TokinetShinseiUserSafe.GetShinseiUserPassword(_usrName);
			_tnSession = TokinetSession.Create(epint, _usrName, password);
			_bsubmitter.Session = _tnSession;

			_bsubmitter.CheckSession();
		}

		#region State Changed
		public event EventHandler<AnkenRequestSubmitStatusEventArgs> AnkenRequestSubmitChanged;
		public event EventHandler<AnkenSubmitterStatusEventArgs> AnkenSubmitterChanged;

		protected virtual void OnAnkenRequestSubmitChanged(AnkenRequestSubmitStatusEventArgs e)
		{
			if (AnkenRequestSubmitChanged != null) AnkenRequestSubmitChanged(this, e);
		}

		protected virtual void OnAnkenSubmitterChanged(AnkenSubmitterStatusEventArgs e)
		{
			if (AnkenSubmitterChanged != null) AnkenSubmitterChanged(this, e);
		}

		/// <summary>
		/// Saves before raising the event, so handlers of a finished request see an updated file; a
		/// null request is ignored.
		/// </summary>
		public void OnRequestSubmitStatusChange(SubmitAnkenRequest request)
		{
			if (request != null)
			{
				if (request.State == SubmitAnkenRequest.StateType.Finished)
				{
					SaveSessionFile();
				}
				OnAnkenRequestSubmitChanged( new AnkenRequestSubmitStatusEventArgs(request));
			}
		}

		/// <summary>
		/// Saves the file when the whole submitter reports finished, then notifies listeners; null
		/// is ignored.
		/// </summary>
		public void OnSubmitterStatusChange(IAnkenSubmitter submitter)
		{
			if (submitter != null)
			{
				if (submitter.IsFinished)
				{
					SaveSessionFile();
				}

				OnAnkenSubmitterChanged(new AnkenSubmitterStatusEventArgs(submitter));
			}
		}
		#endregion
	}

	public class AnkenRequestSubmitStatusEventArgs : EventArgs 
	{
		private SubmitAnkenRequest _req;

		public AnkenRequestSubmitStatusEventArgs(SubmitAnkenRequest request)
		{
			_req = request;
		}

		public SubmitAnkenRequest Request { get { return _req; } }
	}

	public class AnkenSubmitterStatusEventArgs : EventArgs 
	{
		private IAnkenSubmitter _submitter;

		public AnkenSubmitterStatusEventArgs(IAnkenSubmitter submitter)
		{
			_submitter = submitter;
		}

		public IAnkenSubmitter Submitter { get { return _submitter; } }
	}
}
