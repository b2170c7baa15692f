/*
 * View models for a WPF screen that lists, creates, edits, deletes and links user accounts.
 * AccountManagerVM loads accounts through AccountDA and wraps each one in a UserAccountVM kept in
 * an items list, which is shown through a collection view that is built lazily. Lazily cached
 * RelayCommands open dialogs bound to these view models and save the results back through
 * AccountDA. Passwords are read from and written to a SecuredAuth store keyed by account ID,
 * separately from the AccountDA save. InitializedCheck should run before LoadAccountList so that
 * LoginUser limits which accounts a non-admin sees. After any change to the list, RefreshView
 * republishes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using JalsaLia.UI.Core.Util;

using JalsaLia.DataAccess;
using JalsaLia.DataAccess.Contact;
using JalsaLia.DataAccess.UserAccount;
using JalsaLia.Model;
using JalsaLia.Model.UserAccount;

using JalsaLia.Util.Contact;
using Legal.LCloud.Contact;
using JalsaLia.SecuredStorage.Auth;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows;

using JalsaLia.Model.Contact;

namespace Legal.LCloud.UserAccount
{
    /// <summary>
    /// Holds the account list shared by every UserAccountVM it creates; child view models call back
    /// into it for role checks and validation.
    /// </summary>
    public class AccountManagerVM : VMBase
    {
        /// <summary>
        /// A plain List does not raise change notifications, so additions, replacements and
        /// removals reach the screen only through RefreshView rebuilding the view.
        /// </summary>
        private List<UserAccountVM> items = new List<UserAccountVM>();
        private IUserAccount selectedAccount;
        private AccountDA _accountDA;
        /// <summary>
        /// The raw list returned by AccountDA, assigned in the constructor and again in
        /// LoadAccountList; Validate checks for duplicate IDs against this list, not against items.
        /// </summary>
        private IUserAccountList accountList;
        private StaffManagementVM staffmanagevm; // 担当システムのViewModel

        /// <summary>
        /// A null value means the next read of AccountView builds a new view over items.
        /// </summary>
        private CollectionViewSource collectionView;

        private RelayCommand _createCmd;     // 新規追加コマンド
        private RelayCommand _editPasswordCmd;
        private RelayCommand _editDetailCmd;
        private RelayCommand _removeCmd;    // 削除コマンド

        private RelayCommand _linkStaffCmd;       // 担当者と紐付けコマンド
        private RelayCommand _linkFenberaCmd;       // さるさる「まもる」と紐付けコマンド
        private RelayCommand _releaseLinkCmd;     // 紐付け解除コマンド
        private RelayCommand _checkFromMmrLinkCmd;       // さるさる「まもる」からの紐付けチェックコマンド
        private RelayCommand _resetOwnerIDCmd; // オーナーID変更

        private RelayCommand _syncLCloudCmd; // LCloudと同期

        #region Constracta
        /// <summary>
        /// Only fetches the raw list; items stays empty until LoadAccountList wraps the accounts in
        /// view models.
        /// </summary>
        public AccountManagerVM()
        {
            _accountDA = new AccountDA();
            accountList = _accountDA.GetList();
        }
        #endregion

        #region プロパティ
        public System.Windows.Window ActiveWindow { get; set; }

        /// <summary>
        /// ログインユーザでの初期化
        /// </summary>
        /// <returns></returns>
        public bool InitializedCheck()
        {
            // When no one is logged in, the method returns false and leaves LoginUser as it was.
            IUserAccount user = LoginCheckerUtil.Instance.GetUser();
            if (user == null)
            {
                return false;
            }
            else
            {
                LoginUser = user;
            }

            return true;
        }

        public IUserAccount LoginUser
        {
            get;
            set;
        }

        /// <summary>
        /// False whenever LoginUser is null, so a screen with no login behaves as a non-admin for
        /// the command checks below.
        /// </summary>
        public bool IsRoleAdmin
        {
            get
            {
                bool admin = false;
                if (LoginUser != null && LoginUser.Authority.Role.Contains(AuthorityMember.ROLE_ADMIN))
                {
                    admin = true;
                }
                return admin;
            }
        }

        /// <summary>
        /// ユーザアカウントの一覧を生成する
        /// </summary>
        public void LoadAccountList()
        {
            // Re-reads the raw list and wraps the visible accounts into items.
            accountList = _accountDA.GetList();
            foreach (IUserAccount account in accountList)
            {
                // Administrator以外はログインユーザの情報が
                if (IsRoleAdmin || LoginUser == null || account.Uid == LoginUser.Uid)
                {
                    // Runs before wrapping, so the UserAccountVM snapshot taken in its constructor
                    // already holds the stored password; when the secured store has no entry, the
                    // model's own password is kept.
                    LoadPassword(account);
                    var item = new UserAccountVM(this, account);
                    items.Add(item);
                }
            }
        }

        /// <summary>
        /// 現在選択しているアカウントを設定/取得する
        /// </summary>
        public IUserAccount SelectedAccount
        {
            get { return selectedAccount; }
            private set { selectedAccount = value; }
        }

        /// <summary>
        /// 担当システムのViewModel取得
        /// </summary>
        public StaffManagementVM StaffManageVM
        {
            get
            {
                // Created on first access.
                if (staffmanagevm == null)
                {
                    // Created once and then reused, so the staff dialog in OnLinkStaffCmd and the
                    // refresh in EditAccount both act on the same instance.
                    staffmanagevm = new StaffManagementVM();
                }
                return staffmanagevm;
            }
        }

        /// <summary>
        /// 編集用のダイアログを表示して、入力を受け付ける
        /// </summary>
        /// <param name="accountvm"></param>
        /// <param name="isNew"></param>
        /// <returns></returns>
        public bool EditAccount(UserAccountVM accountvm, bool isNew)
        {
            // Only creation is limited to admins; editing an existing account goes ahead for any
            // role.
            if (isNew && !IsRoleAdmin)
            {
                MessageBox.Show("ユーザー権限では新規追加はできません。");
                return false;
            }

            if (isNew)
            {
                // Setting the flag before the dialog opens lets the dialog hide the old-password
                // field and lets Validate run the duplicate-ID check.
                accountvm.IsCreateNew = true;
            }
            else
            {
                accountvm.IsCreateNew = false;
            }

            AccountInputDialog dialog = new AccountInputDialog();
            // The owner box is always read-only here. The ID can be typed only for a new account,
            // and the extension panel is hidden when editing.
            dialog.ownerBox.IsEnabled = false;
            dialog.idBox.IsEnabled = isNew;
            if (isNew == false)
            {
                dialog.extendPanel.Visibility = System.Windows.Visibility.Collapsed;
            }
            dialog.DataContext = accountvm;
            dialog.ShowDialog();

            // DialogResult is nullable; only an explicit true counts as accepted, so cancelling or
            // closing the window saves nothing.
            if (dialog.DialogResult != null && dialog.DialogResult.Value)
            {
                // The offer to create a matching staff record is made only for new accounts, and
                // only when LinkedMmrID is empty.
                if (isNew && IsMmrMode == false)
                {
                    if (MessageBox.Show("現在の情報を元に担当者も作成しますか？", "確認", MessageBoxButton.YesNo)
                        == MessageBoxResult.Yes)
                    {
                        StaffDA sda = new StaffDA();
                        // The staff record is created, named after the account, saved and the
                        // staff list refreshed. Its Uid, in "N" format (32 hex digits without
                        // hyphens), is then written into the account extension before the account
                        // itself is saved below, so the link is stored by the same Set call.
                        IStaff staff = sda.Create();
                        staff.Name = accountvm.Name;
                        sda.Set(staff);
                        this.StaffManageVM.OnRefresh();
                        accountvm.GetCurrent().Extension.StaffID = staff.Uid.ToString("N");
                    }
                }

                // The account is stored through AccountDA first, and the ID and password are then
                // written to the secured store.
                AccountDA adao = new AccountDA();
                adao.Set(accountvm.GetCurrent());

                //変更者はCloudに暗号保存
                SaveKinko(accountvm.GetCurrent());

                // The result of SaveKinko is not checked; acceptance of the dialog alone decides
                // the return value.
                return true;
            }
            return false;
        }

        /// <summary>
        /// ユーザアカウント詳細の編集用ダイアログを表示して、入力を受け付ける
        /// </summary>
        /// <param name="accountvm"></param>
        /// <returns></returns>
        public bool ShowDetail(UserAccountVM accountvm)
        {
            // Unlike EditAccount, this has no role check and does not write the secured store;
            // only the AccountDA record is saved.
            AccountEditDialog dialog = new AccountEditDialog();
            dialog.DataContext = accountvm;
            dialog.ShowDialog();

            if (dialog.DialogResult != null && dialog.DialogResult.Value)
            {
                AccountDA adao = new AccountDA();
                adao.Set(accountvm.GetCurrent());
                //この場合の変更者はCloudの暗号前提なので保存しない
                return true;
            }
            return false;
        }

        /// <summary>
        /// 認証情報保存(ローカル)
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        private bool SaveKinko(IUserAccount account)
        {
            // The credentials are stored under account.ID, the same key that LoadPassword reads
            // back, so changing an ID leaves the old entry under the old key.
            StorageOwnerAuthCtx ownerCli = new StorageOwnerAuthCtx();
            ownerCli.UserName = account.ID;
            ownerCli.Password = account.Password;

            // The client is disposed when the block ends, even though the save result is returned
            // from inside it.
            using (SecuredAuth client = new SecuredAuth())
            {
                return client.SaveAccount(account.ID, ownerCli);
            }
        }

        /// <summary>
        /// 認証情報確認(ローカル)
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        private bool LoadPassword(IUserAccount account)
        {
            using (SecuredAuth client = new SecuredAuth())
            {
                // A null result means nothing is stored for this ID; the method then returns false
                // and leaves account.Password untouched.
                IStorageOwnerAuthCtx ownerCli = client.LoadAccount(account.ID);

                if (ownerCli != null)
                {
                    account.Password = ownerCli.Password;
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region ビュー(アカウント一覧)
        /// <summary>
        /// The filter is attached only when the view is first built; RefreshView forces a rebuild,
        /// which attaches it again to the new view.
        /// </summary>
        public ICollectionView AccountView
        {
            get
            {
                if (collectionView == null)
                {
                    collectionView = new CollectionViewSource();
                    collectionView.Source = items;
                    var view = collectionView.View;
                    view.Filter += ViewFilter;
                }
                return collectionView.View;
            }
        }

        /// <summary>
        /// Returns true for every row, so the view shows all of items.
        /// </summary>
        private bool ViewFilter(object value)
        {
            UserAccountVM account = value as UserAccountVM;

            return true; // すべて表示
        }

        /// <summary>
        /// ビューをスキャンしなおす
        /// </summary>
        public void RefreshView()
        {
            // Rather than refreshing the old view, the source is dropped so that the next
            // AccountView read builds a new view over the current items; bindings pick it up
            // because of the change notification that follows.
            collectionView = null; // 破棄
            OnPropertyChanged("AccountView"); // 再生成
        }
        #endregion

        #region コマンド
        /// <summary>
        /// 新規アカウント生成コマンド
        /// </summary>
        public ICommand CreateCmd
        {
            // Each command property builds its RelayCommand on first read and returns that same
            // instance afterwards; the properties below follow the same pattern.
            get
            {
                if (_createCmd == null)
                    _createCmd = new RelayCommand(new Action<object>(OnCreateCmd));
                return _createCmd;
            }
        }

        public void OnCreateCmd(object par)
        {
            // The new model is added to items only when EditAccount reports an accepted and saved
            // dialog; otherwise it is simply dropped.
            var account = _accountDA.Create();
            var accountvm = new UserAccountVM(this, account);
            if (EditAccount(accountvm, true))
            {
                // The replace-or-add step keeps one entry per view model in items before the view
                // is rebuilt.
                if (items.Contains(accountvm))
                {
                    items[items.IndexOf(accountvm)] = accountvm;
                }
                else
                {
                    items.Add(accountvm);
                }
                RefreshView(); // ビュー更新
            }
        }

        /// <summary>
        /// ユーザアカウント編集コマンド
        /// </summary>
        public ICommand EditPasswordCmd
        {
            get
            {
                if (_editPasswordCmd == null)
                    _editPasswordCmd = new RelayCommand(new Action<object>(OnEditPasswordCmd));
                return _editPasswordCmd;
            }
        }

        public void OnEditPasswordCmd(object par)
        {
            // The command parameter is expected to be the row's view model; any other value is
            // ignored. The result of EditAccount is not used, and no view refresh follows here.
            var accountvm = par as UserAccountVM;
            if (accountvm != null)
            {
                EditAccount(accountvm, false);
            }
        }

        /// <summary>
        /// ユーザアカウント詳細編集編集コマンド
        /// </summary>
        public ICommand EditDetailCmd
        {
            get
            {
                if (_editDetailCmd == null)
                    _editDetailCmd = new RelayCommand(new Action<object>(OnEditDetailCmd));
                return _editDetailCmd;
            }
        }

        public void OnEditDetailCmd(object par)
        {
            var accountvm = par as UserAccountVM;
            // ShowDetail opens only when the parameter is a UserAccountVM, and the list is touched
            // only when that dialog is accepted.
            if (accountvm != null && ShowDetail(accountvm))
            {
                if (items.Contains(accountvm))
                {
                    items[items.IndexOf(accountvm)] = accountvm;
                }
                else
                {
                    items.Add(accountvm);
                }
                RefreshView(); // ビュー更新
            }
        }

        /// <summary>
        /// アカウント削除コマンド
        /// </summary>
        public ICommand RemoveCmd
        {
            get
            {
                if (_removeCmd == null)
                    _removeCmd = new RelayCommand(new Action<object>(OnRemoveCmd));
                return _removeCmd;
            }
        }

        public void OnRemoveCmd(object par)
        {
            // The role check comes before any confirmation, so non-admins never see the delete
            // prompt.
            if (!IsRoleAdmin)
            {
                MessageBox.Show("ユーザー権限では削除はできません。");
                return;
            }
            var accountvm = par as UserAccountVM;
            if (accountvm != null && items.Contains(accountvm))
            {
                if (MessageBox.Show("削除してもよろしいですか？", "確認", MessageBoxButton.YesNo)
                    == MessageBoxResult.Yes)
                {
                    // The row leaves items first and the stored record is then deleted by its ID
                    // (not its Uid), after which the view is rebuilt.
                    items.Remove(accountvm);
                    _accountDA.Delete(accountvm.GetCurrent().ID);
                    RefreshView(); // ビュー更新
                }
            }
        }

        #region 担当者リンク設定系

        /// <summary>
        /// 担当者リンクコマンド
        /// </summary>
        public ICommand LinkStaffCmd
        {
            get
            {
                if (_linkStaffCmd == null)
                    _linkStaffCmd = new RelayCommand(new Action<object>(OnLinkStaffCmd));
                return _linkStaffCmd;
            }
        }

        public void OnLinkStaffCmd(object par)
        {
            var accountvm = par as UserAccountVM;
            if (accountvm == null)
                return;

            // 選択ダイアログ
            var dialog = new SentakuStaffDialog();
            // Binding the dialog to StaffManageVM puts the user's choice into
            // staffmanagevm.SelectedItem; reading the getter here guarantees the field is non-null
            // when it is read directly below.
            dialog.DataContext = StaffManageVM;
            dialog.ShowDialog();

            // Once the dialog is accepted, the view refreshes even when no staff item was selected
            // and nothing was saved.
            if (dialog.DialogResult != null && dialog.DialogResult.Value)
            {
                var selectedStaff = staffmanagevm.SelectedItem as StaffVM;
                if (selectedStaff != null)
                {
                    // 担当者リンク
                    accountvm.GetCurrent().Extension.StaffID = selectedStaff.GetCurrent().Uid.ToString("N");

                    _accountDA.Set(accountvm.GetCurrent());
                }
                // 更新
                RefreshView();
            }
        }
        #endregion

        #region 純弁リンク設定系
        public string LinkedMmrID { get; set; }
        public string LinkedMmrStaffID { get; set; }

        /// <summary>
        /// True when LinkedMmrID holds any text; EditAccount uses this to skip its offer to create
        /// a staff record.
        /// </summary>
        public bool IsMmrMode
        {
            get
            {
                if (string.IsNullOrEmpty(LinkedMmrID) == false) return true;
                return false;
            }
        }
        /// <summary>
        /// 純弁まもるリンクコマンド
        /// </summary>
        public ICommand LinkFenberaCmd
        {
            get
            {
                if (_linkFenberaCmd == null)
                    _linkFenberaCmd = new RelayCommand(new Action<object>(OnLinkFenberaCmd));
                return _linkFenberaCmd;
            }
        }

        public void OnLinkFenberaCmd(object par)
        {
            var accountvm = par as UserAccountVM;
            if (accountvm == null)
                return;

            string id = LinkedMmrID;
            string staffname = LinkedMmrStaffID;
            if (string.IsNullOrEmpty(id) == false)
            {
                if (string.IsNullOrEmpty(staffname) == false)
                {
                }
            }
        }
        /// <summary>
        /// 純弁まもるリンク解除コマンド
        /// </summary>
        public ICommand ReleaseLinkCmd
        {
            get
            {
                if (_releaseLinkCmd == null)
                    _releaseLinkCmd = new RelayCommand(new Action<object>(OnReleaseLinkCmd));
                return _releaseLinkCmd;
            }
        }

        public void OnReleaseLinkCmd(object par)
        {
            var accountvm = par as UserAccountVM;
            if (accountvm == null)
                return;
        }

        /// <summary>
        /// 純弁まもるリンク現状確認コマンド
        /// </summary>
        public ICommand CheckFromMmrLinkCmd
        {
            get
            {
                if (_checkFromMmrLinkCmd == null)
                    _checkFromMmrLinkCmd = new RelayCommand(new Action<object>(OnCheckFromMmrLinkCmd));
                return _checkFromMmrLinkCmd;
            }
        }

        public void OnCheckFromMmrLinkCmd(object par)
        {
            var accountvm = par as UserAccountVM;
            if (accountvm == null)
                return;
        }
        #endregion

        #region 更新系
        /// <summary>
        /// オーナーID変更コマンド
        /// </summary>
        public ICommand ResetOwnerIDCmd
        {
            get
            {
                if (_resetOwnerIDCmd == null)
                    _resetOwnerIDCmd = new RelayCommand(new Action<object>(OnResetOwnerIDCmd));
                return _resetOwnerIDCmd;
            }
        }

        public void OnResetOwnerIDCmd(object par)
        {
            // Changing the owner ID is limited to admins, checked before the secured store is
            // opened.
            if (!IsRoleAdmin)
            {
                MessageBox.Show("ユーザー権限では変更はできません。");
                return;
            }

            // ユーザ情報の取得（最新情報）
            IStorageOwnerAuthCtx ownerCli = null;
            using (SecuredAuth client = new SecuredAuth())
            {
                // Reads the current owner credentials from the secured store; the client is
                // disposed before the dialog opens.
                ownerCli = client.LoadOwner();
            }

            // A temporary account, never saved through AccountDA, carries the owner name and
            // password so that the dialog can bind to an ordinary UserAccountVM; saving goes
            // through UserAccountVM.SaveOwnerCtx, which calls the method below.
            var account = new JalsaLia.Model.UserAccount.UserAccount();
            account.SetID(ownerCli.OwnerName);
            account.Password = ownerCli.Password;

            UserAccountVM accountvm = new UserAccountVM(this, account);

            // ShowDialogで変更要求する
            OwnerCtxInputDialog dialog = new OwnerCtxInputDialog();
            dialog.DataContext = accountvm;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Writes the owner name and password to the secured store and returns whatever that store
        /// reports.
        /// </summary>
        public bool SaveOwnerCtx(string id, string password)
        {
            var cli = new StorageOwnerAuthCtx();
            cli.OwnerName = id;
            cli.Password = password;

            using (var client = new SecuredAuth())
            {
                return client.SaveOwner(cli);
            }
        }
        #endregion

        #region それぞれで定義してる同期コマンド。
        /// <summary>
        /// LCloudと同期コマンド
        /// </summary>
        public ICommand SyncLCloudCmd
        {
            get
            {
                if (_syncLCloudCmd == null)
                    _syncLCloudCmd = new RelayCommand(new Action<object>(OnSyncLCloudCmd));
                return _syncLCloudCmd;
            }
        }

        public void OnSyncLCloudCmd(object par)
        {
            // This message appears before the sync starts. A false result from Sync shows nothing
            // further; an exception is caught and its message shown.
            MessageBox.Show("同期てすと");
            var sync = new JalsaLia.Sync.Account.LcAccountSync();
            try
            {
                if (sync.Sync())
                {
                    MessageBox.Show("同期しました。");
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("同期に失敗しました。\n" + e.Message);
            }
        }
        #endregion
        #endregion

        // 管理者ロールを変更できる状態か
        public bool IsChangeAdminRole
        {
            // True as soon as a second admin is found in items. For example, two admins give true,
            // so one of them may give up the role, while a single admin gives false, so the last
            // admin keeps it. Only loaded rows count, so a non-admin's filtered list gives false.
            get
            {
                int cntAdmin = 0;
                foreach (var item in items)
                {
                    if (item.IsRoleAdmin)
                    {
                        cntAdmin++;
                        if (cntAdmin > 1)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The duplicate-ID test runs only for new accounts and matches IDs exactly against
        /// accountList. The account validation utility then runs, and its message is passed out on
        /// failure; err stays empty on success.
        /// </summary>
        public bool Validate(ValidateContext ctx, out string err)
        {
            err = string.Empty;
            string errMessage = string.Empty;
            if (ctx.IsCreateNew)
            {
                foreach (var item in this.accountList)
                {
                    if (item.ID == ctx.Account.ID)
                    {
                        err = "同じIDが存在します";
                        return false;
                    }
                }
            }
            var v = new JalsaLia.Util.Validate.AccountValidateUtil();
            var ok = v.Validate(ctx.Account, out errMessage);
            if (ok == false)
            {
                err = errMessage;
            }

            return ok;
        }
    }

    /// <summary>
    /// Passes to AccountManagerVM.Validate the candidate account together with whether it is being
    /// created, which decides if the duplicate-ID check runs.
    /// </summary>
    public class ValidateContext
    {
        public bool IsCreateNew { get; set; }

        public IUserAccount Account { get; set; }
    }
    #region UserPassword

    public class UserAccountVM : VMBase
    {
        AccountManagerVM managevm;
        private IUserAccount copyAccount;
        private IUserAccount current;
        public UserAccountVM(AccountManagerVM managevm, IUserAccount account)
        {
            // current is the very model that was passed in, so edits through this view model
            // change it in place; the copy is a snapshot taken at construction for Undo.
            this.managevm = managevm;
            var copy = new JalsaLia.Model.UserAccount.UserAccount();
            copy.CopyFrom(account);
            current = account;
            copyAccount = copy;
        }

        public void Undo()
        {
            // Overwrites the live model's fields from the construction-time snapshot.
            current.CopyFrom(copyAccount);
        }

        /// <summary>
        /// 現在（編集中）のモデルを取得する
        /// </summary>
        /// <returns></returns>
        public IUserAccount GetCurrent()
        {
            return current;
        }

        public string UserID
        {
            get
            {
                return current.ID;
            }
            set
            {
                // The ID can only be set through the concrete UserAccount type; for any other
                // IUserAccount implementation the assignment does nothing.
                var account = current as JalsaLia.Model.UserAccount.UserAccount;
                if (account != null)
                {
                    account.SetID(value);
                }
            }
        }

        public string Name
        {
            get
            {
                return this.current.Extension.Name;
            }
            set
            {
                this.current.Extension.Name = value;
            }
        }

        public string AuthList
        {
            get
            {
                // The roles are joined with ", " only so that a single substring test can follow;
                // any role text containing "ADMIN" gives the admin label and everything else gives
                // the user label.
                string list = string.Empty;
                foreach (var item in current.Authority.Role)
                {
                    if (string.IsNullOrEmpty(list) == false)
                    {
                        list += ", ";
                    }
                    list += item;
                }
                if (list.Contains("ADMIN"))
                {
                    list = "管理者";
                }
                else
                {
                    list = "ユーザー";
                }
                return list;
            }
        }

        public bool IsSyncWeb
        {
            get
            {
                return this.current.Enabled;
            }
            set
            {
                this.current.Enabled = value;
            }
        }

        public string IsSyncWebStr
        {
            get
            {
                return IsSyncWeb.ToString();
            }
        }

        public string Rights
        {
            get
            {
                string rights = string.Empty;
                // Joins the licensee types with ", ". For example, licensees of types A and B give
                // "A, B", and no licensees give an empty string.
                foreach (var item in current.Licensee)
                {
                    if (string.IsNullOrEmpty(rights) == false)
                    {
                        rights += ", ";
                    }
                    rights += item.Type;
                }
                return rights;
            }
        }

        public string LinkStaff
        {
            get
            {
                return current.Extension.StaffID;
            }
        }

        public Visibility RoleVisibility
        {
            get
            {
                // Depends on the logged-in user's role, not on the account in this row.
                if (managevm.IsRoleAdmin)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public bool IsRoleAdmin
        {
            get
            {
                return current.Authority.Role.Contains(AuthorityMember.ROLE_ADMIN);
            }
            set
            {
                // Adding the admin role always goes through. Removing it happens only while
                // another admin remains; otherwise the change is dropped and the notification
                // below makes the bound control read true again.
                if (value)
                {
                    current.Authority.AddRole(AuthorityMember.ROLE_ADMIN);
                }
                else
                {
                    if (managevm.IsChangeAdminRole)
                    {
                        // 管理者ロールを外せる状態
                        current.Authority.RemoveRole(AuthorityMember.ROLE_ADMIN);
                    }
                    OnPropertyChanged("IsRoleAdmin");
                }
            }
        }
        public bool IsRoleUser
        {
            get
            {
                return current.Authority.Role.Contains(AuthorityMember.ROLE_USER);
            }
            set
            {
                if (value)
                {
                    current.Authority.AddRole(AuthorityMember.ROLE_USER);
                }
                else
                {
                    current.Authority.RemoveRole(AuthorityMember.ROLE_USER);
                }
            }
        }

        #region パスワード関連
        public bool IsCreateNew { get; set; }

        /// <summary>
        /// Hidden for new accounts, which have no current password to confirm.
        /// </summary>
        public Visibility OldPasswordVisiblity
        {
            get
            {
                if (IsCreateNew == true)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public string Password
        {
            get
            {
                return current.Password;
            }
            private set
            {
                current.Password = value;
            }
        }

        public string Password0 { get; set; }

        public string Password1 { get; set; }

        public string Password2 { get; set; }

        /// <summary>
        /// Uses ordinal string comparison, so null and an empty string count as different.
        /// </summary>
        public bool IsCheckOldPassword
        {
            get
            {
                if (this.Password0 != this.Password)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Both new-password fields must be non-empty and exactly equal, with case mattering.
        /// </summary>
        public bool IsSamePassword
        {
            get
            {
                if (!string.IsNullOrEmpty(Password1)
                && !string.IsNullOrEmpty(Password2)
                && Password1.Equals(Password2)
                )
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Checks run in order: current password, then confirmation, then the manager's validation
        /// on a temporary account holding the new password. Only after all three pass is the new
        /// password copied into the live model.
        /// </summary>
        public bool Validate()
        {
            if (!IsCheckOldPassword)
            {
                MessageBox.Show("現在のパスワードが違います。");
                return false;
            }
            if (!IsSamePassword)
            {
                MessageBox.Show("確認用のパスワードが異なっています。");
                return false;
            }

            var acct = new JalsaLia.Model.UserAccount.UserAccount();
            acct.SetID(this.UserID);
            acct.Password = this.Password1;
            string errmsg = string.Empty;
            ValidateContext ctx = new ValidateContext();
            ctx.Account = acct;
            ctx.IsCreateNew = IsCreateNew;
            if (!managevm.Validate(ctx, out errmsg))
            {
                MessageBox.Show(errmsg);
                return false;
            }
            Password = Password1;
            return true;
        }

        /// <summary>
        /// Runs the same two password checks as Validate, then hands UserID and the new password to
        /// the manager's owner save. The live model's Password is not updated.
        /// </summary>
        public bool SaveOwnerCtx()
        {
            if (!IsCheckOldPassword)
            {
                MessageBox.Show("現在のパスワードが違っています");
                return false;
            }
            if (!IsSamePassword)
            {
                MessageBox.Show("現在のパスワードと新しいパスワードが違っています。");
                return false;
            }

            return managevm.SaveOwnerCtx(UserID, Password1);
        }
    }
    #endregion
}
