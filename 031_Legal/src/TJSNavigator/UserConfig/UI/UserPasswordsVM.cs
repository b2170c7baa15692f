/*
 * View model for the password list of the user in ToukijouhouUserInfo. It loads that user's stored
 * passwords once and marks the one equal to the user's current password as in use. Its commands
 * add, auto-generate, delete, reorder and switch entries. Every command works on the Rireki
 * collection and on the default collection view over it, whose current item is the selection.
 * Commands that change the list set IsDirty for the caller to check, and nothing in this class
 * writes the list back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using JalsaLia.UI.Core.Tools;
using JalsaLia.UI.Core.Util;
using Legal.G2Bridge.Tokinet.DataModel;

namespace Legal.TJSNavigator.UserConfig.UI
{
    /// <summary>
    /// ユーザパスワード一覧のViewModelです
    /// </summary>
    class UserPasswordsVM
    {
        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="info"></param>
        public UserPasswordsVM(ToukijouhouUserInfo info)
        {
            // info must not be null, because Title and Rireki read its UserName and Password.
            _info = info;
        }
        private ToukijouhouUserInfo _info;
        /// <summary>
        /// タイトル
        /// </summary>
        public string Title { get { return "パスワード一覧（ID=" + _info.UserName + "）"; } }
        /// <summary>
        /// 更新日
        /// </summary>
        public DateTime? LastUpdata { get; private set; }
        /// <summary>
        /// Filled lazily by the Rireki getter. OnCreatePasswordsCmd uses _rireki directly only
        /// after it has already read Rireki.Count.
        /// </summary>
        ObservableCollection<ToukijouhouPasswordVM> _rireki;
        /// <summary>
        /// ユーザが使用した過去すべてのパスワード一覧です
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<ToukijouhouPasswordVM> Rireki
        {
            get
            {
                // The list loads on first access only, and LastUpdata stays null until then. Read
                // Rireki before showing the update date.
                if(_rireki==null)
                {
                    _rireki = new ObservableCollection<ToukijouhouPasswordVM>();
                    DateTime? updDate = null;
                    foreach(ToukijouhouPassword p in ToukiJouhouSafe.GetUserPasswords(_info.UserName,false,out updDate))
                    {
                        ToukijouhouPasswordVM pVM = new ToukijouhouPasswordVM(p);
                        // Matching is exact string equality with the user's current password. If
                        // several stored entries match, each one is marked in use.
                        if(pVM.Password.Equals(_info.Password))
                        {
                            pVM.StatusString = "利用中";
                        }
                        _rireki.Add(pVM);
                    }
                    LastUpdata = updDate;
                }
                return _rireki;
            }
        }
        /// <summary>
        /// ユーザが利用中のパスワードを返します
        /// </summary>
        /// <returns></returns>
        public string GetUsingPassword()
        {
            // Returns the first entry marked in use. If none is marked, for example after the
            // in-use entry was deleted, it returns an empty string.
            foreach (ToukijouhouPasswordVM p in Rireki)
            {
                if (p.StatusString == "利用中")
                { return p.Password;}
            }
            return string.Empty;
        }
        /// <summary>
        /// コレクションビューを返します。
        /// </summary>
        public ICollectionView ListView
        {
            get
            {
                // GetDefaultView returns the same view for the same collection. So a selection
                // made through SelectedItem is seen both by the bound list and by the commands.
                return CollectionViewSource.GetDefaultView(Rireki);
            }
        }
        /// <summary>
        /// ユーザが選択している要素を返します。
        /// </summary>
        private ToukijouhouPasswordVM SelectedItem
        {
            get
            {
                // The selection is the view's current item. It is null when nothing is current or
                // the view is missing.
                ICollectionView view = ListView;
                if (view != null)
                { return view.CurrentItem as ToukijouhouPasswordVM; }
                return null;
            }
            set 
            {
                ICollectionView view = ListView;
                if (view != null)
                { view.MoveCurrentTo(value); }
            }
        }
        /// <summary>
        /// 変更があったかどうか
        /// </summary>
        public bool IsDirty { get; private set; }
        ICommand _createCmd;
        /// <summary>
        /// 新規作成コマンドです
        /// </summary>
        public ICommand CreateCmd
        {
            get
            {
                if (_createCmd == null)
                {
                    _createCmd = new RelayCommand((p) => OnCreateCmd(p));
                }
                return _createCmd;
            }
        }
        void OnCreateCmd(object parameter)
        {
            // ExtendCheck runs CreatePasswordCheck on the entered text, and that check may already
            // have asked whether to register an existing password again.
            PasswordToolCtx ptCtx = new PasswordToolCtx(EnumPasswordType.ToukiJouhouServicePassword, null);
            ptCtx.Tilte = "パスワード登録";
            ptCtx.Message = "追加するパスワードを入力してください。\r\n" + 
                "※８桁～１４桁、英字と数字をそれぞれ１文字以上";
            ptCtx.IsShowPassword = true;
            ptCtx.ExtendCheck = CreatePasswordCheck;
            PasswordToolResult pr = PasswordTools.ShowAuthTool(ptCtx);
            if (!pr.Status) { return; }
            ToukijouhouPasswordVM vm = null;
            try
            {
                // Single throws when there is no match or more than one. Both cases leave vm null
                // and fall through to adding a new entry.
                vm = Rireki.Single(p => p.Password == pr.Password);
            }
            catch { }
            // IsDirty is set even when only the date of an existing entry is refreshed.
            IsDirty = true;
            if (vm != null)
            {
                vm.Modify = DateTime.Now;
                SelectedItem = vm;
                return;
            }
            vm = new ToukijouhouPasswordVM(new ToukijouhouPassword() { Password = pr.Password, Modify = DateTime.Now });
            Rireki.Add(vm);
            SelectedItem = vm;
            return;
        }
        /// <summary>
        /// パスワードを作成するときのチェック
        /// </summary>
        /// <param name="password"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool CreatePasswordCheck(string password,out string message)
        {
            message = string.Empty;
            // The format rule comes from ToukijouhouUserInfo.CheckPassword, which also supplies
            // message when it rejects.
            bool status = ToukijouhouUserInfo.CheckPassword(password, out message);
            if (!status)
            { return false;} // パスワードが不当だよ。

            // 既に登録されているパスワードか
            ToukijouhouPasswordVM vm = null;
            try { vm = Rireki.Single(p => p.Password == password); }
            catch { }
            if (vm != null)
            {
                // Answering Yes accepts the duplicate. OnCreateCmd then refreshes that entry's
                // Modify date instead of adding it again.
                if ((MessageBox.Show("すでに登録されています。再登録しますか？", "パスワード登録", MessageBoxButton.YesNo)) != MessageBoxResult.Yes)
                {
                    message = "すでに登録されています"; return false;// すでに登録されているよ。
                }
            }
            return true;
        }
        ICommand _createPasswordsCmd;
        /// <summary>
        /// 自動で複数パスワードを作成するコマンドです
        /// </summary>
        public ICommand CreatePasswordsCmd
        {
            get
            {
                if (_createPasswordsCmd == null)
                {
                    _createPasswordsCmd = new RelayCommand((p) => OnCreatePasswordsCmd(p));
                }
                return _createPasswordsCmd;
            }
        }
        void OnCreatePasswordsCmd(object parameter)
        {
            const string caption = "パスワード自動生成";
            const int AUTO_CREATE_LIMIT = 4;
            // The limit counts every stored entry, typed or generated. For example, with one entry
            // cnt is 3, and three passwords are generated.
            if (Rireki.Count >= AUTO_CREATE_LIMIT)
            {
                MessageBox.Show("すでに４つ以上のパスワードが登録されているため、追加できません。", caption);
                return;
            }
            int cnt = AUTO_CREATE_LIMIT - Rireki.Count;

            if (MessageBox.Show(cnt.ToString() + "つのパスワードを登録します。よろしいですか？",
                caption, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            { return;}

            // A generated password equal to an existing entry is discarded without lowering cnt.
            // So the loop runs until cnt passwords not already in the list have been added.
            while (cnt>0)
            {
                ToukijouhouPassword p = new ToukijouhouPassword();
                p.Password = ToukijouhouUserInfo.CreateNewPassword(13);
                p.Modify = DateTime.Now;
                ToukijouhouPasswordVM vm = null;
                try
                {
                    vm = Rireki.Single(tmp => tmp.Password == p.Password);
                }
                catch { }
                if (vm == null)
                {
                    vm = new ToukijouhouPasswordVM(p);
                    _rireki.Add(vm);
                    // Each added entry becomes the selection, so the last generated one ends up
                    // selected.
                    SelectedItem = vm;
                    cnt--;
                }
            }//while
            IsDirty = true;
        }
        ICommand _deleteCmd;
        /// <summary>
        /// パスワードを削除するコマンドです
        /// </summary>
        public ICommand DeleteCmd
        {
            get
            {
                if (_deleteCmd == null)
                {
                    _deleteCmd = new RelayCommand((p) => OnDeleteCmd(p));
                }
                return _deleteCmd;
            }
        }
        void OnDeleteCmd(object parameter)
        {
            ToukijouhouPasswordVM vm = SelectedItem;
            if (vm == null)
            {
                MessageBox.Show("パスワードを選択してください", "削除"); return;
            }
            if (MessageBox.Show("["+vm.Password+"]を削除します。よろしいですか？","削除",MessageBoxButton.YesNo)!=MessageBoxResult.Yes)
            {
                return;
            }
            ICollectionView view = ListView;
            // The position is taken before removal so the selection can move to the entry now at
            // that position, or to an earlier one.
            int currentPosition = view.CurrentPosition;
            Rireki.Remove(vm);
            IsDirty = true;
            // currentPosition-- tries the old position first, then each lower one. For example,
            // deleting the last of three entries fails at 2 and selects position 1. Deleting the
            // only entry fails at 0 and returns with nothing selected.
            while (!view.MoveCurrentToPosition(currentPosition--))
            {
                if (currentPosition < 0)
                { return; }
            }
        }
        ICommand _moveUpCmd;
        /// <summary>
        /// パスワードを上部に移動するコマンドです
        /// </summary>
        public ICommand MoveUpCmd
        {
            get
            {
                if (_moveUpCmd == null)
                {
                    _moveUpCmd = new RelayCommand((p) => OnMoveUpCmd(p));
                }
                return _moveUpCmd;
            }
        }
        void OnMoveUpCmd(object parameter)
        {
            ToukijouhouPasswordVM vm = SelectedItem;
            if (vm == null)
            {
                MessageBox.Show("パスワードを選択してください", "並替"); return;
            }
            int idx = Rireki.IndexOf(vm);
            // The first entry, at index 0, is not moved, and IsDirty is unchanged in that case.
            if (idx > 0)
            {
                 Rireki.Move(idx, idx - 1);
                 IsDirty = true;
            }
        }
        ICommand _moveDownCmd;
        /// <summary>
        /// パスワードを下部に移動するコマンドです
        /// </summary>
        public ICommand MoveDownCmd
        {
            get
            {
                if (_moveDownCmd == null)
                {
                    _moveDownCmd = new RelayCommand((p) => OnMoveDownCmd(p));
                }
                return _moveDownCmd;
            }
        }
        void OnMoveDownCmd(object parameter)
        {
            ToukijouhouPasswordVM vm = SelectedItem;
            if (vm == null)
            {
                MessageBox.Show("パスワードを選択してください", "並替"); return;
            }
            int idx = Rireki.IndexOf(vm);
            // idx is -1 when the selection is not in Rireki. The last entry is not moved.
            if (idx >= 0 && idx < Rireki.Count - 1)
            {
                Rireki.Move(idx, idx + 1);
                IsDirty = true;
            }
        }
        ICommand _changePasswordCmd;
        /// <summary>
        /// 使用中のパスワードを変更コマンドです
        /// </summary>
        public ICommand ChangePasswordCmd
        {
            get
            {
                if (_changePasswordCmd == null)
                {
                    _changePasswordCmd = new RelayCommand((p) => OnChangePasswordCmd(p));
                }
                return _changePasswordCmd;
            }
        }
        void OnChangePasswordCmd(object parameter)
        {
            ToukijouhouPasswordVM vm = SelectedItem;
            if (vm == null)
            {
                MessageBox.Show("パスワードを選択してください","使用切替"); return;
            }
            if (MessageBox.Show("利用中のパスワードを[" + vm.Password + "]に変更します。よろしいですか？" + 
                "\r\n\r\n[注意]"+
                "\r\nこの機能は、登記情報提供サービスのパスワードを変更するものではありません。" +
                "パスワード変更は、利用者ID一覧の「パスワード変更」メニューから行ってください。", "使用切替", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }
            // The entry for which Equals(vm) is true is marked in use, and every other status is
            // cleared. Only StatusString changes here: the user's stored password and IsDirty stay
            // as they are, and GetUsingPassword reads the new choice.
            foreach (ToukijouhouPasswordVM p in Rireki)
            {
                if(p.Equals(vm))
                {
                    p.StatusString = "利用中";
                    continue;
                }
                p.StatusString = string.Empty;
            }
        }

    }//end class


}
