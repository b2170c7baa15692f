/*
 * Keeps the list of users held by ToukiJouhouSafe and runs the commands that create, edit, delete
 * and re-password them, plus the shared password policy dialog. UserList is loaded lazily and
 * shown through its default collection view, whose current item is the selection every command
 * reads. Create and edit both pass through EditUser, which reopens the user dialog until
 * CheckInputData accepts the input, saves it, then calls RefreshList. RefreshList drops the cached
 * list so the next read reloads from the store, then restores a selection on the new view.
 */
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.Tokinet.DataModel;
using JalsaLia.UI.Core.Tools;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Legal.TJSNavigator.UserConfig.UI
{
    internal class TJSSettingVM : VMBase
    {
        private static ILog Log = Logger.GetLog(typeof(TJSSettingVM));

        /// <summary>
        /// Null means "load on next read"; RefreshList sets it back to null to force a reload.
        /// </summary>
        List<ToukijouhouUserInfo> _userList = null;

        private List<ToukijouhouUserInfo> UserList
        {
            get
            {
                if (_userList == null)
                {
                    _userList = new List<ToukijouhouUserInfo>();
                    string[] names = ToukiJouhouSafe.GetUserNameList();
                    foreach (string name in names)
                    {
                        _userList.Add(ToukiJouhouSafe.GetUserInfo(name));
                    }
                }
                return _userList;
            }
        }

        /// <summary>
        /// GetDefaultView keys its view on the list instance, so each reload of UserList yields a
        /// fresh view with its own current position.
        /// </summary>
        public ICollectionView UserListView { get { return CollectionViewSource.GetDefaultView(UserList); } }

        private ToukijouhouUserInfo SelectionUser
        {
            get
            {
                var view = UserListView;
                return (view != null) ? view.CurrentItem as ToukijouhouUserInfo : null;
            }
        }

        /// <summary>
        /// Reselects after a reload: first the given user, else the old selection; MoveCurrentTo
        /// matches by Equals. If that fails it steps back from the old index, e.g. old index 3 with
        /// three users left: position 3 is past the end and fails, then 2 succeeds.
        /// </summary>
        private void RefreshList(ToukijouhouUserInfo current)
        {
            if (current == null)
                current = SelectionUser;

            // Read before clearing _userList, because afterwards UserListView returns the new view
            // with its own position.
            int position = UserListView.CurrentPosition;
            _userList = null;
            var ucv = UserListView;
            if (ucv != null)
            {
                if (current == null)
                    ucv.MoveCurrentToPosition(0);
                else
                {
                    bool ret = ucv.MoveCurrentTo(current);
                    if (!ret)
                    {
                        // Post-decrement passes the current index and then lowers it; once it is
                        // below zero the loop stops, which covers an empty list.
                        while (!ucv.MoveCurrentToPosition(position--))
                        {
                            if (position < 0)
                                break;
                        }
                    }
                }
            }
            // Bound controls rebind to the new view only after this notification.
            OnPropertyChanged("UserListView");
        }

        ICommand _createCmd = null;
        /// <summary>
        /// Each command is created once on first read; the parameter is expected to be the owner
        /// window.
        /// </summary>
        public ICommand CreateCmd
        { 
            get
            {
                if (_createCmd == null)
                    _createCmd = new RelayCommand(OnCreateCmd);
                return _createCmd;
            }
        }

        /// <summary>
        /// A new user object with create set to true, so the dialog lets both ID and password be
        /// typed.
        /// </summary>
        private void OnCreateCmd(object parameter)
        {
            ToukijouhouUserInfo new_user = new ToukijouhouUserInfo();
            UserInfoVM user_vm = new UserInfoVM(new_user,true);

            EditUser(user_vm, parameter as Window);
        }

        /// <summary>
        /// The same view model is handed to each new dialog, so values typed before a failed check
        /// are still there on retry.
        /// </summary>
        private void EditUser(UserInfoVM vm, Window owner)
        {
            bool retry = false;

            do
            {
                retry = false;

                UserInfoDialog dlg = new UserInfoDialog();

                if (owner != null)
                    dlg.Owner = owner;

                dlg.DataContext = vm;

                // Cancelling leaves retry false, ending the loop without saving; RefreshList still
                // runs afterwards.
                if (dlg.ShowDialog() == true)
                {
                    DispatcherHelper.DoEvents();
                    // パスワードのチェック

                    retry = (vm.CheckInputData() == false);

                    if (!retry)
                    {
                        //情報を設定する

                        var u_info = vm.User;

                        ToukiJouhouSafe.SetUserInfo(u_info);
                        if (!string.IsNullOrEmpty(u_info.Password))
                        {
                            var config = ToukiJouhouSafe.LoadPasswordConfig();

                            // Under any mode other than Normal, a user with a password but fewer
                            // than four stored passwords is offered the password list.
                            if (config.Mode != PasswordChangeMode.Normal && ToukiJouhouSafe.GetUserPasswords(u_info.UserName, false).Length < 4)
                            {
                                DispatcherHelper.DoEvents();
                                if (MessageBox.Show("管理パスワードを４つ以上登録して下さい。パスワードを追加しますか？", "パスワード管理",MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                {
                                    // Passing false makes OnShowRirekiCmd skip CheckInputData,
                                    // which has just passed.
                                    vm.ShowRirekiCmd.Execute(false);
                                }
                            }
                        }
                    }
                }
            } while (retry);

            // Selects the saved user when it can be matched in the reloaded list.
            RefreshList(vm.User);
        }

        ICommand _editCmd = null;
        public ICommand EditCmd
        {
            get
            {
                if (_editCmd == null)
                    _editCmd = new RelayCommand(OnEditCmd);
                return _editCmd;
            }
        }

        /// <summary>
        /// A user with a stored password must first pass the auth dialog, where PasswordCheck
        /// accepts either that password or the administrator password.
        /// </summary>
        private void OnEditCmd(object parameter)
        {
            var user_info = SelectionUser;
            if (user_info == null)
            {
                MessageBox.Show("利用者を選択してください","編集");
                return;
            }

            // パスワードが設定されていたらパスワードチェックを実施する
            if (!string.IsNullOrEmpty(user_info.Password))
            {
           
                PasswordToolCtx ctx = new PasswordToolCtx(EnumPasswordType.INPUT);
                ctx.Tilte = "アクセス確認";
                ctx.Message = "登録している登記情報提供サービスのパスワード、または管理者パスワードを入力してください。";
                PasswordCheck check_data = new PasswordCheck();
                check_data.UserPassword = user_info.Password;
                ctx.ExtendCheck = new ExtendCheckCallback(check_data.ExtendCheck);

                PasswordToolResult result = PasswordTools.ShowAuthTool(ctx);
                if (!result.Status)
                    return;       
            } 

            // The dialog edits the object MakeClone returns; the list is reloaded from the store
            // afterwards either way.
            user_info = user_info.MakeClone();

            UserInfoVM vm = new UserInfoVM(user_info,false);
            EditUser(vm, parameter as Window);
    }

        private class PasswordCheck
        {
            public string UserPassword { get; set; }

            /// <summary>
            /// Empty input fails with a message. Otherwise the input is compared case-sensitively
            /// with the user's stored password, then hashed and compared with the administrator
            /// hash.
            /// </summary>
            public bool ExtendCheck(string password, out string message)
            {
                message = string.Empty;
                if (string.IsNullOrEmpty(password))
                {
                    message = "パスワードが未入力です。";
                    return false;
                }

                if (UserPassword.Equals(password)) return true;

                // 管理者パスワードのチェック
                string admPassword = AdminAuthService.Instance.GetPasswordHash();
                // With no administrator hash stored, only the user's own password can pass.
                if (!string.IsNullOrEmpty(admPassword))
                {
                    string checkHash = AdminAuthService.CreateHashString(password);
                    if (admPassword.Equals(checkHash)) return true;
                }
                message = "パスワードが正しくありません。";
                return false;
            }
        }


        ICommand _deleteCmd = null;
        public ICommand DeleteCmd
        {
            get
            {
                if (_deleteCmd == null)
                    _deleteCmd = new RelayCommand(OnDeleteCmd);
                return _deleteCmd;
            }
        }

        /// <summary>
        /// Asks for confirmation, then deletes by user name. If deletion throws, it is logged and
        /// reported and the list is not refreshed.
        /// </summary>
        private void OnDeleteCmd(object parameter)
        {
            var user_info = SelectionUser;
            if (user_info == null)
            {
                MessageBox.Show("利用者を選択してください", "削除");
                return;
            }

            if (MessageBox.Show("[" + user_info.UserName + "]を削除します。よろしいですか？", "削除",MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;

            try
            {
                ToukiJouhouSafe.DeleteUserInfo(user_info.UserName);
                // The deleted user is no longer found, so RefreshList falls back to the
                // neighbouring index.
                RefreshList(user_info);
            }
            catch(Exception ex)
            {
                Log.Write(ex);
                MessageBox.Show("削除できません", "削除");
            }
        }

        ICommand _changePasswordCmd = null;
        public ICommand ChangePasswordCmd
        {
            get
            {
                if (_changePasswordCmd == null)
                    _changePasswordCmd = new RelayCommand(OnChangePasswordCmd);
                return _changePasswordCmd;
            }
        }

        /// <summary>
        /// Runs LTJSNaviApp.exe from this assembly's folder for the selected ID and blocks until it
        /// exits, then reloads the list to show what it changed.
        /// </summary>
        private void OnChangePasswordCmd(object parameter)
        {
            var user_info = SelectionUser;
            if (user_info == null)
            {
                MessageBox.Show("利用者を選択してください", "パスワード変更");
                return;
            }

            Assembly asm = Assembly.GetExecutingAssembly();
            string path = Path.Combine(Path.GetDirectoryName(asm.Location), "LTJSNaviApp.exe");

            using (Process key_update_procs = Process.Start(path, "/ID=" + QuoteArgument(user_info.UserName) + " /ChangePassword=new"))
            {
                key_update_procs.WaitForExit();
            }

            RefreshList(user_info);
        }

        /// <summary>
        /// Quotes one argument by the Windows command-line parsing rules. Backslashes before a
        /// quote are doubled plus one so the quote stays literal, other backslashes are kept, and
        /// trailing ones are doubled so they do not escape the closing quote. For example a\"b
        /// becomes "a\\\"b", dir\ becomes "dir\\", and null becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value ?? string.Empty)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                sb.Append('\\', (c == '"') ? backslashes * 2 + 1 : backslashes);
                sb.Append(c);
                backslashes = 0;
            }
            sb.Append('\\', backslashes * 2).Append('"');
            return sb.ToString();
        }

        ICommand _passwordSettingCmd = null;
        public ICommand PasswordSettingCmd
        {
            get
            {
                if (_passwordSettingCmd == null)
                    _passwordSettingCmd = new RelayCommand(OnPasswordSettingCmd);
                return _passwordSettingCmd;
            }
        }

        /// <summary>
        /// The loaded config goes to PasswordConfigVM and the same object is saved on OK, so edits
        /// persist only if they are written into it; cancelling saves nothing.
        /// </summary>
        private void OnPasswordSettingCmd(object parameter)
        {
            var config = ToukiJouhouSafe.LoadPasswordConfig();
            PasswordConfigDialog dlg = new PasswordConfigDialog();

            dlg.DataContext = new PasswordConfigVM(config);

            if (dlg.ShowDialog() == true)
            {
                DispatcherHelper.DoEvents();
                ToukiJouhouSafe.SavePasswordConfig(config);
            }
        }
    }
}
