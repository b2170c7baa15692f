/*
 * Runs one status-inquiry pass over a batch of requests read from a session XML file, and records
 * the outcome. Run first checks an optional interval, then gets the session file, either from
 * LglTopicsService or from a TestSession path. It turns each Request element into a
 * ShoriJokyoShokaiRequest for the retriever, then sends the updated file back and writes history
 * through ShoriJokyoGuard. Each request notification is snapshotted into a ResultCache held in one
 * of two lists, and the session file is rewritten from those lists after every notification. The
 * footprint is saved only inside the same branch, after all steps of the pass have been attempted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.IO;
using JalsaLia.Util.Xml;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using Legal.G2Bridge.G2ENV;

using Legal.G2Bridge.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.WSClient;
using Legal.FENROBEX.Tokinet.WSClient.Extension;
using Legal.FENROBEX.Tokinet.DataModel;


namespace Legal.G2Bridge.LTokinetShoriJokyo
{
	public class ShinseiAnkenJokyoShokaiEngine:ITokinetShinseiUserPasswordResolver
	{
		private static ILog Log = Logger.GetLog(typeof(ShinseiAnkenJokyoShokaiEngine));

		/// <summary>
		/// Built with this engine as its ITokinetShinseiUserPasswordResolver, so any password
		/// lookup the retriever makes through that interface lands in GetShinseiUserPassword.
		/// </summary>
		private ShoriJokyoRetriever _jkRetriver;
		public ShinseiAnkenJokyoShokaiEngine()
		{
			_jkRetriver = new ShoriJokyoRetriever(this);
		}

		public ShoriJokyoRetriever Retriver
		{
			get
			{
				return _jkRetriver;
			}
		}

		
		/// <summary>
		/// Null means no interval is set, and CanRun then lets every call proceed.
		/// </summary>
		private TimeSpan? _interval = null;
		public void SetInterval(TimeSpan ts)
		{
			_interval = ts;
		}

		/// <summary>
		/// Snapshots from StatusChanged notifications, kept in arrival order. The shown code never
		/// clears them, so they accumulate over the engine's lifetime.
		/// </summary>
		private List<ResultCache> _resCaches = new List<ResultCache>();

		/// <summary>
		/// Snapshots from ShoriJokyoShokaiUnExisted notifications. They are kept apart because they
		/// go to UnExistResults and are flagged UnExistBangou in the guard file.
		/// </summary>
		private List<ResultCache> _unexsitCaches = new List<ResultCache>();

		public void Run()
		{
			// Each step below catches its own exceptions, so later steps still run after an
			// earlier failure. For example, if RunRetriever fails, the session file is still sent
			// back and whatever caches were collected are still recorded.
			using (new ShoriJokyoShokaiTransaction())
			{
				// The && short-circuits, so the session is fetched only when the interval allows a
				// run. Without a session file nothing else runs and the footprint is not saved.
				if (CanRun() && GetSessionInfoFromQuabevik())
				{
					RunRetriever();
					SetShokaiNaiyoToQuabevik();
					MakeSyoriJokyoGurdFile();
					try
					{
						// A failure here is only logged; the results have already been sent and
						// recorded.
						ShoriJokyoFootprint.SaveCurrentFootprint();
					}
					catch (Exception ex)
					{
						Log.Write(ex);
					}
				}
			}
		}

		private bool CanRun()
		{
			if (_interval.HasValue)
			{
				try
				{
					// If the footprint check throws, the error is logged and control falls through
					// to true, so an unreadable footprint does not block a run.
					if (ShoriJokyoFootprint.IsInInterval(_interval.Value))
						return false;
				}
				catch(Exception ex)
				{
					Log.Write(ex);
				}
			}
			return true;
		}

		
		private bool GetSessionInfoFromQuabevik()
		{
			try
			{
				// There are three sources, in order. TestSession wins; otherwise a SessionFileName
				// already set by the caller is reused as is; otherwise a fresh file is fetched.
				if (string.IsNullOrEmpty(TestSession))
				{
					if (string.IsNullOrEmpty(SessionFileName))
					{
						string sessionRootPath = G2ConnectionPath.ShoriJokyoSessionRootPath;
						// The "N" format gives 32 hex digits without hyphens. Each fetch therefore
						// gets its own directory, and an earlier session file is not overwritten.
						string dirName = Guid.NewGuid().ToString("N");
						string path = Path.Combine(sessionRootPath, dirName);
						if (!Directory.Exists(path))
						{
							Directory.CreateDirectory(path);
						}
						SessionFileName = Path.Combine(path, "ShoriJokyotSession.xml");
							// The service is asked to write the session to this path. Whether the
							// file actually appeared is checked below rather than assumed from the
							// call.
							LglTopicsService.Instance.GetSyorijokyoSession(SessionFileName);
					}
				}
				else
				{
					SessionFileName = TestSession;
				}

				// Any failure, including a missing file, ends in the catch and returns false, so
				// Run skips the whole pass.
				if (!File.Exists(SessionFileName))
				{
					throw new Exception("ShoriJokyotSession.xmlが作成されなかった");
				}
				return true;
			}
			catch (System.Exception ex)
			{
				Log.Write(ex);
				return false;
			}
		}

		private void SetShokaiNaiyoToQuabevik()
		{
			try
			{
				// In test mode the session file is not sent anywhere; only the local file is
				// updated.
				if (string.IsNullOrEmpty(TestSession))
				{
					LglTopicsService.Instance.UpdateSyorijokyo(SessionFileName);
				}
			}
			catch (System.Exception ex)
			{
				Log.Write(ex);
				// Besides being logged, this failure is added to ShoriJokyoAppErrorReport so it
				// shows up in the error report.
				ShoriJokyoAppErrorReport.AddError(ex.Message);
			}
		}

		private void RunRetriever()
		{
			try
			{
				SetupShoriJokyoSessionFileToRetriever();
				Retriver.Run();
			}
			catch (TokinetWSServiceUnavailableException ex)
			{
				Log.Write(ex);
				ShoriJokyoAppErrorReport.AddError("通信エラー");
			}
			catch (System.Exception ex)
			{
				Log.Write(ex);
				ShoriJokyoAppErrorReport.AddError(ex.Message);
			}
		}

		#region sessionfileの読み込みから処理開始まで
		public string TestSession { get; set; }

		public string SessionFileName { get; set; }

		/// <summary>
		/// Reloads the file from disk each time and detaches its first Results element, so callers
		/// get the session without earlier results. SaveSessionFile relies on this to rebuild
		/// Results from scratch rather than append a second copy. UnExistResults is left in place.
		/// </summary>
		XElement LoadSessionFile()
		{
			XElement session = XElement.Load(SessionFileName);

			XElement results = session.Element("Results");
			if (results != null)
			{
				results.Remove();
			}
			return session;
		}


		private void SetupShoriJokyoSessionFileToRetriever()
		{
			XElement session = LoadSessionFile();
			// If the Requests element is absent, Element returns null and this query throws.
			// RunRetriever then logs and reports the error, and no request is run.
			var xReqs = from x in session.Element("Requests").Elements("Request")
						select x;
			foreach (var xReq in xReqs)
			{
				ShoriJokyoShokaiRequest req = CreateRequestFromXElement(xReq);
				if (req != null)
				{
					// Handlers are attached to each accepted request before RunRetriever calls
					// Retriver.Run. Requests that came back null are neither added nor subscribed.
					Retriver.AddRequest(req);
					req.StatusChanged += 
						new EventHandler<ShoriJokyoShokaiRequestStatusChangeEnventArgs>(shokaiRequest_StatusChanged);
					req.ShoriJokyoShokaiUnExisted +=
						new EventHandler<ShoriJokyoShokaiRequestStatusChangeEnventArgs>(shokaiRequest_ShoriJokyoShokaiUnExisted);

				}
			}
		}

		private ShoriJokyoShokaiRequest CreateRequestFromXElement(XElement xReq)
		{
			if (xReq == null)
				return null;

			// A Request without an AnkenFolder value is skipped before any request object is
			// built.
			string folder = xReq.GetStringValue("AnkenFolder");
			if (string.IsNullOrEmpty(folder))
			{
				Log.Write(LogSeverity.Info,"AnkenFolderが指定されていないRequestなので処理対象外とします");
				return null;
			}

			try
			{
				var req = new ShoriJokyoShokaiRequest();
				req.AnkenFolder = folder;
				// InitFromAnkenFolder runs before the XML children are read, so values it fills
				// take precedence. The UserID and shinseiBangou elements only fill UserName and
				// ShinseiBango when those are still empty, while AnkenID is always overwritten
				// from the XML.
				req.InitFromAnkenFolder();
				

				foreach (XElement item in xReq.Elements())
				{
					string key = item.Name.LocalName;
					if(!string.IsNullOrEmpty(key))
					{
						if (key.Equals("UserID"))
						{
							if(string.IsNullOrEmpty(req.UserName))
								req.UserName = item.Value;
						}
						else if(key.Equals("AnkenFolder"))
						{
							continue;
						}
						else if (key.Equals("ServerType"))
						{
							continue;
						}
						else if (key.Equals("AnkenID"))
						{
							req.AnkenID = item.Value;
						}
						else if (key.Equals("shinseiBangou"))
						{
							if(string.IsNullOrEmpty(req.ShinseiBango))
								req.ShinseiBango = item.Value;
						}
						else
						{
							// Any other child, for example a Memo element, is stored in Extra
							// under its local name. MakeSyoriJokyoGurdFile later imports these
							// Extra values into each history entry.
							req.Extra[key] = item.Value;
						}
					}
				}
				return req;
			}
			catch (System.Exception ex)
			{
				// An exception while building drops only this request; the remaining Request
				// elements are still processed.
				Log.Write(ex);
				return null;
			}
		}
		#endregion

		#region retriverの終了通知後の処理
		void shokaiRequest_StatusChanged(object sender, ShoriJokyoShokaiRequestStatusChangeEnventArgs e)
		{
			try
			{
				// Each notification appends a new snapshot, so a request that notifies twice
				// appears twice under Results. Saving after every notification keeps the file in
				// step with everything received so far.
				ResultCache resElm = new ResultCache(e);
				this._resCaches.Add(resElm);
				SaveSessionFile();

				try
				{
					// This has its own try, so a subscriber's exception is logged with a distinct
					// message. By then the cache and the file are already updated.
					OnStatusChanged(e);
				}
				catch (Exception ex1)
				{
					Log.Write(ex1,"shokaiRequest_StatusChanged:OnStatusChangedで例外発生");
				}
			}
			catch(Exception ex)
			{
				Log.Write(ex,"ShokaiRequest変更通知内処理で例外発生");
			}
		}

		public event EventHandler<ShoriJokyoShokaiRequestStatusChangeEnventArgs> StatusChanged;
		void OnStatusChanged(ShoriJokyoShokaiRequestStatusChangeEnventArgs e)
		{
			var handler = StatusChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		void shokaiRequest_ShoriJokyoShokaiUnExisted(object sender, ShoriJokyoShokaiRequestStatusChangeEnventArgs e)
		{
			try
			{
				// Unlike the status-change case, no public event is raised for this notification.
				ResultCache resElm = new ResultCache(e);
				this._unexsitCaches.Add(resElm);
				SaveSessionFile();
			}
			catch (System.Exception ex)
			{
				Log.Write(ex);
			}
		}

		public List<ResultCache> UnExistRequestList
		{
			get
			{
				// Returns a new list holding the same ResultCache objects. Callers can add or
				// remove items without touching the engine's list, but changes to the items
				// themselves are shared.
				List<ResultCache> list = new List<ResultCache>();
				foreach (var item in this._unexsitCaches)
				{
					list.Add(item);
				}
				return list;
			}
		}

		private void SaveSessionFile()
		{
			// Results is rebuilt from every cached snapshot on each save; LoadSessionFile has
			// already removed the previous one.
			XElement result = new XElement("Results");
			foreach (var item in this._resCaches)
			{
				XElement xres = item.CreateResultElement();
				if (xres != null)
				{
					result.Add(xres);
				}
			}

			XElement session = LoadSessionFile();
			session.Add(result);

			// UnExistResults survives LoadSessionFile, so new entries are merged by AnkenID. With
			// caches A and B and a file already holding A, only B is added, and the existing A
			// entry is kept, not replaced.
			XElement unExistResults = session.Element("UnExistResults");
			if (unExistResults == null)
			{
				unExistResults = new XElement("UnExistResults");
				session.Add(unExistResults);
			}

			foreach (var item in this._unexsitCaches)
			{
				XElement xres = null;
				foreach (XElement elm in unExistResults.Elements("Result"))
				{
					// Every existing Result here needs an AnkenID child, otherwise Value throws
					// and this save fails inside the notification handler's catch. A null AnkenID
					// on the cached request never matches, so its element is added.
					if (elm.Element("AnkenID").Value.Equals(item.Request.AnkenID))
					{
						xres = elm;
						break;
					}
				}
				if (xres == null)
				{
					xres = item.CreateResultElement();
					if (xres != null)
					{
						unExistResults.Add(xres);
					}
				}
			}

			// Overwrites the session file in place; SetShokaiNaiyoToQuabevik later sends this same
			// file.
			session.Save(SessionFileName);
		}
		#endregion

		
		#region シュレッダーくんの処理状況管理ファイルへの記録
		private void MakeSyoriJokyoGurdFile()
		{
			try
			{
				bool isChange = false;

				// Loads an existing guard file if there is one, so new history is added to what is
				// already recorded.
				ShoriJokyoGuard shoriJokyoGuard = ShoriJokyoGuard.CreateOrLoadIfExist();
				

				foreach (var result in _resCaches)
				{
					// Only results whose request reports IsChange become history; requests with no
					// change leave the guard file untouched.
					if (result.Request.IsChange == false)
					{
						continue;
					}

					AnkenShoriJokyoGuard rireki = new AnkenShoriJokyoGuard();
					rireki.Extra.Import(result.Request.Extra);

					// A null NewJokyo or OldJokyo leaves that status unset here, whereas the loop
					// for unexisting requests below always fills an empty Status.
					if (result.Request.NewJokyo != null)
					{
						rireki.NewStatus = new AnkenShoriJokyoGuard.Status();
						rireki.NewStatus.shoriJokyo = result.Request.NewJokyo.ShoriJokyo;
						rireki.NewStatus.nofuJokyo = result.Request.NewJokyo.NofuJokyo;
						rireki.NewStatus.tsusu = result.Request.NewJokyo.Tsusu;
					}
					if (result.Request.OldJokyo != null)
					{
						rireki.OldStatus = new AnkenShoriJokyoGuard.Status();
						rireki.OldStatus.shoriJokyo = result.Request.OldJokyo.ShoriJokyo;
						rireki.OldStatus.nofuJokyo = result.Request.OldJokyo.NofuJokyo;
						rireki.OldStatus.tsusu = result.Request.OldJokyo.Tsusu;
					}
					rireki.saishuKoshinNichiji = result.SaishuKoushinNichijiDT;
					rireki.ShinseiBangou = result.Request.ShinseiBango;

					rireki.kakuninNichiji = result.kakuninNichiji;
					
					shoriJokyoGuard.AddRireki(rireki);
					isChange = true;
				}


				foreach (var result in _unexsitCaches)
				{
					AnkenShoriJokyoGuard rireki = new AnkenShoriJokyoGuard();
					rireki.Extra.Import(result.Request.Extra);

					if (result.Request.NewJokyo != null)
					{
						rireki.NewStatus = new AnkenShoriJokyoGuard.Status();
						rireki.NewStatus.shoriJokyo = result.Request.NewJokyo.ShoriJokyo;
						rireki.NewStatus.nofuJokyo = result.Request.NewJokyo.NofuJokyo;
						rireki.NewStatus.tsusu = result.Request.NewJokyo.Tsusu;
					}
					else
					{
						rireki.NewStatus = new AnkenShoriJokyoGuard.Status();
					}
					if (result.Request.OldJokyo != null)
					{
						rireki.OldStatus = new AnkenShoriJokyoGuard.Status();
						rireki.OldStatus.shoriJokyo = result.Request.OldJokyo.ShoriJokyo;
						rireki.OldStatus.nofuJokyo = result.Request.OldJokyo.NofuJokyo;
						rireki.OldStatus.tsusu = result.Request.OldJokyo.Tsusu;
					}
					else
					{
						rireki.OldStatus = new AnkenShoriJokyoGuard.Status();
					}
					rireki.UnExistBangou = true;
					rireki.saishuKoshinNichiji = result.SaishuKoushinNichijiDT;
					rireki.ShinseiBangou = result.Request.ShinseiBango;
					rireki.kakuninNichiji = result.kakuninNichiji;
					shoriJokyoGuard.AddRireki(rireki);
					isChange = true;
				}

				// The guard is stamped and saved only when at least one entry was added. For
				// example, a pass with no changed and no unexisting requests writes nothing.
				if (isChange)
				{
					shoriJokyoGuard.KakuninNichiji = DateTime.Now;
					shoriJokyoGuard.Save();
				}
			}
			catch (System.Exception ex)
			{
				// This failure is logged only and, unlike other steps, adds no error-report entry.
				Log.Write(ex);
				return;
			}
		}
		#endregion

		#region ITokinetShinseiUserPasswordResolver メンバ

		/// <summary>
		/// Delegates to TokinetShinseiUserSafe; this is the resolver that the constructor hands to
		/// the retriever.
		/// </summary>
		public string GetShinseiUserPassword(string userName)
		{
			return TokinetShinseiUserSafe.GetShinseiUserPassword(userName);
		}

		#endregion

		/// <summary>
		/// A snapshot of one request's outcome, taken when its notification arrives and serialised
		/// by CreateResultElement into the session file. Request stays a live reference, which
		/// MakeSyoriJokyoGurdFile reads for IsChange, Extra and the old and new status.
		/// </summary>
		public class ResultCache
		{
			public ShoriJokyoShokaiRequest Request { get; set; }

			public DateTime? SaishuKoushinNichijiDT { get; set; }

			public class TkrUketsukeBango
			{
				public string Edaban1 { get; set; }
				public string Edaban2 { get; set; }
				public string Homban { get; set; }
				public string UketsukeBango { get; set; }

				/// <summary>
				/// Children are returned in a fixed order and become the content of one
				/// uketsukeBangou element.
				/// </summary>
				public object[] GetXElementValues()
				{
					return new object[] {
				new XElement("edaban1",Edaban1),
				new XElement("edaban2",Edaban2),
				new XElement("homban",Homban),
				new XElement("UketsukeBango",UketsukeBango)
			};
				}
			}


			List<TkrUketsukeBango> _uketsukeBangos = new List<TkrUketsukeBango>();

			public class TkrNofuJoho
			{
				public string KakuninBango { get; set; }
				public string NofuBango { get; set; }
				public decimal? NofuGaku { get; set; }
				public DateTime? NofuJohoHakkoNichiji { get; set; }
				public int NofuJokyo { get; set; }
				public DateTime? NofuKikanSaishuNengappi { get; set; }
				public DateTime? NofuNichiji { get; set; }
				public string ShunoKikanBango { get; set; }

				public object[] GetXElementValues()
				{
					return new object[]{
				new XElement("kakuninBangou",KakuninBango),
				new XElement("nofuBangou",NofuBango),
				new XElement("nofuGaku",NofuGaku),
				new XElement("nofuJohoHakkouNichiji",DateTimeUtility.GetSimpleDateTimeString(NofuJohoHakkoNichiji)),
				new XElement("nofuJokyo",NofuJokyo),
				new XElement("nofuKikanSaishuNengappi",DateTimeUtility.GetSimpleDateString(NofuKikanSaishuNengappi)),
				new XElement("nofuNichiji",DateTimeUtility.GetSimpleDateTimeString(NofuNichiji)),
				new XElement("shunoKikanBango",ShunoKikanBango)
			};
				}
			}

			List<TkrNofuJoho> _nofuJohos = new List<TkrNofuJoho>();

			#region コンストラクタ
			/// <summary>
			/// Copies from e.Trace the last status entry, arrival info, receipt info and the last
			/// payment response. kakuninNichiji is stamped with the construction time.
			/// </summary>
			public ResultCache(ShoriJokyoShokaiRequestStatusChangeEnventArgs e)
			{
				this.Request = e.Request;
				this.AnkenID = e.Request.AnkenID;
				
				this.shinseiBangou = e.Trace.ShinseiBango;
				ShinseiAnkenShoriJokyoShokai jokyo = e.Trace.GetLastJokyo();
				if (jokyo != null)
				{
					this.nofuJokyo = jokyo.NofuJokyo;
					this.SaishuKoushinNichijiDT = jokyo.SaishuKoshinNichiji;
					this.shoriJokyo = jokyo.ShoriJokyo.ToString();
					this.UketsukeNengappi = jokyo.UketsukeNengappi;
					try
					{
						// If counting fails, the error is logged and tsusu stays null, which
						// CreateResultElement writes as an empty element.
						this.tsusu = e.Trace.Oshirases.GetOshiraseCountWithoutHosei().ToString();
					}
					catch (System.Exception exp)
					{
						Log.Write(exp);
					}
				}

				if (e.Trace.TotatsuJoho != null)
				{
					this.TotatsuNichiji = e.Trace.TotatsuJoho.TotatsuNichiji;
					this.uketsukeKekka = e.Trace.TotatsuJoho.UketsukeKekka.ToString();
				}

				if (e.Trace.JuryoJoho != null)
				{
					this.shogyoHojinKubun = e.Trace.JuryoJoho.ShogyoHojinKubun;
					if (e.Trace.JuryoJoho.UketsukeBangos != null)
					{
						foreach (ShinseiAnkenUketsukeBango ubango in e.Trace.JuryoJoho.UketsukeBangos)
						{
							TkrUketsukeBango bango = new TkrUketsukeBango();
							bango.Edaban1 = ubango.Edaban1;
							bango.Edaban2 = ubango.Edaban2;
							bango.Homban = ubango.Homban;
							// The receipt number string is built using the ShogyoHojinKubun of the
							// receipt info.
							bango.UketsukeBango = ubango.GetUketsukeBangoString(e.Trace.JuryoJoho.ShogyoHojinKubun);
							this._uketsukeBangos.Add(bango);
						}
					}
				}
				ShinseiAnkenNofuJohoResponse nofuResp = e.Trace.GetLastNofuJohoResponse();
				if (nofuResp != null)
				{
					foreach (ShinseiAnkenNofuJoho nofu in nofuResp.GetNofuJohos())
					{
						this._nofuJohos.Add(new TkrNofuJoho()
						{
							KakuninBango = nofu.KakuninBango,
							NofuBango = nofu.NofuBango,
							NofuGaku = nofu.NofuGaku,
							NofuJohoHakkoNichiji = nofu.NofuJohoHakkoNichiji,
							NofuJokyo = nofu.NofuJokyo,
							NofuKikanSaishuNengappi = nofu.NofuKikanSaishuNengappi,
							NofuNichiji = nofu.NofuNichiji,
							ShunoKikanBango = nofu.ShunoKikanBango
						});
					}
				}

				kakuninNichiji = DateTime.Now;
				this.ShutokuZumi_Totatsu = e.Trace.HasTotatsuTsuchiFile();
				this.ShutokuZumi_Hosei = e.Trace.Oshirases.HasHoseiTuchi();
				this.ShutokuZumi_Oshirase = e.Trace.Oshirases.HasOshirase();
				this.ShutokuZumi_Juryo = e.Trace.JuryoJoho == null ? false : true;
				// True when the last payment response held at least one entry, and false when
				// there was no response.
				this.ShutokuZumi_Nofu = this._nofuJohos.Count > 0 ? true : false;
				this.ShutokuZumi_Kobusho = e.Trace.Kobunsho == null ? false : true;
				this.ShutokuZumi_Mishikkou = e.Trace.Mishikkou == null ? false:true;
				if (e.Trace.Kobunsho != null)
				{
					if (e.Trace.Kobunsho.DataSetInformations != null)
					{
						StringBuilder sb = new StringBuilder();
						int count = 0;
						// Three datasets named d1, d2 and d3 give "d1|d2|d3", and an empty list
						// gives an empty string. A null Kobunsho or a null list leaves kobunsyo
						// null.
						foreach (KobunshoDataSetInfo item in e.Trace.Kobunsho.DataSetInformations)
						{
							if (count > 0)
							{
								sb.Append('|');
							}
							sb.Append(item.DirectoryName);
							count++;
						}
						this.kobunsyo = sb.ToString();
					}
				}
				
			}
			#endregion



			private string AnkenID { get; set; }

			private string shinseiBangou { get; set; }

			/// <summary>
			/// 納付情報状況
			/// </summary>
			private string nofuJokyo { get; set; }

			private string shoriJokyo{ get; set; }

			private string tsusu{ get; set; }

			private DateTime? UketsukeNengappi{ get; set; }

			private DateTime? TotatsuNichiji{ get; set; }

			private string uketsukeKekka{ get; set; }

			private string shogyoHojinKubun{ get; set; }

			private string kobunsyo{ get; set; }

			

			private object[] GetXElementUketsukeBangos()
			{
				List<XElement> list = new List<XElement>();
				foreach (var item in this._uketsukeBangos)
				{
					XElement elm = new XElement("uketsukeBangou", item.GetXElementValues());
					list.Add(elm);
				}

				return list.ToArray();
			}

			private object[] GetXElementNofuJohos()
			{
				List<XElement> list = new List<XElement>();
				foreach (var item in this._nofuJohos)
				{
					XElement elm = new XElement("nofu", item.GetXElementValues());
					list.Add(elm);
				}
				return list.ToArray();
			}


			/// <summary>
			/// 確認処理日時
			/// </summary>
			public DateTime kakuninNichiji { get; set; }

			public string KakuninNichijiStr
			{
				get
				{
					// Because no culture is given, "/" and ":" in this custom format are replaced
					// by the current culture's date and time separators.
					return kakuninNichiji.ToString("yyyy/MM/dd HH:mm:ss");
				}
			}

			/// <summary>
			/// 到達通知取得済みフラグ
			/// </summary>
			private bool ShutokuZumi_Totatsu { get; set; }
			
			/// <summary>
			/// 補正通知取得済みフラグ
			/// </summary>
			private bool ShutokuZumi_Hosei { get; set; }
			
			/// <summary>
			/// 一般通知（おしらせ情報）取得済みフラグ
			/// </summary>
			private bool ShutokuZumi_Oshirase { get; set; }
			
			/// <summary>
			/// 受領書取得済みフラグ
			/// </summary>
			private bool ShutokuZumi_Juryo { get; set; }

			/// <summary>
			/// 納付情報取得済みフラグ
			/// </summary>
			private bool ShutokuZumi_Nofu { get; set; }
			
			/// <summary>
			/// 公文書取得済みフラグ
			/// </summary>
			private bool ShutokuZumi_Kobusho { get; set; }
			
			/// <summary>
			/// 未執行予告取得済みフラグ
			/// </summary>
			private bool ShutokuZumi_Mishikkou { get; set; }


			public XElement CreateResultElement()
			{
				// Every child is always emitted. Null values produce empty elements, and the bool
				// flags are written as "true" or "false".
				XElement result = new XElement("Result",
				new XElement("AnkenID",AnkenID),
				new XElement("shinseiBangou",shinseiBangou),
				new XElement("nofuJokyo",nofuJokyo),
				new XElement("saishuKoshinNichiji",DateTimeUtility.GetSimpleDateTimeString(SaishuKoushinNichijiDT)),
				new XElement("shoriJokyo",shoriJokyo),
				new XElement("tsusu",tsusu),
				new XElement("uketsukeNengappi",DateTimeUtility.GetSimpleDateString(UketsukeNengappi)),
				new XElement("totatsuNichiji",DateTimeUtility.GetSimpleDateTimeString(TotatsuNichiji)),
				new XElement("uketsukeKekka",uketsukeKekka),
				new XElement("shogyoHojinKubun",shogyoHojinKubun),
				new XElement("uketsukeBangous",GetXElementUketsukeBangos()),
				new XElement("kobunsyo",kobunsyo),
				new XElement("nofus",GetXElementNofuJohos()),
				new XElement("kakuninNichiji",DateTimeUtility.GetSimpleDateTimeString(this.kakuninNichiji)),
				new XElement("ShutokuZumi",
					new XElement("Totatsu",ShutokuZumi_Totatsu),
					new XElement("Hosei",ShutokuZumi_Hosei),
					new XElement("Oshirase",ShutokuZumi_Oshirase),
					new XElement("Juryo",ShutokuZumi_Juryo),
					new XElement("Nofu",ShutokuZumi_Nofu),
					new XElement("Kobusho",ShutokuZumi_Kobusho),
					new XElement("Mishikkou",ShutokuZumi_Mishikkou)
				)
				);
				return result;
			}
		}
	}
}
