/*
 * Wraps one IUserAccount for the account input dialog and exposes its ID, name, roles and password
 * as bindable properties that write straight into the wrapped account. A password change goes
 * through Validate. It checks the current password when IsValidateNowPwd is set and requires two
 * matching non-empty new passwords. It then runs the manager's Validate on a scratch account, and
 * only after all of these pass does it copy Password1 into the account. The manager's result
 * therefore depends on the IDs it has loaded.
 */
using System.Linq;
using System.Windows;
using JalsaLia.UI.Core.Util;
using JalsaLia.Model.UserAccount;

namespace JalsaLia.Util.Contact {
    /// <summary>
    /// アカウントVM
    /// </summary>
    public class UserAccountVM : VMBase {
        private AccountManagerVM managevm;
        private IUserAccount current;
        /// <summary>
        /// The wrapped account is modified in place; the manager is kept only for its Validate
        /// check.
        /// </summary>
        public UserAccountVM(AccountManagerVM managevm, IUserAccount account) {
            this.managevm = managevm;
            this.current = account;
        }

        public AccountManagerVM ManageVM {
            get {
                return this.managevm;
            }
        }

        public IUserAccount GetCurrent() {
            return this.current;
        }

        /// <summary>
        /// ユーザーID（表示）
        /// </summary>
        public string UserID {
            get {
                return this.current.ID;
            }
            set {
                // Only a concrete UserAccount can take a new ID; setting the ID on any other
                // implementation does nothing.
                var acnt = current as UserAccount;
                if(acnt != null) {
                    acnt.SetID(value);
                }
            }
        }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public string Name {
            get {
                return this.current.Extension.Name;
            }
            set {
                this.current.Extension.Name = value;
            }
        }

        /// <summary>
        /// 権利。特に編集なし。
        /// </summary>
        public string Rights {
            get {
                // Joins each licensee's Type with a comma and a space. For example, licensees of
                // types A and B give "A, B", and none gives an empty string.
                string s = string.Empty;
                foreach(var rights in this.current.Licensee) {
                    if(!string.IsNullOrEmpty(s)) {
                        s += ", ";
                    }
                    s += rights.Type.ToString();
                }
                return s;
            }
        }

        /// <summary>
        /// アカウント権限
        /// </summary>
        public bool IsRoleAdmin {
            get {
                return this.current.Authority.Role.Contains((AuthorityMember.ROLE_ADMIN));
            }
            set {
                // True adds the role through Authority and false removes it; the user role setter
                // below works the same way.
                if(value) {
                    this.current.Authority.AddRole(AuthorityMember.ROLE_ADMIN);
                } else {
                    this.current.Authority.RemoveRole(AuthorityMember.ROLE_ADMIN);
                }

            }
        }
        /// <summary>
        /// アカウント権限
        /// </summary>
        public bool IsRoleUser {
            get {
                return this.current.Authority.Role.Contains((AuthorityMember.ROLE_USER));
            }
            set {
                if(value) {
                    this.current.Authority.AddRole(AuthorityMember.ROLE_USER);
                } else {
                    this.current.Authority.RemoveRole(AuthorityMember.ROLE_USER);
                }
            }
        }

        /// <summary>
        /// パスワード編集にあたり
        /// </summary>
        public string Password {
            get {
                return this.current.Password;
            }
            set {
                this.current.Password = value;
            }
        }
        #region 画面入力項目
        /// <summary>
        /// 現在のパスワードを確認するか否か
        /// </summary>
        public bool IsValidateNowPwd { get; set; }

        /// <summary>
        /// 現在のパスワード入力のVisibility
        /// </summary>
        public Visibility NowPwdVisibility {
            get {
                if(!this.IsValidateNowPwd) {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// 現在のパスワード
        /// </summary>
        public string Password0 { get; set; }
        /// <summary>
        /// 新しいパスワード1
        /// </summary>
        public string Password1 { get; set; }
        /// <summary>
        /// 新しいパスワード2
        /// </summary>
        public string Password2 { get; set; }

        /// <summary>
        /// 入力された「現在のパスワード」がDBと一致するか
        /// </summary>
        public bool IsCheckOldPassword {
            // Password is the account's stored value, so with IsValidateNowPwd set, the entered
            // Password0 must equal it exactly. With the flag unset, this check always passes.
            get {
                // パスワード入力
                if(this.IsValidateNowPwd && this.Password0 != this.Password) {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// パスワードが同じか
        /// </summary>
        /// <returns>同じならtrue</returns>
        public bool IsSamePassword {
            // Both new entries must be non-empty and equal. For example, "abc" and "abc" pass,
            // while "abc" with "abd" fails, as do two empty boxes.
            get {
                // 同じパスワードでないと処理を行わない
                if(!string.IsNullOrEmpty(this.Password1) &&
                   !string.IsNullOrEmpty(this.Password2) &&
                   this.Password1.Equals(Password2)) {
                    return true;
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 画面入力値のチェック
        /// </summary>
        public bool Validate() {
            //現在のパスワードチェック
            if(!this.IsCheckOldPassword) {
                MessageBox.Show("現在のパスワードが違います。");
                return false;
            }
            //新パスワードの一致チェック
            if(!this.IsSamePassword) {
                MessageBox.Show("確認用のパスワードが異なっています。");
                return false;
            }
            //その他のバリデータチェック
            UserAccount ua = new UserAccount();
            // A scratch account carrying the ID and the new password is checked by the manager,
            // whose Validate also rejects an ID already present in its IDs list.
            ua.SetID(this.UserID);
            ua.Password = this.Password1;
            var err = string.Empty;
            if(!this.managevm.Validate(ua, out err)) {
                MessageBox.Show(err);
                return false;
            }
            //特に大きなエラーがなければ
            this.Password = this.Password1;
            // The new password is written into the wrapped account only after every check has
            // passed; a failed check leaves the account unchanged.
            return true;
        }

    }
}
