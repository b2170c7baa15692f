/*
 * Access driver for the running application itself. GetService forwards every request to the
 * ServiceMgr passed in. The nested info class describes this program from the assembly that holds
 * the driver. That info has no configuration file, writes no XML elements, and never reports a
 * newer driver. Dispose disposes the ServiceMgr and clears it, so GetService is not to be called
 * after Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.Driver.Info;
using JalsaLia.ExternalAccess.Service;

namespace JalsaLia.Driver
{
	/// <summary>
	/// 起動中のアプリケーション自身のアクセスドライバ。
	/// サービスの取得は共通 ServiceMgr（製品別 ServiceMgr への転送）に任せる。
	/// </summary>
	public class AppPrepareDriver : IJalsaLiaAccessDriver, IDisposable
	{
		private ServiceMgr _serviceMgr;
		private IJalsaLiaAccessDriverInfo _driverInfo;

		/// <param name="appId">アプリケーションID</param>
		/// <param name="serviceMgr">サービスマネージャ</param>
		public AppPrepareDriver(string appId, ServiceMgr serviceMgr)
		{
			_serviceMgr = serviceMgr;
			_driverInfo = new AppPrepareDriverInfo(appId);
		}

		/// <summary>ドライバー情報</summary>
		public IJalsaLiaAccessDriverInfo DriverInfo
		{
			get { return _driverInfo; }
		}

		/// <summary>サービスを取得</summary>
		public IJalsaLiaService GetService(string serviceName)
		{
			return _serviceMgr.GetService(serviceName);
		}

		public void Dispose()
		{
			// The null check and the reset make a second Dispose do nothing.
			if (_serviceMgr != null)
			{
				_serviceMgr.Dispose();
				_serviceMgr = null;
			}
		}

		/// <summary>
		/// 起動中のアプリケーションのドライバー情報（このプログラムのフォルダとアセンブリ）
		/// </summary>
		private class AppPrepareDriverInfo : AbstractAccessDriverInfo
		{
			public AppPrepareDriverInfo(string appId)
			{
				// The location of the assembly that contains this code gives the application
				// folder, the assembly path and the domain name.
				var asmPath = Assembly.GetExecutingAssembly().Location;
				this.AppId = appId;
				this.AppTitle = appId;
				this.ApplicationFolderPath = Path.GetDirectoryName(asmPath);
				this.DriverAssemblyPath = asmPath;
				this.DriverType = typeof(AppPrepareDriver).FullName;
				// For example, appId "App" and assembly "C:\x\Lib.dll" give "App.Lib".
				this.DriverDomainName = appId + "." + Path.GetFileNameWithoutExtension(asmPath);
			}

			protected override string GetClassType()
			{
				return "AppPrepare";
			}

			protected override IEnumerable<XElement> ToXMLImpl()
			{
				return new List<XElement>();
			}

			protected override void FromXMLImpl(IEnumerable<XElement> elements)
			{
			}

			public override string GetConfigurationFile()
			{
				return string.Empty;
			}

			public override bool IsExistNewDriver
			{
				get { return false; }
			}

			public override void Reload()
			{
			}
		}
	}
}
