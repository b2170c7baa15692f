/*
 * Loads the sync connection settings once, in the static constructor, from SyncInfo.xml beside the
 * entry assembly, and prepares a temp folder under the NextSync data directory for each machine
 * and user. Each factory method then loads the stored owner credentials through SecuredAuth and
 * joins them with the configured base URI to build a web client, a downloader or an XML accessor,
 * or to form a user-facing URI. The factories rethrow credential failures with a generic message,
 * while AuthenticateReady turns them into false. ResetWebContents clears schedule, staff and
 * account sync data in that order, and SaveTransferDataToTempFile keeps exchanged XML in the temp
 * folder for later analysis.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using System.Reflection;

using JalsaLia.SecuredStorage.Auth;

using JalsaLia.Util;

using JalsaLia.Sync.Http;
using JalsaLia.Sync.Calendar;
using JalsaLia.Sync.Contact;
using JalsaLia.Sync.Account;

using Legal.G2Bridge.G2ENV;

namespace JalsaLia.Sync
{
    /// <summary>
    /// HTTP同期等で利用するWebClientを生成するユーティリティクラス
    /// </summary>
    public class WebClientUtility
    {
        /// <summary>
        /// Passed unchanged to the client constructors; Any is used for owner authentication, which
        /// is not tied to one service.
        /// </summary>
        public enum ServiceName
        {
            Any,
            staff,
            schedule,
            account,
            icalexport
        }

        /// <summary>
        /// These settings are filled only by the static constructor and read by the factory and URI
        /// methods below.
        /// </summary>
        private static readonly string clientType = null;
        private static readonly string cloudrooturi = null;
        private static readonly string syncbaseuri = null;
        private static readonly string googlebaseuri = null;
        private static readonly string submitTempPath = null;

        public static readonly XDocument SyncInfoDef = null;
        /// <summary>
        /// Falls back to 10000000 when the configured value does not parse as a long.
        /// </summary>
        public static readonly long MaxSubmitSize = 0;
        public static readonly string NextSyncPath = null;

        /// <summary>
        /// If this constructor throws, for example because SyncInfo.xml or one of its elements is
        /// missing, the runtime reports a TypeInitializationException and every later use of the
        /// class fails.
        /// </summary>
        static WebClientUtility()
        {
            SyncInfoDef = null;
            
            SyncInfoDef = XDocument.Load(Path.Combine(GetStartupPath(), @"AppResource\SyncCloud\SyncInfo.xml"));
            
            // Resolves the UsrDataDir symbol to the root folder for local sync data.
            NextSyncPath = SymbolMap.Instance.GetEvalString(@"$(UsrDataDir)NextSync");

            try
            {
                if (Directory.Exists(NextSyncPath) == false)
                {
                    Directory.CreateDirectory(NextSyncPath);
                }
            }
            catch { }

            try
            {
                // For example, machine PC1 and user taro give NextSyncPath\Temp\PC1\taro; if
                // building the path fails, submitTempPath stays null and the later folder steps
                // fail inside their own catch blocks.
                submitTempPath = Path.Combine(Path.Combine(Path.Combine(NextSyncPath, "Temp"), Environment.MachineName), Environment.UserName);
            }
            catch { }
            
            try
            {
                //立ち上がりの度に全部削除する
                if (Directory.Exists(submitTempPath))
                {
                    // Only this machine and user's subfolder is removed, so data saved under Temp
                    // for other users is kept.
                    Directory.Delete(submitTempPath, true);
                }
            }
            catch { }

            try
            {
                if (Directory.Exists(submitTempPath) == false)
                {
                    Directory.CreateDirectory(submitTempPath);
                }
            }
            catch { }

            // Each of these reads throws if the element or its value attribute is missing, which
            // aborts type initialization.
            clientType = SyncInfoDef.XPathSelectElement(@"//syncclient/clienttype").Attribute("value").Value;
            cloudrooturi = SyncInfoDef.XPathSelectElement(@"//syncclient/cloudrooturi").Attribute("value").Value;
            syncbaseuri = SyncInfoDef.XPathSelectElement(@"//syncclient/syncbaseuri").Attribute("value").Value;
            googlebaseuri = SyncInfoDef.XPathSelectElement(@"//syncclient/googlebaseuri").Attribute("value").Value;            
            
            // TryParse sets MaxSubmitSize to 0 on failure, so it must be reassigned; "5000" gives
            // 5000, while "10MB" gives the default of 10000000.
            if(!long.TryParse(SyncInfoDef.XPathSelectElement(@"//syncclient/maxsubmitsize").Attribute("value").Value,out MaxSubmitSize))
            {
                MaxSubmitSize = 10000000;
            }
        }

        /// <summary>
        /// HTTP同期で利用するWebClientの生成。
        /// 接続先情報、サービス名はSyncInfo.xml参照
        /// 認証情報は、SecuredAuthのストレージより読み込む。
        /// </summary>
        /// <returns></returns>
        public static INextSyncApiWebClient getWebClient(ServiceName entityType)
        {
            INextSyncApiWebClient result = null;

            // Any failure in the try block, including a null owner from LoadOwner or an error from
            // the client constructor, is replaced by one message about missing customer number or
            // password, and the original exception is dropped.
            try
            {
                IStorageOwnerAuthCtx owner = null;
                // The SecuredAuth storage is disposed as soon as the owner is read; only the owner
                // name and password strings are used after that.
                using (SecuredAuth securedAuth = new SecuredAuth())
                {
                    owner = securedAuth.LoadOwner();
                }

                // Only "spring_rest_xml" is named, but the default case does the same work, so any
                // configured client type yields a NextSyncApiWebClient.
                switch (clientType)
                {
                    case "spring_rest_xml":
                    default:
                        result = new NextSyncApiWebClient(syncbaseuri,
                                                          entityType,
                                                          owner.OwnerName,
                                                          owner.Password);
                        break;
                }

            }
            catch
            {
                throw new Exception("お客様番号またはそのパスワードが設定されていません。");
            }

            return result;
        }

        /// <summary>
        /// The three clears run in sequence, and the first failure throws with its area name
        /// prefixed, so any later areas are not cleared.
        /// </summary>
        public static void ResetWebContents()
        {
            LcScheduleSync sched = new LcScheduleSync();

            try
            {
                sched.DataClearAll();
            }
            catch (Exception e)
            {
                throw new Exception("スケジュール同期:クリアに失敗しました。\n" + e.Message);
            }

            LcStaffSync staff = new LcStaffSync();

            try
            {
                staff.DataClearAll();
            }
            catch (Exception e)
            {
                throw new Exception("担当者同期:クリアに失敗しました。\n" + e.Message);
            }

            LcAccountSync account = new LcAccountSync();

            try
            {
                account.DataClearAll();
            }
            catch (Exception e)
            {
                throw new Exception("アカウント同期:クリアに失敗しました。\n" + e.Message);
            }
        }

        /// <summary>
        /// ダウンロード用のクライアントを取得する。
        /// 接続先情報、サービス名はSyncInfo.xml参照。
        /// 認証情報は、SecuredAuthのストレージより読み込む。
        /// </summary>
        /// <param name="entityType">対象となるサービス名</param>
        /// <returns></returns>
        public static INextDownloadClient getDownloader(ServiceName entityType)
        {
            INextDownloadClient result = null;

            // Built the same way as getWebClient, with no client-type switch; every failure
            // becomes the same credential message.
            try
            {
                IStorageOwnerAuthCtx owner = null;
                using (SecuredAuth securedAuth = new SecuredAuth())
                {
                    owner = securedAuth.LoadOwner();
                }

                result = new NextTextDownloader(
                    syncbaseuri,
                    entityType,
                    owner.OwnerName,
                    owner.Password);
            }
            catch
            {
                throw new Exception("お客様番号またはそのパスワードが設定されていません。");
            }

            return result;
        }

        /// <summary>
        /// Unlike the other factories, no service name is passed; the accessor takes its sub-URI on
        /// each Post or Get call.
        /// </summary>
        public static INextXmlAccessor getXmlAccessor()
        {
            INextXmlAccessor result = null;

            try
            {
                IStorageOwnerAuthCtx owner = null;
                using (SecuredAuth securedAuth = new SecuredAuth())
                {
                    owner = securedAuth.LoadOwner();                    
                }

                result = new NextXmlAccessor(
                    syncbaseuri,
                    owner.OwnerName,
                    owner.Password);                
            }
            catch
            {
                throw new Exception("お客様番号またはそのパスワードが設定されていません。");
            }

            return result;
        }

        /// <summary>
        /// Appends the owner name and a trailing slash to the configured base, so base B and owner
        /// u1 give Bu1/; if there is no owner or no owner name, the string is empty.
        /// </summary>
        public static string GetGooglePubBaseURI()
        {
            try
            {
                IStorageOwnerAuthCtx owner = null;
                using (SecuredAuth securedAuth = new SecuredAuth())
                {
                    owner = securedAuth.LoadOwner();
                }

                if (owner != null && !string.IsNullOrEmpty(owner.OwnerName))
                {
                    return googlebaseuri + owner.OwnerName + @"/";
                }

            }
            catch
            {
                // Only exceptions thrown while loading the owner reach this catch; a missing name
                // falls through to the empty result below.
                throw new Exception("お客様番号が設定されていません。");
            }


            return string.Empty;
        }

        /// <summary>
        /// With owner u1 the result is the cloud root URI followed by login?owner=u1; if there is
        /// no owner name the result is empty.
        /// </summary>
        public static string GetUserAccessUri()
        {
            string result = string.Empty;

            try
            {
                IStorageOwnerAuthCtx owner = null;
                using (SecuredAuth securedAuth = new SecuredAuth())
                {
                    owner = securedAuth.LoadOwner();
                }

                if(owner != null && !string.IsNullOrEmpty(owner.OwnerName))
                {
                    result = cloudrooturi + @"login?owner=" + owner.OwnerName;
                }
                
            }
            catch
            {
                throw new Exception("お客様番号が設定されていません。");
            }

            return result;
        }

        /// <summary>
        /// Never throws: it returns false when loading fails, when the owner is null, or when the
        /// name or password is blank, and true only when both are present.
        /// </summary>
        public static bool AuthenticateReady()
        {
            try
            {
                IStorageOwnerAuthCtx owner = null;
                using (SecuredAuth securedAuth = new SecuredAuth())
                {
                    owner = securedAuth.LoadOwner();
                }

                if (StringUtility.IsBlank(owner.OwnerName))
                {
                    return false;
                }

                if (StringUtility.IsBlank(owner.Password))
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the stored credentials; the server reply is discarded, so this returns true or
        /// throws, including the credential exception from getWebClient.
        /// </summary>
        public static bool AuthenticateOwner()
        {            
            INextSyncApiWebClient client = getWebClient(ServiceName.Any);
            client.AuthenticateOwner();
            return true;
        }

        /// <summary>
        /// Checks credentials supplied by the caller without reading or changing the stored owner,
        /// which suits validating input before it is saved.
        /// </summary>
        public static bool AuthenticateOwner(string ownerName, string password)
        {
            INextSyncApiWebClient client = 
                new NextSyncApiWebClient(
                    syncbaseuri, 
                    ServiceName.Any,
                    ownerName,
                    password);
            client.AuthenticateOwner();
            return true;
        }

        /// <summary>
        /// SyncInfo.xml is resolved relative to the folder returned here.
        /// </summary>
        public static string GetStartupPath()
        {
            return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        }

        /// <summary>
        /// API連携データをエラー解析用としてローカルフォルダに保存
        /// </summary>
        /// <param name="saveDoc"></param>
        /// <param name="fileName"></param>
        public static void SaveTransferDataToTempFile(XmlDocument saveDoc, string fileName)
        {
            //プログラムの改善に向けて、利用データを保存する。
            try
            {
                // The folder is created again in case it was removed after startup.
                if (Directory.Exists(submitTempPath) == false)
                {
                    Directory.CreateDirectory(submitTempPath);
                }

                // A file with the same name in the folder is overwritten; all errors are
                // swallowed, so saving never affects the caller's sync work.
                saveDoc.Save(Path.Combine(submitTempPath, fileName));
            }
            catch { }
        }
    }
}
