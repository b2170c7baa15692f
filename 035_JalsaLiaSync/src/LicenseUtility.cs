/*
 * Checks the user's license for a category and reports problems as specific exception types.
 * GetActiveLicenseCount returns a license count and turns every failure into 0. CheckLTSLicense
 * runs, in order: readiness, owner authentication, owner lookup, active license lookup, and a
 * comparison of active accounts against the license count. EvalLTSLicense calls CheckLTSLicense
 * and maps each exception type to a user-facing message. An empty string means no problem was
 * reported.
 */
using System;
using JalsaLia.DataAccess.UserAccount;
using JalsaLia.Model.UserAccount;
using JalsaLia.Sync.Account;
using JalsaLia.Util.Logging;

namespace JalsaLia.Sync
{
    public class LtsAuthenticationFailedException : Exception
    {
        public LtsAuthenticationFailedException()
            : base()
        { }
    }
    public class LtsOwnerNotFoundException : Exception
    {
        public LtsOwnerNotFoundException()
            : base()
        { }
    }
    /// <summary>
    /// Thrown by CheckLTSLicense with Assigned set to the active account count and Granted set to
    /// the licensed count.
    /// </summary>
    public class LtsLicenseAssignmentException : Exception
    {
        public LtsLicenseAssignmentException()
            : base()
        { }

        public int Assigned { set; get; }
        public int Granted { set; get; }
    }
    public class LtsLicenseExpiredException : Exception
    {
        public LtsLicenseExpiredException()
            : base()
        { }

        public DateTime Limit { set; get; }
    }
    public class LtsLicenseNotFoundException : Exception
    {
        public LtsLicenseNotFoundException()
            : base()
        { }
    }
    public class LicenseUtility
    {
        //ライセンス数を取得（条件は問わない）
        public static int GetActiveLicenseCount(LicenseCategory category)
        {
            // Example: a license with Count 5 and time remaining returns 5. A missing owner,
            // missing license or expired license returns 0, because the outer catch also takes the
            // exceptions thrown in this block.
            var result = 0;

            try
            {
                //ライセンス情報取得
                IOwner owner = null;
                try
                {
                    var referrer = new LcOwnerReferrer();
                    owner = referrer.GetOwnerInfo();
                }
                catch { }
                // A failed owner lookup is swallowed above and ends up here as a null owner.
                if (owner == null)
                {
                    throw new LtsOwnerNotFoundException();
                }
                ILicense license = owner.GetActiveLicense(category);
                if (license == null)
                {
                    throw new LtsLicenseNotFoundException();
                }
                // A remaining time of exactly zero already counts as expired.
                if (license.GetRemain() <= new TimeSpan(0))
                {
                    throw new LtsLicenseExpiredException();
                }

                result = license.Count;
            }
            catch { return 0; }

            return result;
        }

        public static string EvalLTSLicense(LicenseCategory category)
        {
            string message = string.Empty;

            try
            {
                // When authentication is not ready, an empty string is returned, the same as for a
                // valid license.
                var bizLogicReady = WebClientUtility.AuthenticateReady();
                if (!bizLogicReady)
                {
                    return string.Empty;
                }
                // CheckLTSLicense reports problems by throwing, and the catch blocks below turn
                // each exception type into its message.
                var inSession = CheckLTSLicense(category);
                if (!inSession)
                {
                    message = "お客様の現在の環境では、リーガル・つながる・サービスはご利用になれません";
                }
            }
            catch (LtsAuthenticationFailedException)
            {
                message = "リーガル・つながる・サービスの認証エラーです。\n「お客様番号・パスワード設定」をご確認ください";
            }
            catch (LtsOwnerNotFoundException)
            {
                message = "利用者情報が取得できません。";
            }
            catch (LtsLicenseNotFoundException)
            {
                message = "有効なライセンスがありません";
            }
            catch (LtsLicenseExpiredException)
            {
                message = "ライセンスの有効期間を過ぎています";
            }
            catch (LtsLicenseAssignmentException)
            {
                message = "利用者設定数が契約ライセンス数を超えています。\n「クラウド利用者設定」の内容をご確認ください";
            }
            catch (Exception ex)
            {
                message = "エラーが発生しました\n" + ex.Message;
            }

            return message;
        }

        /// <summary>
        /// 該当ライセンスの有効性評価：真＝ライセンスあり、有効
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public static bool CheckLTSLicense(LicenseCategory category)
        {
            // Returns false only when authentication is not ready. After that, the result is
            // either true or one of the exceptions below.
            if (!WebClientUtility.AuthenticateReady())
            {
                return false;
            }
            bool isAuthenticated = false;
            try
            {
                // An exception from authentication is treated the same as a false result.
                isAuthenticated = WebClientUtility.AuthenticateOwner();
            }
            catch
            {
                isAuthenticated = false;
            }
            if (!isAuthenticated)
            {
                throw new LtsAuthenticationFailedException();
            }

            IOwner owner = null;
            try
            {
                var referrer = new LcOwnerReferrer();
                owner = referrer.GetOwnerInfo();
            }
            catch { }
            if (owner == null)
            {
                throw new LtsOwnerNotFoundException();
            }

            ILicense license = owner.GetActiveLicense(category);
            if (license == null)
            {
                throw new LtsLicenseNotFoundException();
            }

            IAccountDataAccess da = new AccountDA();
            int count = da.GetActiveAccountCount();
            // Uses greater-than, so the account count may equal the license count. Example: 5
            // accounts against Count 5 passes, 6 throws with Assigned 6 and Granted 5.
            if (count > license.Count)
            {
                throw new LtsLicenseAssignmentException() { Assigned = count, Granted = license.Count };
            }

            return true;
        }
    }
}
