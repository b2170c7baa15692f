/*
 * Encrypts an application's NofuBango and KakuninBango through a web-service session and can open
 * the payment site with the result. LaunchWebPaymentSite calls EncryptNofuJoho, which checks the
 * record's state, looks up the user's password through TokinetShinseiUserSafe and asks a
 * TokinetSession for the encrypted data. When the result carries an encrypted string and a MiSyori
 * status, RunIEWebPaymentSite fills the HTML template from GetPaymentPosterHTML with the payment
 * URL and that string, writes it to the temp folder and starts an external launcher on it.
 */
namespace Legal.G2Bridge.Tokinet.DataModel {
    using System;
    using System.IO;
    using System.Diagnostics;
    using System.Reflection;
    using JalsaLia.Util.Logging;
    using Legal.FENROBEX.Tokinet.DataModel;
    using Legal.FENROBEX.Tokinet.WSClient;

    /// <summary>
    /// Web納付システム連携用
    /// </summary>
    public static class WebPayment {
        private static ILog Log = Logger.GetLog(typeof(WebPayment));

        /// <summary>
        /// 申請案件の納付照会情報を暗号化する
        /// </summary>
        /// <param name="aTrace">申請案件インスタンス</param>
        /// <param name="targetNofuJoho">納付照会対象の納付情報インスタンス</param>
        /// <returns>暗号化された納付情報</returns>
        public static TokinetEncryptedNofuJoho EncryptNofuJoho(ShinseiAnkenTrace aTrace, ShinseiAnkenNofuJoho targetNofuJoho) {
            // targetNofuJoho and its state are checked before aTrace, so a null aTrace with a
            // non-MiSyori record reports the state error first.
            if (targetNofuJoho == null) {
                throw new ArgumentNullException("targetNofuJoho");
            }

            // Only records still in MiSyori state can be encrypted; any other status throws a
            // plain Exception carrying the status number.
            if (targetNofuJoho.NofuJokyo != (int)Tokinet.NofuJokyo.MiSyori) {
                string userMessage = string.Format("納付情報({0})の状態で暗号化はできません", targetNofuJoho.NofuJokyo);
                throw new Exception(userMessage);
            }

            // 送信情報を取得する
            if (aTrace == null) {
                throw new ArgumentNullException("aTrace");
            }

            if (aTrace.SubmitInformation == null) {
                throw new ArgumentNullException("SubmitInformationが得られません");
            }

            //// トークデータ作成・提出システムのセーフファイルから申請者ユーザIDに対応するパスワードを取得する
            string userName = aTrace.SubmitInformation.UserName;
            // The password is looked up by the user name stored in the submit information, and the
            // session is opened with both.
            string password = TokinetShinseiUserSafe.GetShinseiUserPassword(userName);

            //// 指定情報で電子申請の通信セッションを開き暗号化文字列を取得する
            using (TokinetSession session = TokinetSession.Create(aTrace.SubmitInformation.EndPoint, userName, password)) {
                // The using block disposes the session whether the call returns or throws.
                return session.EncryptNofuJoho(targetNofuJoho.NofuBango, targetNofuJoho.KakuninBango);
            }
        }

        /// <summary>
        /// 申請案件の納付照会情報を暗号化し指定の納付システムを起動する
        /// </summary>
        /// <param name="aTrace">申請案件インスタンス</param>
        /// <param name="targetNofuJoho">納付照会対象の納付情報インスタンス</param>
        /// <returns>暗号化された納付情報</returns>
        public static TokinetEncryptedNofuJoho LaunchWebPaymentSite(ShinseiAnkenTrace aTrace, ShinseiAnkenNofuJoho targetNofuJoho) {
            //// 暗号化
            TokinetEncryptedNofuJoho encNofuJoho = EncryptNofuJoho(aTrace, targetNofuJoho);

            //// 納付照会の暗号化文字列がある場合は納付サイトを起動する
            if (string.IsNullOrEmpty(encNofuJoho.EncryptedNofuJokyo) == false) {
                // An empty encrypted string skips this block, so the method returns without
                // launching and without an error; a non-MiSyori status after encryption throws
                // instead.
                if (encNofuJoho.NofuJokyo == (int)Tokinet.NofuJokyo.MiSyori) {
                    // 納付未処理＝納付サイトを起動する
                    RunIEWebPaymentSite(encNofuJoho.EncryptedNofuJokyo);
                } else {
                    // 納付処理中(2)・済(3)・取消し(4)の場合暗号化したものの6ヶ月経過または入力エラーにより照会は不許可となったので納付サイトを起動しない
                    string userMessage = string.Format("暗号化の結果、納付情報({0})なのでサイトを起動できません", encNofuJoho.NofuJokyo);
                    throw new Exception(userMessage);
                }
            }

            // Returned whenever no exception was thrown, whether or not the site was opened.
            return encNofuJoho;
        }

        #region サイト起動
        /// <summary>
        /// IEにより納付サイトを開く
        /// </summary>
        /// <param name="bill">暗号化された納付情報</param>
        private static void RunIEWebPaymentSite(string bill) {
            // 納付連携先URL
            string url = TokinetClinetSettings.GetWebPaymentUrl();
            // A missing template throws here, before any temp file is written.
            string posterHTML = GetPaymentPosterHTML();

            // 納付連携テンプレートのポストURL,を切り替える
            string content = posterHTML.Replace("【POSTURL】", url);
            // String.Replace swaps every occurrence of each placeholder, and the URL is put in
            // before the bill.
            content = content.Replace("【BILL】", bill);

            // The fixed file name means each launch overwrites the previous poster file in the
            // temp folder.
            string tempPath = Path.Combine(Path.GetTempPath(), "NofuPoster.html");
            File.WriteAllText(tempPath, content, System.Text.Encoding.UTF8);

            // IEランチャーを起動する
            Assembly thisAssembly = Assembly.GetEntryAssembly() ?? typeof(WebPayment).Assembly;
            string thisAssemblyPath = thisAssembly.Location;
            // The launcher is looked up next to the entry assembly, so it must ship beside the host
            // executable; under a host with no managed entry assembly, next to this library.
            string lmsieLauncherPath = Path.Combine(Path.GetDirectoryName(thisAssemblyPath), "LMSIELauncher.exe");

            // The path is quoted so a temp folder path containing spaces stays one argument.
            string args = string.Format("/StartHTMLFile=\"{0}\"", tempPath);
            // Process.Start does not wait, so this returns while the launcher keeps running on its
            // own.
            Process.Start(lmsieLauncherPath, args);
        }

        /// <summary>
        /// 納付連携テンプレートを取得する
        /// </summary>
        /// <returns>納付連携テンプレート</returns>
        private static string GetPaymentPosterHTML() {
            try {
                // Same lookup as the launcher: the template must sit beside the entry assembly, or
                // beside this library when there is none.
                Assembly thisAssembly = Assembly.GetEntryAssembly() ?? typeof(WebPayment).Assembly;
                string thisAssemblyPath = thisAssembly.Location;
                string templatePath = Path.Combine(Path.GetDirectoryName(thisAssemblyPath), "WPTemplate.html");
                string content = File.ReadAllText(templatePath);
                return content;
            } catch (Exception ex) {
                // The error is logged, then wrapped with the original kept as the inner exception.
                Log.Write(ex);
                throw new Exception("納付連携テンプレートを取得できませんでした", ex);
            }

        }
        #endregion

    }
}
