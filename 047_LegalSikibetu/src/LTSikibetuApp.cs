/*
 * Picks which application context the program runs from the /Type and /Mode command-line switches
 * and gives it a session path or work-file path. Init must run before AppCtx is read. AppCtx stays
 * null when mode 1 or 2 comes with an unrecognised type. For provider query creation, theme
 * resource dictionaries may be merged first, depending on IsQRScanEnabled and the OS version. The
 * version-type context has no window and reports its check result through ReturnValue.
 */
using System.Linq;
using Legal.Sikibetu.ExportData;
using Legal.Sikibetu.Kenrisya;
using Legal.Sikibetu.Teikyou;
using Legal.Sikibetu.Viewer;
using System.Windows;
using Legal.Sikibetu.Util.Private;
using System;
using Legal.G2Bridge.G2ENV;

namespace Legal.Sikibetu
{
	/// <summary>
	///  起動用クラス
	/// </summary>
	public class LTSikibetuApp
	{
		private LTSikibetuAppCtx _AppCtx;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="args">起動パラメータ</param>
		public void Init(string[] args)
		{
			// GetCommandLineValue lowercases its result. That does not affect these digit values,
			// but it does affect the paths passed on below.
			string type = GetCommandLineValue(args, "/Type");  //1:提供 2:権利者
			string mode = GetCommandLineValue(args, "/Mode");  //1:照会書作成 2:署名書き込み 3:閲覧 4:識別バージョン取得

			// A missing or unknown mode falls back to the provider context with an empty session
			// path. A known mode with an unknown type leaves _AppCtx null, so no window is shown
			// and nothing runs.
			switch(mode)
			{
				case "1":  //1:照会書作成
					switch(type)
					{
						case "1":  //提供
							if (IsQRScanEnabled)
							{
								//アプリケーションテーマの基本スタイル定義を参照登録する
								System.Windows.ResourceDictionary dic = new System.Windows.ResourceDictionary();
								dic.Source = new Uri("LTSikibetuApp;component/Theme/ThemeBase.xaml", UriKind.RelativeOrAbsolute);
								// The base theme is merged first and the XP theme after it. Among
								// WPF merged dictionaries the later one wins, so the XP styles
								// override matching base keys.
								Application.Current.Resources.MergedDictionaries.Add(dic);
								int ver = GetSystemOSVersion();
								// For example, version 5.1 gives 501 and gets the XP styles, while
								// 6.1 gives 601 and does not. A non-NT platform gives -1, which
								// the ver > 0 test excludes.
								if (ver > 0 && ver < 600)	//Windows XP以前ならXP対応スタイルを参照登録する
								{
									System.Windows.ResourceDictionary dic2 = new System.Windows.ResourceDictionary();
									dic2.Source = new Uri("LTSikibetuApp;component/Theme/ThemeXP.xaml", UriKind.RelativeOrAbsolute);
									Application.Current.Resources.MergedDictionaries.Add(dic2);
								}
							}
							_AppCtx = new LTSTeikyouAppCtx();
							_AppCtx.SessionPath = GetCommandLineValue(args, "/WorkPath");
							break;
						case "2":  //権利者
							_AppCtx = new LTSKenrisyaAppCtx();
							_AppCtx.SessionPath = GetCommandLineValue(args, "/WorkPath");
							break;
						default:
							break;
					}
					break;
				case "2":  //2:書き込み
					switch (type)
					{
						case "1":  //登記
							_AppCtx = new LTSImportAppCtx();
							((LTSImportAppCtx)_AppCtx).DocsetID = GetCommandLineValue(args, "/DocsetID");
							_AppCtx.SessionPath = GetCommandLineValue(args, "/WorkPath");
							break;
						case "2":  //送信
							_AppCtx = new LTSExportAppCtx();
							_AppCtx.SessionPath = GetCommandLineValue(args, "/WorkPath");
							break;
						default:
							break;
					}
					break;
				case "3":  //3:閲覧
					_AppCtx = new LTSViewerAppCtx();
					_AppCtx.SessionPath = GetCommandLineValue(args, "/WorkPath");
					break;
				case "4":   //4:識別バージョン取得
					_AppCtx = new ShikibetsuVersionTypeModel();
					// Unlike the other modes, this one reads the /WorkFile switch.
					_AppCtx.SessionPath = GetCommandLineValue(args, "/WorkFile");
					break;
				default:
					_AppCtx = new LTSTeikyouAppCtx();
					_AppCtx.SessionPath = string.Empty;
					break;
			}
		}

		/// <summary>
		/// When args is empty, it falls back to the process arguments, whose first element is the
		/// program path. It returns the first argument whose lowercased text contains the
		/// lowercased key anywhere, taking the text after the first "=". For example,
		/// "/WorkPath=C:\Data" returns "c:\data". With no "=", IndexOf gives -1, so the whole
		/// lowercased argument is returned. With no match, the result is empty.
		/// </summary>
		private string GetCommandLineValue(string[] args, string key)
		{
			string ret = string.Empty;
			if (args.Count() == 0)
				args = Environment.GetCommandLineArgs();

			foreach (string str in args)
			{
				string lowstr = str.ToLower();
				if (lowstr.Contains(key.ToLower()) == true)
				{
					ret = lowstr.Substring(lowstr.IndexOf("=") + 1);
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// アプリケーションコンテキスト
		/// </summary>
		public LTSikibetuAppCtx AppCtx
		{
			get { return _AppCtx; }
		}

		private int GetSystemOSVersion()
		{
			int ret = -1;
			System.OperatingSystem osInfo = Environment.OSVersion;
			if (osInfo.Platform == PlatformID.Win32NT)
			{
				// Encodes major and minor as major*100+minor, so 6.1 becomes 601; the comparison
				// in Init relies on this form.
				ret = osInfo.Version.Major * 100 + osInfo.Version.Minor;
			}
			return ret;
		}

		/// <summary>
		/// QRコードスキャンが利用可能か
		/// </summary>
		public static bool IsQRScanEnabled
		{
			get
			{
				// When the demo setting exists, the result is true without looking at the app ID
				// or version.
				if (Legal.G2Bridge.Tokinet.DataModel.DemoSetting.IsExistTokinetDemoSetting)
					return true;

				// Any exception, such as a PSVersion string that Version cannot parse, leaves the
				// result false. The app IDs are compared case-insensitively, and only the major
				// version number is checked.
				try
				{
					string appid = G2Bridge.G2ENV.LglTopicsService.Instance.AppID;
					Version psver = new Version(G2Bridge.G2ENV.LglTopicsService.Instance.PSVersion);
					//TIKARAはバージョン14以上、
					//AKIRAはバージョン11以上であればtrueを返す
					if (
						(appid.Equals("QUABEVIK", StringComparison.OrdinalIgnoreCase) && psver.Major >= 14) ||
						(appid.Equals("AKIRA", StringComparison.OrdinalIgnoreCase) && psver.Major >= 11)
					)
					{
						return true;
					}
				}
				catch { }
				return false;
			}
		}
	}

    /// <summary>
    /// _appWin is never assigned, so MainWindow is always null. The application therefore runs
    /// DoExec and uses ReturnValue as the process exit code.
    /// </summary>
    class ShikibetsuVersionTypeModel : LTSikibetuAppCtx
    {
	    private Window _appWin;

	    /// <summary>
	    /// アプリケーションウィンドウ
	    /// </summary>
	    public override Window MainWindow
	    {
		    get { return _appWin; }
	    }

	    private long _RetValue;
	    /// <summary>
	    /// 戻り値
	    /// </summary>
	    public override long ReturnValue
	    {
		    get { return _RetValue; }
	    }

	    private string _SessionPath = string.Empty;
	    /// <summary>
	    /// 照会情報のセッションパス
	    /// </summary>
	    public override string SessionPath
	    {
		    get { return _SessionPath; }
		    set { _SessionPath = value; }
	    }

	    /// <summary>
	    /// 実行処理
	    /// </summary>
	    public override void DoExec()
	    {
		    // Exit codes are Humei (claim and rights-holder files) = 0, Old = 1, New = 2 and Error = 99,
		    // and any other value leaves 0.
		    SikibetuUtil.ShikibetsuVersionType ret = SikibetuUtil.CheckShikibetsuVersionType(_SessionPath);
		    switch (ret)
		    {
          			case SikibetuUtil.ShikibetsuVersionType.Humei:
				    _RetValue = 0;
				    break;
			    case SikibetuUtil.ShikibetsuVersionType.Old:
				    _RetValue = 1;
				    break;
			    case SikibetuUtil.ShikibetsuVersionType.New:
				    _RetValue = 2;
				    break;
			    case SikibetuUtil.ShikibetsuVersionType.Error:
				    _RetValue = 99;	//不明
				    break;
		    }
		    return;
	    }
  }
}
