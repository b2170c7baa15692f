/*
 * Changes the password of the account linked to a staff member. The staff Guid is mapped to an
 * account ID, and the interactive change runs, optionally followed by a cloud sync, only when an
 * account is found; otherwise the result is false.
 */
using System;

namespace JalsaLia.Util.Contact {
    /// <summary>
    /// アカウントの管理をするユーティリティ。
    /// </summary>
    public class AccountManageUtil {
        /// <summary>
        /// 指定スタッフに関連したLCLoudのパスワードを変更する
        /// </summary>
        public static bool ChangeLCloudUserPassword(Guid staff_id) {
            // Changes the password without uploading afterwards.
            return ChangeLCloudUserPassword(staff_id, false);
        }
        /// <summary>
        /// 指定スタッフに関連したLCLoudのパスワードを変更する
        /// </summary>
        /// <param name="staff_id">指定スタッフ</param>
        /// <param name="isUpload">変更後にクラウドアップロードを行うか</param>
        public static bool ChangeLCloudUserPassword(Guid staff_id, bool isUpload) {
            var acm = new AccountManagerVM();
            string userid = acm.GetAccountIDByStaff(staff_id);
            if(!string.IsNullOrEmpty(userid)) {
                return acm.ChangeUserPassword(userid, isUpload);
            }
            return false;
        }
    }
}
