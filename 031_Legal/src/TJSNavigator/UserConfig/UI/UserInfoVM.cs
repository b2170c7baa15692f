/*
 * View model for the user dialog; its setters write straight into the wrapped ToukijouhouUserInfo,
 * which EditUser then saves. The constructor fixes what is editable: a new user may type ID and
 * password, an existing user keeps the ID locked and may type a password only when none is stored.
 * IsChangedPassword records later password changes so CheckInputData checks only new input.
 * ShowRirekiCmd opens the stored password list, saves it and sets the in-use password, and a
 * per-user cache of stored passwords feeds CanShowRireki.
 */
using Legal.G2Bridge.Tokinet.DataModel;
using JalsaLia.UI.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Legal.TJSNavigator.UserConfig.UI
{
    internal class UserInfoVM : VMBase
    {
        private ToukijouhouUserInfo _user;
        ICommand _showRirekiCmd = null;
        /// <summary>
        /// Null means "not loaded"; it is per user, so UserName clears it.
        /// </summary>
        List<ToukijouhouPassword> _passwordsCache = null;

        public UserInfoVM(ToukijouhouUserInfo user, bool create) 
        {
            _user = user;
            IsChangedPassword = false;   // パスワード変更フラグをリセット

            IsCreate = create;
            if (create)
            {
                EditableUserName = true;
                EditablePassword = true;
            }
            else
            {
                EditableUserName = false;
                // A locked password can still change through the password list dialog, which
                // assigns Password.
                if (string.IsNullOrEmpty(user.Password))
                    EditablePassword = true;
                else
                    EditablePassword = false;
            }
        }

        public bool IsCreate { get; private set; }

        public ToukijouhouUserInfo User { get { return _user; } }

        public string UserName
        {
            get { return _user.UserName; }
            set 
            {
                // Only CanShowRireki is notified here, since it depends on the name and the cache
                // just cleared.
                if (UserName != value)
                {
                    _user.UserName = value;

                    _passwordsCache = null;
                    OnPropertyChanged("CanShowRireki");
                }
            }
        }

        public string Password
        {
            get { return _user.Password; }
            set 
            {
                if (Password != value)
                {
                    _user.Password = value;

                    OnPropertyChanged("Password");
                    OnPropertyChanged("GuideMessase");

                    OnPropertyChanged("CanShowRireki");
                    // Any assignment that changes the value sets this, including the one made
                    // after the password list dialog.
                    IsChangedPassword = true;
                }
            }
        }

        public bool IsChangedPassword { get; private set; }

        public bool EditableUserName { get; private set; }

        public bool EditablePassword { get; private set; }

        public Visibility ShowRirekiVisibility { get; private set; }

        public string Title { get { return (EditableUserName) ? "利用者ID登録"  : "利用者ID編集"; } }

        /// <summary>
        /// The ID prompt appears only for a new user. Then, if Password passes CheckPassword, the
        /// text points to the password list; otherwise it states the password rules.
        /// </summary>
        public string GuideMessase
        {
            get 
            {
                string message = string.Empty;

                if (EditablePassword && EditableUserName)
                    message = "登記情報提供サービスに登録している利用者IDを入力してください。" + "\r\n";

                bool show_readme = false;
                string message_temp;
                if (!string.IsNullOrEmpty(Password))
                {
                    if (ToukijouhouUserInfo.CheckPassword(Password, out message_temp))
                    {
                        message += "パスワードを管理する場合は、パスワード一覧ボタンからをパスワードを追加して下さい。";
                        show_readme = true;
                    }
                }
                if (!show_readme)
                {
                    message += "パスワードを管理する場合は、パスワードを入力してください。（８桁～１４桁、英字と数字をそれぞれ１文字以上）";
                }
                

                return message;
            }
        }

        public ICommand ShowRirekiCmd
        { 
            get
            {
                if (_showRirekiCmd == null)
                    _showRirekiCmd = new RelayCommand(OnShowRirekiCmd);
                return _showRirekiCmd;
            }
        }

        /// <summary>
        /// False without a user name; true if the current password passes CheckPassword; otherwise
        /// true only when this user has stored passwords.
        /// </summary>
        public bool CanShowRireki 
        {
            get
            {
                if (string.IsNullOrEmpty(User.UserName))
                    return false;

                string message;
                if (!string.IsNullOrEmpty(Password))
                {
                    if (ToukijouhouUserInfo.CheckPassword(Password, out message))
                        return true;
                }

                var p_list = PasswordsCache;

                return (p_list != null && p_list.Count > 0) ? true : false; 
            }
        }

        /// <summary>
        /// Stays null while the user name is empty, so every read retries the load.
        /// </summary>
        private List<ToukijouhouPassword> PasswordsCache
        {
            get
            {
                if (_passwordsCache == null)
                {
                    if (!string.IsNullOrEmpty(User.UserName))
                        _passwordsCache = new List<ToukijouhouPassword>(ToukiJouhouSafe.GetUserPasswords(User.UserName,false));
                }
                return _passwordsCache; 
            }
        }

        /// <summary>
        /// Checks in order: ID required, new ID not already registered, then the password only when
        /// non-empty and changed. A password failing CheckPassword but passing CheckPasswordOld can
        /// be kept after a yes/no prompt; failing both is rejected.
        /// </summary>
        public bool CheckInputData()
        {
            if (string.IsNullOrEmpty(UserName))
            {
                MessageBox.Show("利用者IDが入力されていません", "データチェック");
                return false;
            }

            if (IsCreate)
            {
                if ( ToukiJouhouSafe.ExistUser(UserName))
                {
                    MessageBox.Show("入力された利用者IDは既に登録されています。他の利用者IDを入力してください。", "データチェック");
                    return false;
                }
            }

            // 入力されたパスワードのチェック 
            string message;
            if (!string.IsNullOrEmpty(Password) && IsChangedPassword )
            {
                if (!ToukijouhouUserInfo.CheckPassword(Password, out message))
                {
                    string message_temp;
                    if (ToukijouhouUserInfo.CheckPasswordOld(Password, out message_temp))
                    {
                        if (MessageBox.Show("登記情報提供サービスのパスワード仕様を満たしていません。\r\n(" + message + ")" + "\r\nパスワードを登録しますか？", "データチェック", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        MessageBox.Show(message, "データチェック");
                        return false;
                    }
                }
            }
            return true;
        }

        private void OnShowRirekiCmd(object parameter)
        {
            bool check_flag = true;
            try
            {
                // Any parameter that is not a bool, such as null, throws here and is swallowed,
                // leaving check_flag true; EditUser passes false to skip the check.
                check_flag = (bool)parameter;
            }
            catch
            {
            }

            if (check_flag && !CheckInputData())
                return;

            UserPasswordsDialog dlg = new UserPasswordsDialog();
            UserPasswordsVM vm = new UserPasswordsVM(User);
            dlg.DataContext = vm;

            string old_pass = vm.GetUsingPassword();

            // If the current password differs from the one the list marks in use, it is appended
            // as a new entry, dated now when it has no Modify value, and becomes the only entry
            // labelled as in use.
            if (!string.IsNullOrEmpty(User.Password)&& !old_pass.Equals(User.Password))
            {
                ToukijouhouPasswordVM pass_vm = new ToukijouhouPasswordVM(new ToukijouhouPassword()
                {
                    Password = User.Password,
                    Modify = User.Modify,
                });
                if (!pass_vm.Modify.HasValue)
                    pass_vm.Modify = DateTime.Now;

                vm.Rireki.Add(pass_vm);

                foreach (var item in vm.Rireki)
                {
                    if (item.Equals(pass_vm))
                        item.StatusString = "利用中";
                    else
                        item.StatusString = string.Empty;
                }
            }

            // Cancelling changes neither the password nor the stored list.
            if (dlg.ShowDialog() != true)
                return;

            DispatcherHelper.DoEvents();

            // 新しい利用中パスワード設定する

            Password = vm.GetUsingPassword();

            // The stored list is written only when edited. On success the cache becomes the saved
            // list; on failure it is cleared so the next read reloads from the store.
            if (vm.IsDirty)
            {
                // 保存する
                List<ToukijouhouPassword> list = new List<ToukijouhouPassword>();
                foreach (var item in vm.Rireki)
                {
                    list.Add(item.GetToukijouhouPassword());
                }
                try
                {
                    ToukiJouhouSafe.SaveUserPasswords(User.UserName, list.ToArray(),vm.LastUpdata);
                    _passwordsCache = list; 
                }
                catch (Exception ex)
                {
                    MessageBox.Show("保存できません。\r\n" + ex.Message, "保存");
                    _passwordsCache = null;
                }
                OnPropertyChanged("CanShowRireki");
            }
        }
    }
}
