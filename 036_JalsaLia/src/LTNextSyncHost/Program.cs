/*
 * Command-line host that parses /key=value options, loads the session profile for the given entity
 * type, and dispatches on /action to one handler. For many cloud actions, Main checks
 * WebClientUtility.AuthenticateReady first and onCheckLTSLicense second, and returns when either
 * fails. The merge and expert-save actions build an IDBSyncProvider for the entity type over the
 * /basepath folder. Other actions run staff or schedule sync, show account and license dialogs,
 * change a staff password through the IDMap, or clear cloud and local data after confirmation.
 * Errors surface only as message boxes, and Main returns no status.
 */
using System;
using System.Windows.Forms;

using JalsaLia.Util;
using JalsaLia.Sync ;
using JalsaLia.Sync.IDMap ;
using JalsaLia.Sync.Calendar;
using JalsaLia.Sync.Contact;
using JalsaLia.Compatibility.G2 ;
using JalsaLia.Util.IO;
using JalsaLia.Sync.Account;
using JalsaLia.Util.Contact;
using JalsaLia.Model.UserAccount;

namespace LTNextSyncHost
{
	/// <summary>
	/// アプリケーションのメイン エントリ ポイントを含むクラスです。
	/// 起動時にオプションを拡張システムからパースする
	/// </summary>
	class Program
	{
		#region エラー出力
        /// <summary>
        /// Uses msg alone when ex is null; otherwise it appends a newline and ex.Message, so the
        /// exception type and stack trace are never shown.
        /// </summary>
        private static void reportError(string msg, Exception ex)
		{
			string message = string.Empty;
			if (ex == null)
				message = msg;
			else
			message = msg + "\n" + ex.Message;
			MessageBox.Show(message, "例外発生", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		#endregion

		/// <summary>
		/// 起動オプションで指定された処理を実行します。
		/// </summary>
		/// <param name="args">/action, /basepath, /entitytype, /staffid の起動オプション</param>
		[STAThread]
		static void Main(string[] args)
		{
			// Every option defaults to an empty string, so a missing /action falls to the default
			// case, and a missing /entitytype passes an empty entity type to getSessionProfile.
			string entity = string.Empty;
			string action = string.Empty;
			string path = string.Empty;
            string param = string.Empty;

			try
			{
                foreach (string associarion in args)
                {
                    // Only the text between the first and second '=' is used: /basepath=C:\a=b
                    // gives key /basepath and value C:\a. Arguments without '=' are skipped.
                    string[] items = associarion.Split('=');
                    if (items != null && items.Length > 1)
                    {
                        string value = items[1].Cannonicate();
                        // The surrounding double quotes are removed only when the value both
                        // starts and ends with one.
                        if (value.StartsWith("\"") && value.EndsWith("\""))
                            value = value.DeQuote("\"");
                        // Keys match case-insensitively and unknown keys are ignored; when a key
                        // is repeated, its last value wins.
                        switch (items[0].ToLower())
                        {
                            case "/action":
                                action = value;
                                break;
                            case "/basepath":
                                path = value;
                                break;
                            case "/entitytype":
                                entity = value;
                                break;
                            case "/staffid":
                                param = value;
                                break;
                        }
                    }
                }
			}
			catch (Exception ex)
			{
				// After a parsing error the program still goes on to dispatch, using whatever
				// options were read before the failure.
				reportError("不正な起動オプションです", ex);
			}

			try
			{
				// The session profile is loaded for every action, although only the merge handler
				// uses it.
				IKVBag localProfile = SyncProfile.getSessionProfile(entity);

				// Actions match case-insensitively, and an unknown or empty action does nothing.
				switch (action.ToLower())
				{
					case "merge":
                        // If either gate returns false, Main ends before the handler runs.
                        if (!WebClientUtility.AuthenticateReady())
                            return;
                        if (!onCheckLTSLicense())
                            return;
						onMerge(entity, path, localProfile);
						break;
					case "savemodified":
						break;
                    case "saveexpertmodified":
                        onSaveExpertModified(entity, path);
                        break;

                    case "register_expertid":
                        onRegisterExpertId(path);
                        break;

                    // ﾗｲﾌﾞﾗﾘ管理画面から呼び出す処理
                    case "sync_lcloud_staff":
                        if (!WebClientUtility.AuthenticateReady())
                            return;
                        if (!onCheckLTSLicense())
                            return;
                        onSyncLCloudStaff();
                        break;
                    case "showaccountmanager":
                        onShowAccountManager();
                        break;

                    // 予定管理から呼び出す処理
                    case "sync_lcloud_schedule":
                        if (!WebClientUtility.AuthenticateReady())
                            return;
                        if (!onCheckLTSLicense())
                            return;
                        onSyncLCloudSchedule();
                        break;

                    // 拡張システムから呼び出す処理
                    case "showserviceentry":
                        onShowServiceEntry();
                        break;
                    case "showmypageurl":
                        if (!WebClientUtility.AuthenticateReady())
                            return;
                        if (!onCheckLTSLicense())
                            return;
                        onShowMypageUrl();
                        break;
                    case "changeuserpassword":
                        if (!WebClientUtility.AuthenticateReady())
                            return;
                        // Only the readiness check gates this action; owner authentication is
                        // checked inside onChangeUserPassword through isValidCloudSetting.
                        onChangeUserPassword(param);
                        break;
                    case "checkltslicense":
                        if (!WebClientUtility.AuthenticateReady())
                            return;
                        // Called for the warning dialogs it shows on failure; its return value is
                        // not used here.
                        onCheckLTSLicense();
                        break;
                    case "showltslicensereminder":
                        if (!WebClientUtility.AuthenticateReady())
                            return;
                        onShowLTSLicenseReminder();
                        break;
                    case "clearwebcontents":
                        if (!WebClientUtility.AuthenticateReady())
                            return;
                        onClearWebContents();
                        break;
                    case "clearlocalcontents":
                        // Runs without any cloud authentication; the handler's confirmation dialog
                        // is its only gate.
                        onClearLocalContents();
                        break;
                    case "clearalldata":
                        if (!WebClientUtility.AuthenticateReady())
                            return;
                        onClearAllData();
                        break;

                    default:
						break;
				}

			}
			catch (Exception ex)
			{
				// Catches failures from the profile load, the gates and any handler that does not
				// catch its own exceptions.
				reportError("例外が発生しました", ex);
			}
		}

		/// <summary>
		/// 対象となるエンティティについて、拡張システム側のデータとクラウド側のデータをマージする
		/// </summary>
		/// <param name="entityType">同期するデータのタイプ</param>
		/// <param name="basePath">拡張システム側のファイルがあるフォルダ</param>
		/// <param name="kvb">セッション管理情報</param>
		static void onMerge(string entityType, string basePath, IKVBag kvb)
		{
            try
            {
                // 今回同期の対象期間
                DateTime dtmSyncedUntil = CastUtility.ToDateTime(kvb["next_session_complete"]);

                // 拡張システムの更新をクラウド上のデータと同期
                IDBSyncProvider syncro = createDBSyncProvider(entityType, basePath);
                // The end of the window is the next_session_complete value saved by the previous
                // merge. Merge's boolean result is not checked, so the profile is updated whenever
                // no exception is thrown.
                syncro.Merge(dtmSyncedUntil);
                

                // The end value is stored as next_session_start and saved through the shared
                // profile before the second write.
                kvb.SetValue("next_session_start", dtmSyncedUntil.ToString());
                SyncProfile.setSessionProfile(entityType, kvb);

                {
                    // アップロードファイルのタイムスタンプを保存して終了	                
                    dtmSyncedUntil = CastUtility.ToDateTime(kvb["next_session_start"]);
                    // Reading next_session_start back returns the value just written, so after
                    // both saves the two keys hold the end value used for this merge.
                    kvb.SetValue("next_session_complete", dtmSyncedUntil.ToString());
                    SyncProfile.setSessionProfile(entityType, kvb);
                }

            }
            catch (Exception ex)
            {
                // Any failure is shown with only its message and does not reach Main's handler.
                // This includes the exception from calling Merge on a null provider for an
                // unrecognized entity type.
                MessageBox.Show(ex.Message);
            }                        
		}

        /// <summary>
        /// 拡張システム側の指定されたエンティティに関する変更を記録したファイルを処理する。
        /// </summary>
        /// <param name="entityType">対象となるエンティティ</param>
        /// <param name="basePath">拡張システム側のファイルがあるフォルダ</param>
        static void onSaveExpertModified(string entityType, string basePath)
        {
			try
			{
                	// 拡張システムの更新を記録したファイルを読み込みクラウドへ反映
                    IDBSyncProvider syncro = createDBSyncProvider(entityType, basePath);
                    // Runs only the provider's SaveExpertModified step and leaves the session
                    // profile untouched.
                    syncro.SaveExpertModified() ;
            }
			catch (Exception ex)
			{
                reportError(entityType + "\nデータベース同期中にエラーが発生しました", ex);
			}
        }

        /// <summary>
        /// 拡張システムのDBデータの変更をクラウドへ通知するためのファイルを記録用ファイルを読み込み、IDMapを更新する
        /// </summary>
        /// <param name="basePath"></param>
        static void onRegisterExpertId(string basePath)
        {
            try
            {
                // フォルダから、ファイルのパス群を生成
                SyncFileMap fileMap = new SyncFileMap(basePath);

                // 対応表ファイルのパスを取得する
                string mapFile = fileMap.G2ID;

                // 対応表ファイルを読み込む
                JalsaLia.Util.IKVBagList apprList = JalsaLia.Util.KVBagList.LoadXmlFile(mapFile);

                //　読み込んだ内容をIDMapに登録する
                IDPairList list = new IDPairList();
                // Each entry must carry uid, productname, tablename and entityid. A uid that is
                // not a valid GUID string makes new Guid throw, which ends the loop before any
                // pair reaches the IDMap.
                foreach (IKVBag kvb in apprList)
                {
                    IIDPair ipair = new IDPair();
                    ipair.Uid = new Guid(kvb["uid"]);
                    ipair.ProductName = kvb["productname"];
                    ipair.TableName = kvb["tablename"];
                    ipair.EntityID = kvb["entityid"];
                    list.Add(ipair);
                }

                IIDMap dbid = IDMapUtility.getIDMap();
                // All pairs are passed to the IDMap in one Set call, and only after the whole file
                // has been read.
                dbid.Set(list) ;
            }
            catch (System.Exception e)
            {
                reportError(@"クラウド-データベースの対応表登録でエラーが発生しました", e);
            }
        }

        /// <summary>
        /// クラウドのサービス契約が終了している場合に確認メッセージを出力し、処理を終了する
        /// </summary>
        /// <returns></returns>
        static bool onCheckLTSLicense()
        {
            bool is_owner = false;
            try
            {
                // An exception during owner authentication counts as a failed check rather than
                // reaching Main.
                is_owner = WebClientUtility.AuthenticateOwner();
            }
            catch
            {
                is_owner = false;
            }
            if (!is_owner)
            {
                MessageBox.Show("認証に失敗しました。\n　・お客様番号とパスワードの設定を確認してください\n　・ご契約期間、ライセンス数を確認してください\n　・インターネットの接続状態を確認してください"
                    , "リーガル・つながる・サービス", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // A non-empty string from EvalLTSLicense is the message to show and means the check
            // failed. The Schedule category is used for every caller, including staff sync and the
            // my-page action.
            string msg = LicenseUtility.EvalLTSLicense(LicenseCategory.Schedule);
            if (msg != string.Empty)
            {
                MessageBox.Show(msg, "リーガル・つながる・サービス", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Returns true only when owner authentication succeeded and EvalLTSLicense returned an
            // empty string.
            return true;
        }

        /// <summary>
        /// ライセンス期間の残日数が10日を切ったらメッセージを出力し、20日を切ったら一度だけメッセージを出力する
        /// </summary>
        static bool onShowLTSLicenseReminder()
        {
            string msg = "";
            // Repeats the readiness check that Main already makes for this action.
            if (!WebClientUtility.AuthenticateReady())
            {
                return false;
            }

            bool is_owner = false;
            try
            {
                is_owner = WebClientUtility.AuthenticateOwner();
            }
            catch
            {
                is_owner = false;
            }
            if (!is_owner)
            {
                msg = "スケジュールサービスを購入されていないか、または契約期間が終了しています。"
                +"\n\n本サービスをご利用いただく場合には、“護”の「各種設定」－「クラウド連携」－「サービス申込み・確認・変更」から有償のサービスをお申込みください。";
                MessageBox.Show(msg, "リーガル・つながる・サービス"
                    , MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Runs the same two checks as onCheckLTSLicense, but a failed authentication shows the
            // not-purchased message instead.
            string result = LicenseUtility.EvalLTSLicense(LicenseCategory.Schedule);
            if (result != string.Empty)
            {
                MessageBox.Show(result, @"リーガル・つながる・サービス", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Returns false without any message when owner information or an active Schedule
            // license is unavailable.
            LcOwnerReferrer lcInfo = new LcOwnerReferrer();
            IOwner owner_info = lcInfo.GetOwnerInfo();
            if (owner_info == null)
                return false;

            ILicense license = owner_info.GetActiveLicense(LicenseCategory.Schedule);
            if (license == null)
                return false;
            
            // リマインド出力済みのチェック
            IKVBag kvbRemind = SyncProfile.getSessionProfile("LicenseReminder");    // ローカルのみで保存するプロファイル

            // TimeSpan.Days is truncated toward zero. So 12 hours past expiry gives 0 and falls
            // into the under-10-days branch; the expired branch needs at least one full day past
            // expiry.
            TimeSpan span = license.GetRemain();
            // Starts as true, so an expired license whose EXPIRED flag is already "1" shows
            // nothing and the method returns true.
            is_owner = true;
            if (span.Days < 0)
            {
                //期限切れ
               if ( kvbRemind["EXPIRED"] != "1" )
                {
                    msg = "スケジュールサービスを購入されていないか、または契約期間が終了しています。"
                    + "\n\n本サービスをご利用いただく場合には、“護”の「各種設定」－「クラウド連携」－「サービス申込み・確認・変更」から有償のサービスをお申込みください。";
                    MessageBox.Show(msg, "リーガル・つながる・サービス", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // The flag is saved with the profile at the end, so the expired message
                    // appears once until a later reset clears the flags.
                    kvbRemind.SetValue("EXPIRED", "1"); 
                    is_owner = false; 
                }
            }
            else if (span.Days < 10)
            {
                //ライセンス残日数が10日未満
                msg = "スケジュールサービスをご利用ありがとうございます。"
                + "\n本サービスは、あと" + span.Days.ToString() + "日間（本日を含まず）ご利用いただけます。"
                + "\n"
                + "\n上記の有効日数を超えて引き続き本サービスをご利用いただく場合には、"
                + "\n“護”の「各種設定」－「クラウド連携」－「サービス申込み・確認・変更」から有償のサービスをお申込みください。"
                + "\nまた、有効日数期間内に、必ず同期処理を行ってください。";

                // With fewer than 10 days left, this message appears on every call and no flag is
                // kept.
                MessageBox.Show(msg, "リーガル・つながる・サービス"
                    , MessageBoxButtons.OK, MessageBoxIcon.Warning);
                is_owner = true;
            }
            else if ( span.Days < 20)
            {
                // ライセンス残日数が20日未満
                if (kvbRemind["20DAYS"] != "1")
                {
                    msg = "スケジュールサービスをご利用ありがとうございます。"
                    + "\n本サービスは、あと" + span.Days.ToString() + "日間（本日を含まず）ご利用いただけます。"
                    + "\n"
                    + "\n上記の有効日数を超えて引き続き本サービスをご利用いただく場合には、"
                    + "\n“護”の「各種設定」－「クラウド連携」－「サービス申込み・確認・変更」から有償のサービスをお申込みください。";

                    MessageBox.Show(msg, "リーガル・つながる・サービス"
                             , MessageBoxButtons.OK, MessageBoxIcon.Question);
                    // From 10 to 19 remaining days the message appears once. With Days 15 and an
                    // empty flag it is shown and 20DAYS is set to "1"; a later call with Days 12
                    // then shows nothing.
                    kvbRemind.SetValue("20DAYS", "1");
                }
                is_owner = true;
            }
            else
            {
                // 期限 20日以上あるならプロファイルを初期化
                kvbRemind = new KVBag();
                // With 20 or more days left, the loaded flags are replaced by a new bag holding
                // two empty values, so both one-time messages can appear again later.
                kvbRemind.SetValue("20DAYS", "");
                kvbRemind.SetValue("EXPIRED", "");
                is_owner = true;
            }
            // Saved with the local SaveProfile rather than the shared save, whichever branch ran.
            SyncProfile.setLocalSessionProfile("LicenseReminder", kvbRemind);
            return is_owner;
        }



        /// <summary>
        /// ｸﾗｳﾄﾞ上のデータを消去する。
        /// </summary>
        static void onClearWebContents()
        {
            // Returns without any message when owner authentication fails.
            if (!isValidCloudSetting())
                return;
            
            // Only a Yes answer proceeds; No closes the dialog and nothing is deleted.
            if (MessageBox.Show("クラウド上のデータを削除します。よろしいですか？", "クラウドデータ削除", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                try
                {
                    // An error is reported instead of completion.
                    WebClientUtility.ResetWebContents();
                }
                catch (Exception ex)
                {
                    reportError("データ削除中にエラーが発生しました", ex);
                    return;
                }
                MessageBox.Show("削除処理が終了しました。");
            }
        }

		/// <summary>
		/// ﾛｰｶﾙのデータを消去する
		/// </summary>
		static void onClearLocalContents()
		{
			// No cloud check is made here; this confirmation is the only gate before the local
			// reset.
			if (MessageBox.Show("拡張システム上のデータを削除します。よろしいですか？", "拡張システムデータ削除", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				try
				{
					DBClientUtility.ResetDBContents();
				}
				catch (Exception ex)
				{
					reportError("データ削除中にエラーが発生しました", ex);
					return;
				}
				MessageBox.Show("削除処理が終了しました。");
			}
		}

        static void onClearAllData()
        {
            if (!isValidCloudSetting())
                return;

            // A single confirmation covers both the cloud reset and the local reset.
            if (MessageBox.Show("データを削除して工場出荷状態に戻します。\nよろしいですか？", "リーガル・つながる・サービス データ削除", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                try
                {
                    // If the cloud reset throws, the local reset is skipped and the error is
                    // reported instead of completion.
                    WebClientUtility.ResetWebContents();
                    DBClientUtility.ResetDBContents();
                }
                catch (Exception ex)
                {
                    reportError("データ削除中にエラーが発生しました", ex);
                    return;
                }
                MessageBox.Show("削除処理が終了しました。");
            }
        }

        static void onShowServiceEntry()
        {
            // Shows only a fixed text message; no page or dialog is opened.
            MessageBox.Show("リーガル・つながる・サービスお客様ページを表示");
        }

        static void onShowMypageUrl()
        {
            // Unlike the other owner-checked actions, a failed check here shows a message before
            // returning.
            if (!isValidCloudSetting())
            {
                MessageBox.Show("リーガル・つながる・サービスにログインできません\nご契約内容とクラウド利用者設定の内容を確認してください", "確認");
                return;
            }
            SyncUIManager local = new SyncUIManager();
            local.ShowUriEntryDialog();
        }

        static void onChangeUserPassword(string staffid)
        {
            if (!isValidCloudSetting())
                return;

            IIDMap idmap = IDMapUtility.getIDMap();
            // Looks up the staff ID in the IDMap under product "FENBERA", table "mmrstaff"; the
            // pair exists only after that staff member has been synced.
            IIDPair data = idmap.GetAt("FENBERA", "mmrstaff", staffid) ;
            // A null pair means the staff ID from /staffid has no mapping, so the user is told and
            // no password change is attempted.
            if (data == null)
            {
                MessageBox.Show("指定された所員 [" + staffid + "]が同期されていません");
                return;
            }

            Guid uid = data.Uid;
            // The mapped Guid, not the staff ID, identifies the account whose password is changed.
            AccountManageUtil.ChangeLCloudUserPassword(uid, true);
        }

        /// <summary>
        /// クラウド利用者設定（アカウント一覧）をログインしたアカウントで表示する
        /// </summary>
        static void onShowAccountManager()
        {
            var vm = new Legal.LCloud.UserAccount.AccountManagerVM();
            // When InitializedCheck returns false, no account list is loaded and no window is
            // shown.
            if (!vm.InitializedCheck())
                return;
            vm.LoadAccountList();
            var window = new Legal.LCloud.UserAccount.AccountManagerWindow();
            window.DataContext = vm;
            // ShowDialog returns only after the window is closed, and Main then ends.
            window.ShowDialog();
        }

        static void onSyncLCloudStaff()
        {
            LcStaffSync syncro = new LcStaffSync();

            // Sync reports failure through its return value: only false produces a message, and
            // exceptions go to Main's handler.
            bool result = syncro.Sync();
            if (result)
                return;
            MessageBox.Show("担当者情報の同期に失敗しました。");
        }

        static void onSyncLCloudSchedule()
        {
            LcScheduleSync syncro = new LcScheduleSync();

            // As with staff sync, only a false result shows a message.
            bool result = syncro.Sync();
            if (result)
                return;

            MessageBox.Show("予定の同期に失敗しました。");
        }

		/// <summary>
		/// Both providers share the single IIDMap fetched here. The entity type matches
		/// case-insensitively, and only mmrschedule and mmrstaff are recognized; any other value
		/// returns null.
		/// </summary>
		private static IDBSyncProvider createDBSyncProvider(string entityType, string basePath)
		{
            IIDMap dbid = IDMapUtility.getIDMap();

            IDBSyncProvider syncro = null;
            switch (entityType.ToLower())
            {
                case "mmrschedule":
                    syncro = new MmrDBScheduleSync(basePath, dbid);
                    break;
                case "mmrstaff":
                    syncro = new MmrDBStaffSync(basePath, dbid);
                    break;
            }

			return syncro ;
		}

        /// <summary>
        /// Swallows any exception from AuthenticateOwner, so callers see only false.
        /// </summary>
        static bool isValidCloudSetting()
        {
            bool is_owner = false;
            try
            {
                is_owner = WebClientUtility.AuthenticateOwner();
            }
            catch
            {
            }
            return is_owner;
        }
	}
}
