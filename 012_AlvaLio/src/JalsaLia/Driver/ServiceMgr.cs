/*
 * Wraps a product-specific service manager that is chosen when the object is built. The
 * constructor reads the app ID and version from LglTopicsService. For IDs that are rejected
 * outright, or that are below a minimum major version, it logs a warning and throws. Otherwise it
 * loads the type JalsaLia.<appId>.Driver.ServiceMgr from a DLL beside this assembly and keeps it
 * as _manager. GetService forwards calls to that inner manager, and Dispose releases it once.
 */
using System;
using System.Reflection;
using System.IO;
using JalsaLia.ExternalAccess.Service;
using JalsaLia.ExternalAccess.Service.DoCmd;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using Legal.G2Bridge.G2ENV;

namespace JalsaLia.Driver
{
	public class ServiceMgr : IJalsaLiaServiceManager, IDisposable
	{
		#region ログ

		private static ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(ServiceMgr));

		#endregion


		/// <summary>
		/// Holds the inner manager loaded from the product DLL; it is set back to null on disposal.
		/// </summary>
		private IJalsaLiaServiceManager _manager;

		public ServiceMgr()
		{
			Log.Write(LogSeverity.Debug,
				"共通ServiceMgrをStart");

			//アセンブリファイル名
			var appPath = Assembly.GetExecutingAssembly().Location;

			//プロファイルチェック、サポート外は例外発生
			var appId = LglTopicsService.Instance.AppID;
			// The product DLL is named by swapping this assembly's extension. For example, X.exe
			// with ID QUABEVIK becomes X.QUABEVIK.dll in the same folder.
			var asmPath = Path.ChangeExtension(appPath, appId + ".dll");

			var psVersion = LglTopicsService.Instance.PSVersion;

			// Matching ignores case through ToUpper, but asmPath and the type name use appId
			// exactly as read. IDs that are not listed reach default and are loaded with no
			// version check.
			switch (appId.ToUpper())
			{
				case "QUABEVIK":
					//権:Ver12未満はNG
					if (CheckNotSupportVersion(psVersion, 12))
					{
						_manager = null;
						Log.Write(LogSeverity.Warn,
							"“権”バージョン(" + psVersion + ")サポート外");

						throw new Exception(
							"現在の“権”のバージョン(" + psVersion + ")はサポート外です。"
							+ "このサービスは使用できません。" + Environment.NewLine
							+ "Ver12以上にバージョンアップしてください。");
					}
					break;
				case "AKIRA":
					//表:全部NG
					_manager = null;
					Log.Write(LogSeverity.Warn,
						"“表”サポート外");

					throw new Exception(
						"現在、“表”はサポート外です。");
				case "FENBERA":
					//護:全部NG
					_manager = null;
					Log.Write(LogSeverity.Warn,
						"“護”サポート外");

					throw new Exception(
						"現在、“護”はサポート外です。");
				case "KANZAIPRO":
					//管財Pro:全部NG
					_manager = null;
					Log.Write(LogSeverity.Warn,
						"“管財Pro”サポート外");

					throw new Exception(
						"現在、“管財Pro”はサポート外です。");
				case "JALBEVIK":
					//裁判事務AD:Ver2未満はNG
					if (CheckNotSupportVersion(psVersion, 2))
					{
						_manager = null;
						Log.Write(LogSeverity.Warn,
							"“裁判事務ＡＤ”バージョン(" + psVersion + ")サポート外");

						throw new Exception(
							"現在の“裁判事務ＡＤ”のバージョン(" + psVersion + ")はサポート外です。"
							+ "このサービスは使用できません。" + Environment.NewLine
							+ "Ver2以上にバージョンアップしてください。");
					}
					break;
				default:
					break;
			}


			//クラスパス
			Log.Write(LogSeverity.Debug, asmPath + ": JalsaLia." + appId + ".Driver.ServiceMgr");

			//GetClrInstanceFromFile
			_manager = CrossAsmUtility.GetClrInstanceFromFile(asmPath, "JalsaLia." + appId + ".Driver.ServiceMgr") as IJalsaLiaServiceManager;
		}

		/// <summary>
		/// 指定メジャーバージョン未満をサポート外とする
		/// </summary>
		private static bool CheckNotSupportVersion(string psVersion, int startMejorVersion)
		{
			bool ret = false;
			if (string.IsNullOrEmpty(psVersion))
				ret = true;
			else
			{
				//バージョンにメジャーバージョンが1:10,2:11,12,13,14,15,2001,2002,2003..
				var vseg = psVersion.Split('.');
				int svs = 0;
				// Only the segment before the first dot counts. With a minimum of 12, "11.5" gives
				// 11 and is rejected, while "12.0.1" and "2001.3" pass. A non-numeric first
				// segment fails TryParse and is rejected, and a null or empty version is rejected
				// earlier.
				if (!int.TryParse(vseg[0], out svs) || svs < startMejorVersion)
					ret = true;
			}

			return ret;
		}

		#region IJalsaLiaServiceManager メンバ

		/// <summary>
		/// ＊＊Serviceを取得
		/// </summary>
		public IJalsaLiaService GetService(string service)
		{
			// Returns null when no handler is held, including when the loaded type is not an
			// IJalsaLiaServiceManager.
			if (_manager != null)
				return _manager.GetService(service);
			else
				return null;
		}

		#endregion

		#region リソースの破棄
		/// <summary>
		/// デストラクタ
		/// </summary>
		~ServiceMgr()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			// Stops the finalizer from running once the inner manager has been released
			// explicitly.
			GC.SuppressFinalize(this);
		}

		protected bool disposed = false;

		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				// Only an explicit Dispose releases _manager; the finalizer path just marks the
				// object disposed.
				if (disposing)
				{
					if (_manager != null)
					{
						((IDisposable)_manager).Dispose();
						// Clearing the field makes later GetService calls return null.
						_manager = null;
					}
				}
				disposed = true;
			}
		}
		#endregion
	}
}
