/*
 * Steps through a user-settings flow after each page load while navigation is active. The current
 * page type decides which command is posted to the navigator control, and when none results,
 * GotoAutoLoginAndSeikyuuMainPage is called instead. The settings page raises ChangePassword,
 * which stores the new password and sets the flags that later pages read. Commands are posted only
 * in auto mode, except the move from my page.
 */
#region Imports

using System;
using JalsaLia.Util.Logging;
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc;
using System.Windows.Forms;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet;

#endregion


namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
	/// <summary>
	/// ユーザー設定ナビゲーター
	/// </summary>
	class UserConfigNavigatorEngine : NavigatorEngineBase, ITJSUserConfigNavigatorEngine
	{

		bool _userconfig = false;
		/// <summary>
		/// _userconfig marks that a new password was captured; _userconfighenkou marks the change
		/// as done, set by the confirmation page or by a simple-registration settings page.
		/// </summary>
		bool _userconfighenkou = false;
		string _newpassword = string.Empty;
		/// <summary>
		/// オートモードかどうか？null値もあり
		/// </summary>
		private bool? _automode = null;


        #region I/F

        public UserConfigNavigatorEngine(ITJSNavigatorControl naviCtrl)
			: base( naviCtrl )
		{
			// nop
		}

		protected override void OnWebSiteDocCompleted(ITJSWebDoc previousDoc)
		{
			if ( this.InNavigation )
			{
				this.DoAuto();
			}
		}

		private void DoAuto()
		{
			if (this.CurrentWebDoc == null)
			{
				return ;
			}

			if (_userconfighenkou)
			{
				// Success is reported here, yet processing still continues into the switch for the
				// same page.
				if (!string.IsNullOrEmpty(this._newpassword)
					&& this.AutoMode
					&& this.CurrentWebDoc.WebDocType != TJSWebDocType.TJWdUserConfig)
				{
					OnTJSContentsDownloaded( TJSNavigationFinishReason.Success, this._newpassword );
				}

			}				

			ITJSCmd cmd = null;
			try
			{
				switch ( this.CurrentWebDoc.WebDocType )
				{
					// マイページ（ユザ設定したら利用しなくなるが便宜上ここに）
					case (TJSWebDocType.TJWdMyPage):
						if ( this._userconfig )
							break;

						ITJSWebDocMyPage docmypage = (ITJSWebDocMyPage)CurrentWebDoc;
						docmypage.PumpMessage += new EventHandler(PumpMessage); 
						cmd = docmypage.GetCmd(TJSCmdType.MoveToUserConfig, null);
						break;
					// ユーザ設定予告
					case ( TJSWebDocType.TJWdUserConfigRemind):
						cmd = this.CurrentWebDoc.GetCmd( TJSCmdType.MoveToUserConfig, null );

						if ( ! this.AutoMode )
							cmd = null;
						break;
					// ユーザ設定変更確認
					case ( TJSWebDocType.TJWdUserConfigHenkouKakunin):
						// The confirmation page leads back to my page only after a password was
						// captured, and flags the change so a later page load reports it.
						if ( this._userconfig )
						{
							cmd = this.CurrentWebDoc.GetCmd( TJSCmdType.MoveToMyPage, null );
							_userconfighenkou = true;
						}

						if ( ! this.AutoMode )
						{
							cmd = null;
						}
					
						break;

					//ユーザ設定・変更
					case ( TJSWebDocType.TJWdUserConfig ):
						ITJSWebDocUserConfig tJSWebDocUserConfig = (ITJSWebDocUserConfig)this.CurrentWebDoc;
						tJSWebDocUserConfig.PumpMessage += new EventHandler(PumpMessage);
						tJSWebDocUserConfig.ChangePassword += new EventHandler(ChangePassword);
						cmd = tJSWebDocUserConfig.GetCmd( TJSCmdType.MoveToUserConfig, this.CurrentSeikyuuCtx ) ;

						if ( ! this.AutoMode )
							cmd = null;
						break;
					//ログアウトされました
					case (TJSWebDocType.TJWdLogout):
						throw new TJSNavigationException( "ログアウトされました" ,
							TJSNavigationFinishReason.OutOfService);
					default:
						break;
				}
			}
			catch ( TJSNavigationException err )
			{
				Log.Write((Exception)err);
				this.FinishNavigation(new TJSNavigationFinishedEventArgs(err.Reason, err.Message));
				return ;
			}
			catch ( Exception err )
			{
				// Other failures are only logged; the method goes on with whatever cmd holds, null
				// if the failure came before it was set.
				Log.Write(err);
			}

			if ( cmd != null )
				this.NavigatorControl.PostExecuteCmd( cmd );
			else 
				this.GotoAutoLoginAndSeikyuuMainPage(); 

		}


		private bool AutoMode{
			get {
				// Computed once and cached: false when DemoSetting.AutoChangePassword is off,
				// otherwise the automode value from the key bag, with a missing or unparsable
				// value giving false.
				if ( ! _automode.HasValue )
				{
					// ユーザ設定変更チェックしない対応 20080915
					if (!DemoSetting.AutoChangePassword)
					{
						_automode = false;
						return _automode.Value;
					}
					
					_automode = false;					
					//DEMOの為のキー値からautomode="true"を見る
					TJSNVBag bag = (TJSNVBag)CurrentSeikyuuCtx.KeyInfoBag;
					string automode = bag.GetValue("automode");
					if ( ! string.IsNullOrEmpty(automode) )
					{
						try
						{
							_automode = bool.Parse(automode);
						}catch
						{
							//ignore
						}
					}
				}

				return _automode.Value;
			}
		}


		 void ChangePassword(object sender, EventArgs e)
		 {
			ITJSWebDocUserConfig webdoc = sender as ITJSWebDocUserConfig;
			if ( webdoc != null )
			{
				_newpassword = webdoc.GetPassword();
				this._userconfig = true;
				if ( webdoc.IsKaniTouroku )
					this._userconfighenkou = true;
			}
		 }



        #endregion


		/// <summary>
		/// クロージング対策
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void  PumpMessage(object sender, EventArgs e)
		{

            // Blocks the caller, pumping Windows messages until the browser is idle and its
            // ReadyState is Complete.
            WebBrowser wb = (WebBrowser)NavigatorControl.WebSiteBrowser;
            Application.DoEvents();
            while (wb.IsBusy || wb.ReadyState != WebBrowserReadyState.Complete)
            {
                Application.DoEvents();
            }
		}

		#region IWebDocNavigatorのメンバ



		private static readonly ILog Log = Logger.GetLog(typeof (UserConfigNavigatorEngine));

		#endregion

	}


}
