/*
 * Fetches the follow-up data for one status query result and stores it in the trace object for
 * that ShinseiBango. RetrieveContents stores the result and the session, then runs the steps in a
 * fixed order: TotatsuJoho, JuryoJoho, optionally NofuJoho, Oshirase, and then either the
 * Mishikkou exchange or the Kobunsho download followed by CompleteTetsuzuki. Each step checks the
 * status code and what the trace already holds, calls the session only for what is missing, and
 * writes the answer back into the trace. Fetched items are recorded in a flag set read by Changed.
 * Most failures set a shared download-error flag, which later blocks CompleteTetsuzuki, and are
 * logged and reported instead of thrown.
 */
namespace Legal.FENROBEX.Tokinet.WSClient.Extension
{
	using System;
	using System.Collections.Generic;
	using System.IO;

	using System.Xml.Linq;

	using Legal.FENROBEX.Tokinet.DataModel;

	using JalsaLia.Util.Logging;
	using JalsaLia.Util;


	/// <summary>
	/// Undocumented class
	/// </summary>
	/// <exclude/>
	internal class ShoriJokyoContentsRetriever
	{
		static ILog Log = Logger.GetLog(typeof(ShoriJokyoContentsRetriever));

		/// <summary>
		/// Set only for the duration of RetrieveContents and cleared in its finally block, so
		/// TSession is null between calls.
		/// </summary>
		private TokinetSession _tsession;

		/// <summary>
		/// 案件トレース情報
		/// </summary>
		private ShinseiAnkenTrace AnkenTrace { get; set; }

		private TokinetSession TSession
		{
			get { return _tsession; }
		}
		
		/// <summary>
		/// 補正ツールで使われているものか？
		/// </summary>
		private bool _isHosei;
		/// <summary>
		/// When true, RetrieveKobunsho and CompleteTetsuzuki return at once, so no Kobunsho is
		/// downloaded and no procedure is completed.
		/// </summary>
		public bool IsHosei
		{
			get { return _isHosei; }
		}

		/// <summary>
		/// 手続き種類ID
		/// </summary>
		private string _tetuzukiID = string.Empty;

		/// <summary>
		/// Undocumented constructor.
		/// </summary>
		public ShoriJokyoContentsRetriever(bool isHosei, string tetuzukiID)
		{
			this._isHosei = isHosei;
			this._tetuzukiID = tetuzukiID;
		}

		// 処理状況照会結果
		private ShinseiAnkenShoriJokyoShokai _curJK;
		/// <summary>
		/// The status result of the current call; its ShoriJokyo code, UketsukeNengappi, NofuJokyo
		/// and Tsusu decide which steps run.
		/// </summary>
		private ShinseiAnkenShoriJokyoShokai EvalShoriJokyo
		{
			get { return this._curJK; }
		}

		/// <summary>
		/// Values are distinct powers of two so that several can be ORed together; for example,
		/// TotatsuTuchi with Oshirase gives 9.
		/// </summary>
		[Flags]
		private enum GotData
		{
			TotatsuTuchi = 1,
			JuryoJoho = 2,
			NofuJoho = 4,
			Oshirase = 8,
			Kobunsho = 16,
			CompleteTetsuzuki = 32,
			Mishikkou = 64,
			MishikkouComplete = 128,
		}

		/// <summary>
		/// Only ever ORed into, never cleared, so flags gathered in earlier calls on the same
		/// instance stay set.
		/// </summary>
		private GotData _gotDataFlags;
		private void SetGotData(GotData dt)
		{
			this._gotDataFlags |= dt;
		}

		private bool _bDownloadError;
		/// <summary>
		/// Set by failures in the TotatsuJoho, NofuJoho, Oshirase, Mishikkou, Kobunsho download and
		/// completion steps; JuryoJoho failures and Kobunsho verification failures leave it
		/// unchanged.
		/// </summary>
		public bool HasDownloadError
		{
			get { return this._bDownloadError; }
		}

		public bool Changed
		{
			get
			{
				// True once any step stored something new; for example, a run that only fetched
				// one Oshirase leaves the value 8 and returns true.
				if (this._gotDataFlags != 0)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 公文書ダウンロードの後で完了処理まで行ったかどうか
		/// </summary>
		private bool _kobunshoIsDownloadedThisTime;

		/// <summary>
		/// 実際に検索を行います.
		/// </summary>
		public void RetrieveContents(TokinetSession session, ShinseiAnkenShoriJokyoShokai evalJK, ShinseiAnkenTrace trace, bool needsNofuJoho, bool confirmedKobunsho)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			if (evalJK == null)
				throw new ArgumentNullException("evalJK");
			// The trace is stored before it is checked, so a null trace raises the exception under
			// the name "AnkenTrace".
			this.AnkenTrace = trace;
			if (this.AnkenTrace == null)
				throw new ArgumentNullException("AnkenTrace");

			// RetrieveKobunsho must run before CompleteTetsuzuki, because completion needs the zip
			// file and reads the first-verification flag that RetrieveKobunsho sets.
			try
			{
				this._curJK = evalJK;
				this._tsession = session;

				this.RetrieveTotatsuJoho();
				this.RetrieveJuryoJoho();
				if (needsNofuJoho)
				{
					this.RetrieveNofuJoho();
				}
				this.RetrieveOshirase();
				if (this.IsMishikkou)
				{
					this.RetrieveMishikkou();
				}
				else
				{
					this.RetrieveKobunsho();
					this.CompleteTetsuzuki(confirmedKobunsho);
				}
			}
			catch (Exception ex)
			{
				// The steps catch their own call failures, so this mostly catches other errors. It
				// reports them but does not set the download-error flag.
				Log.Write(ex);
				ShoriJokyoAppErrorReport.AddError(ex.Message);
			}
			finally
			{
				// The caller keeps ownership of the session; the instance only drops its reference
				// so it cannot be used after this call returns.
				if (this._tsession != null)
				{
					this._tsession = null;
				}
			}
		}

		#region 到達通知取得

		/// <summary>
		/// Fetched at most once per trace. It is skipped when already held or when the status code
		/// is 20 or 21.
		/// </summary>
		private void RetrieveTotatsuJoho()
		{
			if (this.AnkenTrace.TotatsuJoho != null)
				return;

			switch (this.EvalShoriJokyo.ShoriJokyo)
			{
				case 20://手続き中止
				case 21://不受理
					return;
				default:
					break;
			}

			try
			{
				var res = this.TSession.RetrieveTotatsuJoho(this.AnkenTrace.ShinseiBango);
				// The trace keeps the response even when it carries no file in memory; the file is
				// written only when it does.
				if (res.HasTotatsuTsuchiOnMemory)
				{
					res.SaveTotatsuTsuchiFileTo(this.AnkenTrace.GetTotatsuTsuchiFullPath());
				}
				this.AnkenTrace.TotatsuJoho = res;
				this.SetGotData(GotData.TotatsuTuchi);
			}
			catch (Exception ex)
			{
				this._bDownloadError = true;
				string m = string.Format("申請番号({0})の到達通知取得に失敗しました", this.AnkenTrace.ShinseiBango);
				Log.Write(ex, m);
				ShoriJokyoAppErrorReport.AddError(m);
			}
		}

		#endregion

		#region 受領情報取得

		/// <summary>
		/// Both branches require UketsukeNengappi. Only the normal branch also skips when JuryoJoho
		/// is already held, so the "登記事項提出" case refetches on every call.
		/// </summary>
		private void RetrieveJuryoJoho()
		{
			// eLTAXの場合は受領情報は無いので、強制的に取得
			if (this.AnkenTrace.ExtraData["TetsudukiMei"] != "登記事項提出")
			{
				if (this.AnkenTrace.JuryoJoho != null)
					return;
				if (!this.EvalShoriJokyo.UketsukeNengappi.HasValue)
					return;
			}
			else
			{
				if (!this.EvalShoriJokyo.UketsukeNengappi.HasValue)
					return;
			}

			try
			{
				var res = this.TSession.RetrieveJuryoJoho(this.AnkenTrace.ShinseiBango);
				this.AnkenTrace.JuryoJoho = res;
				this.SetGotData(GotData.JuryoJoho);
			}
			catch (Exception ex)
			{
				// Logged at Info only: nothing is reported and the download-error flag is not set,
				// so a missing receipt never blocks completion.
				string m = string.Format("申請番号({0})の受付通知取得に失敗しました。受付通知がない案件の可能性があります。", this.AnkenTrace.ShinseiBango);
				Log.Write(ex, m, LogSeverity.Info);
			}
		}

		#endregion

		#region 納付情報取得

		/// <summary>
		/// Runs only when the caller asked for it and NofuJokyo is non-empty. Responses are
		/// appended to a history list rather than replacing the previous one, and only when
		/// IsNewResponse says so.
		/// </summary>
		private void RetrieveNofuJoho()
		{
			if (string.IsNullOrEmpty(this.EvalShoriJokyo.NofuJokyo))
				return;

			try
			{
				var res = this.TSession.RetrieveNofuJoho(this.AnkenTrace.ShinseiBango);
				if (this.IsNewResponse(res))
				{
					this.AnkenTrace.NofuJohoResponses.Add(res);
					this.SetGotData(GotData.NofuJoho);
				}
			}
			catch (Exception ex)
			{
				this._bDownloadError = true;
				string m = string.Format("申請番号({0})の納付情報取得に失敗しました", this.AnkenTrace.ShinseiBango);
				Log.Write(ex, m);
				ShoriJokyoAppErrorReport.AddError(m);
			}
		}

		/// <summary>
		/// Compares the XML of the new response and the last stored one with ActionDate removed.
		/// With no stored response the result is true. If the XML is identical except for
		/// ActionDate, the result is false. If each response holds exactly one entry with NofuJokyo
		/// 0, the result is false even when other fields differ.
		/// </summary>
		private bool IsNewResponse(ShinseiAnkenNofuJohoResponse res)
		{
			var curP = new XElement("NofuJohoResponse", res.GetXElementValues());
			curP.Element("ActionDate").Remove();

			//一緒だったら追加しない(本人選択直後とかの微妙なときに保存データとぶつからないように)
			// 保存データにない⇒追加
			// 認証失敗⇒追加
			// 納付了承待ちのとき⇒毎回追加
			// 納付完了のとき⇒追加しない
			// 納付中止のとき　⇒追加しない
			// とりあえずActionDate以外の情報が変わった場合、追加する

			var lastRes = this.AnkenTrace.GetLastNofuJohoResponse();
			if (lastRes != null)
			{
				var olP = new XElement("NofuJohoResponse", lastRes.GetXElementValues());
				olP.Element("ActionDate").Remove();
				if (curP.ToString() == olP.ToString())
					return false;
				if (res.Count == 1 && lastRes.Count == 1)
				{
					if (res.GetNofuJohos()[0].NofuJokyo == 0 && lastRes.GetNofuJohos()[0].NofuJokyo == 0)
					{
						return false;
					}
				}
			}

			return true;
		}

		#endregion

		#region お知らせ取得

		private void RetrieveOshirase()
		{
			// Tsusu is the count of notices, numbered 1 to Tsusu. For example, with Tsusu 3 and
			// numbers 1 and 2 already stored, only number 3 is fetched, plus any attachments still
			// missing.
			if (this.EvalShoriJokyo.Tsusu < 1)
				return;

			for (int i = 1; i <= this.EvalShoriJokyo.Tsusu; i++)
			{
				var ols = this.AnkenTrace.Oshirases.GetOshiraseByTsuban(i);
				// Each number has its own try block, so one failing notice does not stop the rest.
				try
				{
					if (ols == null)
					{
						ols = this.TSession.RetrieveOshirase(this.AnkenTrace.ShinseiBango, i);
						// Storing the notice before fetching its attachment means a failed
						// attachment leaves the notice kept, and a later run fetches only the
						// attachment.
						this.AnkenTrace.Oshirases.Add(ols); //先に格納
						this.SetGotData(GotData.Oshirase);
					}
					if (ols.TempuFileUmu && !this.AnkenTrace.HasOshiraseTempu(i))
					{
						var data = this.TSession.RetrieveOshiraseTempu(this.AnkenTrace.ShinseiBango, i);
						this.AnkenTrace.SaveOshiraseTempu(i, data);
						this.SetGotData(GotData.Oshirase);
					}
				}
				catch (Exception ex)
				{
					this._bDownloadError = true;
					string m = string.Format("申請番号({0})のお知らせ通番({1})の処理に失敗しました", this.AnkenTrace.ShinseiBango, i);
					Log.Write(ex, m);
					ShoriJokyoAppErrorReport.AddError(m);
				}
			}
		}

		#endregion

		#region 未失効回答照会

		/// <summary>
		/// 取得処理を行うかどうか
		/// </summary>
		private bool IsMishikkou
		{
			get
			{
				// Case-insensitive comparison against one fixed procedure ID; the result picks the
				// Mishikkou branch over the Kobunsho branch in RetrieveContents.
				if ("HM0504000300001".Equals(this._tetuzukiID, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
				return false;
			}
		}

		private void RetrieveMishikkou()
		{
			if (!this.IsMishikkou)
			{
				return;
			}
			// Only status codes 31 and 50 proceed.
			if (this.EvalShoriJokyo.ShoriJokyo != 31 && this.EvalShoriJokyo.ShoriJokyo != 50)
			{
				return;
			}

			// 未取得なら取得
			if (this.AnkenTrace.Mishikkou == null)
			{
				try
				{
					var res = this.TSession.RetrieveMishikkou(this.AnkenTrace.ShinseiBango);
					if (res != null)
					{
						this.AnkenTrace.Mishikkou = res;
						this.SetGotData(GotData.Mishikkou);
					}
				}
				catch (Exception ex)
				{
					this._bDownloadError = true;
					string m = string.Format("申請番号({0})の未失効回答取得の処理に失敗しました", this.AnkenTrace.ShinseiBango);
					Log.Write(ex, m);
					ShoriJokyoAppErrorReport.AddError(m);
				}
			}

			// 取得できてたら取得済通知
			if (this.AnkenTrace.Mishikkou != null)
			{
				try
				{
					// Called on every run in which Mishikkou is held and the status allows it,
					// whether or not an earlier run already stored MishikkouComplete.
					var res = this.TSession.CompleteMishikkou(this.AnkenTrace.ShinseiBango);
					this.AnkenTrace.MishikkouComplete = res;
				}
				catch (Exception ex)
				{
					this._bDownloadError = true;
					string m = string.Format("申請番号({0})の取得済通知に失敗しました", this.AnkenTrace.ShinseiBango);
					Log.Write(ex, m);
					ShoriJokyoAppErrorReport.AddError(m);
					return;
				}
				// The flag is set only after the completion call succeeds.
				this.SetGotData(GotData.MishikkouComplete);
			}
		}

		#endregion

		#region 公文書取得

		private void RetrieveKobunsho()
		{
			// Only status codes 49 and 50, which the completion step's comment names as completed
			// and withdrawn, have a Kobunsho.
			if (this.EvalShoriJokyo.ShoriJokyo != 49 && this.EvalShoriJokyo.ShoriJokyo != 50 )
				return;

			if (this.AnkenTrace.Kobunsho != null && this.AnkenTrace.HasKobunshoZipFile())
				return;

			if (this.IsHosei) // 補正ツールでは公文書操作は対象外とする
				return;

			if (this.AnkenTrace.Kobunsho == null || !this.AnkenTrace.HasKobunshoZipFile())
			{
				byte[] zipData = null;

				try
				{
					zipData = this.TSession.RetrieveKobunsho(this.AnkenTrace.ShinseiBango);
				}
				catch (Exception ex)
				{
					// When the download fails but a zip from an earlier run exists locally, its
					// bytes are used instead and processing continues as if downloaded.
					bool bSuccessPostProcess = false;

					/* #0044 2009/06/03
					 * 公文書のダウンロードに失敗しても、ローカルに保存されているデータが
					 * 後処理に成功していれば続行可能にする
					 */
					try
					{
						if (this.AnkenTrace.HasKobunshoZipFile())
						{
							// ファイルがあったらロード
							zipData = File.ReadAllBytes(this.AnkenTrace.KobunshoZipFullPath);
							bSuccessPostProcess = true;
						}
					}
					catch (Exception exInner)
					{
						Log.Write(exInner);
					}

					if (!bSuccessPostProcess)
					{
						this._bDownloadError = true;
						string m = String.Format("申請番号({0})の公文書ダウンロードに失敗しました", this.AnkenTrace.ShinseiBango);
						Log.Write(ex, m);
						ShoriJokyoAppErrorReport.AddError(m);
						return;
					}
				}

				try
				{
					this.AnkenTrace.SetDownloadedKobunshoZip(zipData);
					this.AnkenTrace.SaveBackup();
				}
				catch (Exception ex)
				{
					// If storing fails but a zip file already exists, the store counts as done.
					// Otherwise the downloaded bytes are written to the desktop backup folder, and
					// that path is included in the reported error.
					bool bSuccessPostProcess = false;

					// ダウンロード後のファイル書き込みに失敗した場合、既にファイルがあるなら成功とする.
					try
					{
						if (this.AnkenTrace.HasKobunshoZipFile())
						{
							bSuccessPostProcess = true;
						}
					}
					catch (Exception exInner)
					{
						Log.Write(exInner);
					}

					if (!bSuccessPostProcess)
					{
						this._bDownloadError = true;
						string m = String.Format("申請番号({0})の公文書をダウンロードしましたが保存処理に失敗しました", this.AnkenTrace.ShinseiBango);
						Log.Write(ex, m);

						// バックアップ
						string saveDirPath = this.SaveKobunsyoBackup(zipData);
						string m2 = m + "（[" + saveDirPath + "]へ一時保存しました）";
						ShoriJokyoAppErrorReport.AddError(m2);
						return;
					}
				}
			}

			// Reached after a download or after the local fallback, so the flag can be set without
			// any new download.
			this.SetGotData(GotData.Kobunsho);

			// 情報の作成に失敗したとしても、とりあえず公文書自体はダウンロード済となるようにする
			// keiyaku用の公文書情報
			if (this.AnkenTrace.Kobunsho != null &&
				this.AnkenTrace.Kobunsho.VerifyResult == null) // ダウンロードできて、認証結果がなかったら取得
			{
				try
				{
					// Verification runs once, while VerifyResult is null. The first-time flag is
					// set only after it succeeds, which makes CompleteTetsuzuki wait for a later
					// run.
					var archive = KobunshoArchive.Open(this.AnkenTrace.KobunshoExpandDirFullPath);
					var verifier = new KobunshoTokinetVerifier();
					this.AnkenTrace.Kobunsho.VerifyResult = verifier.VerifyKobunsho(this.TSession, archive);
					this._kobunshoIsDownloadedThisTime = true;
				}
				catch (Exception ex)
				{
					string m = String.Format("申請番号({0})の公文書の有効性確認処理に失敗しました", this.AnkenTrace.ShinseiBango);
					Log.Write(ex, m);
					ShoriJokyoAppErrorReport.AddError(m);
				}
			}

			try
			{
				// Failures of this extra backup are ignored and do not affect the outcome.
				this.AnkenTrace.SaveKbsBkup();
			}
			catch
			{
			}
		}

		/// <summary>
		/// バックアップ用フォルダ取得
		/// </summary>
		/// <param name="shinseiNo"></param>
		/// <returns></returns>
		private static string GetKobunshoSaveErrorDirectoryPath(string shinseiNo)
		{
			// The folder is created under the user's desktop, one subfolder per ShinseiBango. An
			// empty number gets a fresh 32-digit GUID name, so such backups never share a folder.
			string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
			string dir1 = System.IO.Path.Combine(localAppData, "公文書保存失敗バックアップ");
			if (String.IsNullOrEmpty(shinseiNo))
			{
				shinseiNo = Guid.NewGuid().ToString("N");
			}
			string dir2 = System.IO.Path.Combine(dir1, shinseiNo);

			if (!Directory.Exists(dir2))
			{
				Directory.CreateDirectory(dir2);
			}
			return dir2;
		}

		/// <summary>
		/// バックアップ
		/// </summary>
		/// <param name="kdata"></param>
		private string SaveKobunsyoBackup(byte[] kdata)
		{
			// Writes Kobunsho.zip and BackupInfo.xml, which records the number and the folder of
			// the trace file, so the data can be matched back to its case. Existing files of the
			// same name are overwritten.
			string saveErrorBackupDir = GetKobunshoSaveErrorDirectoryPath(this.AnkenTrace.ShinseiBango);

			string saveErrorZipFile = Path.Combine(saveErrorBackupDir, "Kobunsho.zip");
			File.WriteAllBytes(saveErrorZipFile, kdata);

			var el = new XElement("KobunshoErrorBackup",
				new XElement("ShinseiBango", this.AnkenTrace.ShinseiBango),
				new XElement("AnkenFolder", Path.GetDirectoryName(this.AnkenTrace.FileName))
				);
			string saveErrorBackupInfo = Path.Combine(saveErrorBackupDir, "BackupInfo.xml");
			el.Save(saveErrorBackupInfo);

			return saveErrorBackupDir;
		}
		#endregion

		#region 手続き終了

		/// <summary>
		/// 手続き終了処理を行います
		/// </summary>
		/// <param name="confirmedKobunsho">公文書確認を行ったかどうか</param>
		private void CompleteTetsuzuki(bool confirmedKobunsho)
		{
			// Every guard must pass: not Hosei, status 49 or 50, no download error so far on this
			// instance, a zip file present, and the Kobunsho not first verified in this call.
			if (this.IsHosei)
				return;

			if (this.EvalShoriJokyo.ShoriJokyo != 49 && this.EvalShoriJokyo.ShoriJokyo != 50) // 登記完了と取下げ
				return;
			if (this.HasDownloadError)
				return;

			if (!this.AnkenTrace.HasKobunshoZipFile())
				return;

			if (this._kobunshoIsDownloadedThisTime) // 公文書を今回はじめてDLした場合
				return; // 手続き終了しない #0062 2010/02/04 指定は明日とする

			// #0061 2010/02/03 確認を行っていない場合、公文書操作完了から24時間以上経っていると手続き終了
			if (!confirmedKobunsho)
			{
				// Without confirmation, completion needs an ActionDate at least one day old. For
				// example, an ActionDate of 09:00 allows completion from 09:00 the next day, and a
				// missing date blocks it.
				DateTime? d;
				if (this.AnkenTrace.Kobunsho != null)
					d = this.AnkenTrace.Kobunsho.ActionDate;
				else
					d = null;
				if (!d.HasValue)
				{
					return;
				}
				else
				{
					if (DateTime.Now < d.Value.AddDays(1))
						return;
				}
			}

			// The zip is expanded into a fresh temp folder only to prove it can be expanded. The
			// folder is deleted afterwards, and deletion errors are ignored.
			string zipFilesTempDir = GetTempFolder();
			try
			{
				// 公文書は行政表示用なので、ここで展開してみて問題なければいける?
				KobunshoArchive.ExpandKobunshoZip(this.AnkenTrace.KobunshoZipFullPath, zipFilesTempDir);
			}
			catch (Exception ex)
			{
				string m = String.Format("申請番号({0})の公文書が展開できません。", this.AnkenTrace.ShinseiBango);
				Log.Write(ex, m);
				ShoriJokyoAppErrorReport.AddError(m); 
				return;
			}
			finally
			{
				// もしも施錠してて消えないとかがあるようならここで消す
				try
				{
					Directory.Delete(zipFilesTempDir, true);
				}
				catch { }
			}

			try
			{
				var res = this.TSession.CompleteTetsuzuki(this.AnkenTrace.ShinseiBango);
				this.AnkenTrace.TetsuzukiComplete = res;
			}
			catch (Exception ex)
			{
				this._bDownloadError = true;
				string m = String.Format("申請番号({0})の手続き終了に失敗しました", this.AnkenTrace.ShinseiBango);
				Log.Write(ex, m);
				ShoriJokyoAppErrorReport.AddError(m);
				return;
			}

			// The flag is set only after the completion call succeeds.
			this.SetGotData(GotData.CompleteTetsuzuki);
		}

		private static string GetTempFolder()
		{
			// A new GUID under the system temp path's "Legal" folder gives each call its own
			// directory.
			string folder = Path.Combine(Path.Combine(Path.GetTempPath(), "Legal"), Guid.NewGuid().ToString());
			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}
			return folder;
		}

		#endregion

	}
}
