/*
 * Static front over one shared TokinetUserSafe instance bound to the user safe file, with every
 * public method forwarding its call to that instance unchanged. The instance is created on the
 * first call to any public method and then reused for the life of the process. The private
 * constructor keeps callers on the static members.
 */
namespace Legal.G2Bridge.Tokinet.DataModel {
    using JalsaLia.Tokinet;
    using Legal.G2Bridge.G2ENV;

    /// <summary>
    /// トークデータ作成・提出システムのユーザ情報クラス
    /// </summary>
    public class TokinetShinseiUserSafe {
        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private TokinetShinseiUserSafe() {
        }

        /// <summary>
        /// トークデータ作成・提出システムのユーザ情報TokinetUserSafeインスタンスを取得する
        /// </summary>
        private static TokinetUserSafe TokinetUserSafe {
            get {
                // Double-checked creation: the outer test skips the lock once the instance exists,
                // and the inner test stops a second thread that passed the outer test from
                // building another instance.
                if (_tokinetUserSafe == null)
                {
                    lock (_lock) {
                        if (_tokinetUserSafe == null) {
                            // The path is evaluated only at this first access, so the instance
                            // stays bound to that file even if the UsrDataDir symbol later
                            // changes.
                            _tokinetUserSafe = new TokinetUserSafe(TokinetShinseiUserSafeFile);
                        }
                    }
                }
                return _tokinetUserSafe;
            }
        }

        /// <summary>
        /// トークデータ作成・提出システムのユーザ情報ファイルへのパスを取得する
        /// </summary>
        private static string TokinetShinseiUserSafeFile {
            get {
                // The file location comes from SymbolMap evaluating a template that starts with
                // $(UsrDataDir) and ends in Safe\tokinet.
                return SymbolMap.Instance.GetEvalString("$(UsrDataDir)Safe\\tokinet");
            }
        }

        #region シングルトン管理

        /// <summary>
        /// トークデータ作成・提出システムのユーザ情報TokinetUserSafeインスタンス
        /// </summary>
        static TokinetUserSafe _tokinetUserSafe = null;

        /// <summary>
        /// _tokinedUserSafe新規生成用ロックオブジェクト
        /// </summary>
        static object _lock = new object();

        #endregion

        /// <summary>
        /// 申請者ユーザIDに対応するパスワードを取得する
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static string GetShinseiUserPassword(string userName) {
            // WebPayment.EncryptNofuJoho relies on this to get the password for the user named in
            // the submit information.
            return TokinetUserSafe.GetShinseiUserPassword(userName);
        }

        /// <summary>
        /// 最後に正しくログインしたユーザ情報を取得する
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public static void GetLastShinseiUserPassword(out string userName, out string password) {
            // Both out values come straight from the shared instance.
            TokinetUserSafe.GetLastShinseiUserPassword(out userName, out password);
        }

        /// <summary>
        /// 登録されている全申請者IDを取得する
        /// </summary>
        /// <returns></returns>
        public static TokinetShinseiUserID[] GetShinseisyaIDsALL() {
            return TokinetUserSafe.GetShinseisyaIDsALL();
        }


        /// <summary>
        /// セーフファイルにTokinetShinseisyaIDをインポートする
        /// </summary>
        /// <param name="sid">インポートするTokinetShinseisyaIDオブジェクト</param>
        /// <returns>true:成功 / false:失敗</returns>
        public static bool AddTokinetShinseiUserID(TokinetShinseiUserID sid) {
            // The success flag is returned exactly as the shared instance reports it.
            return TokinetUserSafe.AddTokinetShinseiUserID(sid);
        }
    }
}
