/*
 * Runs the submit program's startup checks and opens the right window. Options are loaded first,
 * then the internet flag, the /SessionFile argument, the data store version and the download
 * version are checked. A failing check shows a message and exits with its own code: -1 for the
 * flag or a missing argument, -2 for a missing file, -3 and -4 for the version checks. After
 * resources are initialized, /Action selects the confirmation window or the submit window.
 */
using System;
using Legal.G2Bridge.LTokinetSubmit.UI;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.G2Bridge.LTokinetIshikakunin.UI;
using System.IO;
using System.Windows;
using JalsaLia.Util.Logging;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.Tokinet.DataModel.Mihariban;

namespace Legal.G2Bridge.LTokinetSubmit
{
	public class AnkenSubmitStartup
	{
		static readonly ILog Log = Logger.GetLog(typeof(AnkenSubmitStartup));

		public AnkenSubmitStartup(string[] args)
		{
			this._appStartupArgs = args;
		}

		public void Startup()
		{
			Startup(false);
		}

		/// <summary>
		/// showModal chooses between ShowDialog and Show for the submit window.
		/// </summary>
		public void Startup(Boolean showModal)
		{
			// オプションファイルの読み込みを行ってみよう

			MiharibanOption opt = new MiharibanOption();
			opt.Load();

			// インターネットに接続するのか
			if (opt.WebCheck == false)
			{
				MessageBox.Show("「インターネットに接続する」のチェックがはずれているため、送信はできません");
				Environment.Exit(-1);
			}

			// パラメータ
			string sessionFileName = GetAppStartupArgValue("/SessionFile");
			if (string.IsNullOrEmpty(sessionFileName))
			{
				MessageBox.Show("セッションファイル名が指定されていません");
				Environment.Exit(-1);
			}
			if (!File.Exists(sessionFileName))
			{
				MessageBox.Show(string.Format("セッションファイル（{0}）が存在しません", sessionFileName));
				Environment.Exit(-2);
			}

			#region バージョンチェック
			if (true)
			{
				// dataVer
				try
				{
					// An exception from either version check is logged and startup continues, so
					// only a check that completes and fails stops the program.
					if (!KSManifest.CheckDataStoreVersion())
					{
						MessageBox.Show("データバージョンが更新されているため実行できません。\n" +
										"バージョンアップを行ってください。");
						Environment.Exit(-3);
					}
				}
				catch(Exception x)
				{
					Log.Write( x );
				}
			}
			if (true)
			{
				// ダウンロード版　チェック	
				try
				{
					SolronorVupDownloadInfo info = new SolronorVupDownloadInfo();
					SolronorTopicsService news = SolronorTopicsService.Instance;

					if (news.CheckVupDownload(ref info) && info.IsSubmitCheck)
					{
						MessageBox.Show("お使いのシステムのバージョンが古いため、送信できません。\n" +
										"バージョンアップを行った後、データを再作成し送信してください。");
						Environment.Exit(-4);
					}

				}
				catch(Exception x)
				{ 
					Log.Write(x);
				}
			}
			#endregion
 
			G2Bridge.Tokinet.DataModel.G2TokinetResourceManager.Init();

			// アクション
			if ("意思確定".Equals(GetAppStartupArgValue("/Action")))
			{
				var sw = new IshiKakuninMainWindow();
				sw.Presenter.SessionFileName = sessionFileName;
				sw.Show();
				return;
			}

			// The engine is used only to read ServerType and is disposed right after; the submit
			// window receives just the file name through AnkenSubmitterCtx.
			using (var engine = new AnkenSubmitEngine())
			{
				engine.LoadSessionFile(sessionFileName);
				if (engine.ServerType == "代行")
				{
					string showText =
						"\u3000本申請情報は、受付代行システムへ送信されます。\r\n\r\n" +
						"\u3000受付代行システムへ送信した申請に係る登録免許税及び登記手数料\r\n\u3000については、電子納付を利用することはできません。\r\n\r\n" +
						"\u3000上記内容を確認した上で、送信する場合は「ＯＫ」ボタンを、送信\r\n\u3000をキャンセルする場合は、「キャンセル」ボタンをクリックしてく\r\n\u3000ださい。";
					// While the message box is up, the application won't shut down because a
					// window closed; afterwards it shuts down when the main window closes.
					System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
					if (System.Windows.MessageBox.Show(showText, "留意事項", MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
					{
						// キャンセルされたのでおしまい、
						Environment.Exit(0);
						return;
					}
					System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
				}
			}

			var ctx = new AnkenSubmitterCtx();
			ctx.SessionFileName = sessionFileName;

			var aw = new AnkenSubmitterMainWindow();
			aw.Presenter.Ctx = ctx;
			if (showModal)
			{
				aw.ShowDialog();
			}
			else
			{
				aw.Show();
			}
		}

		private string[] _appStartupArgs;

		private string[] AppStartupArgs { get { return _appStartupArgs; } }

		/// <summary>
		/// Returns the text after the first '=' in the first argument that starts with the name,
		/// case-insensitively: "/SessionFile=a.xml" gives "a.xml". An argument with no '=' is
		/// skipped, and no match returns an empty string.
		/// </summary>
		private string GetAppStartupArgValue(string paramName)
		{
			foreach (string s in _appStartupArgs)
			{
				if (s != null && s.StartsWith(paramName, StringComparison.OrdinalIgnoreCase))
				{
					int i = s.IndexOf('=');
					if (i > 0)
					{
						try
						{
							return s.Substring(i + 1);
						}
						catch { break; }
					}
				}
			}
			return string.Empty;
		}
	}
}
