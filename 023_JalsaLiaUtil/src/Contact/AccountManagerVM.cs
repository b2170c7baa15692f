/*
 * View model behind the owner credential, login and account input dialogs. The owner credentials
 * sit in a context that is loaded lazily from secured storage through SecuredAuth and written back
 * only by SaveOwnerAuthCtx. OwnerAction (Login or Save) decides what DoOwnerAuthAction does and
 * what the dialog's colour and connect-check visibility properties return. Account records come
 * from AccountDA, but each account's password is kept separately in secured storage under the
 * account ID: SaveKinko writes it and LoadPassword reads it back. A nested AccountCache keeps the
 * last selected ID and a remember-password flag between runs. The cloud region changes a user's
 * password and can then sync staff, followed by accounts.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

using JalsaLia.UI.Core.Util;
using JalsaLia.Model.UserAccount;
using JalsaLia.DataAccess.UserAccount;
using JalsaLia.Util.Validate;
using JalsaLia.SecuredStorage.Auth;
using JalsaLia.Sync;

namespace JalsaLia.Util.Contact {
    /// <summary>
    /// アカウント管理のVM
    /// </summary>
    public class AccountManagerVM : VMBase {
        private AccountDA _accountDA;
        /// <summary>
        /// Filled only by Init and null until then; IDs treats null as having no accounts.
        /// </summary>
        private IUserAccountList accountList;
        /// <summary>
        /// Shared by OwnerID and OwnerPassword. It is loaded on first access, and a new empty
        /// context is used when storage returns null.
        /// </summary>
        private IStorageOwnerAuthCtx ownerCtx;

        private Dictionary<string, IUserAccount> idmap;

        public AccountManagerVM() {
            _accountDA = new AccountDA();
            // Login is the default, so a dialog shown without setting OwnerAction verifies the
            // credentials rather than saving them.
            OwnerAction = OwnerAuthAction.Login;
        }

        public void Init() {
            // Loads every account, then copies each account's stored password from secured
            // storage. An account with no stored entry keeps whatever Password it already had.
            accountList = _accountDA.GetList();

            foreach(var acnt in accountList) {
                LoadPassword(acnt);
            }
        }

        public AccountDA AccountDA {
            get {
                return _accountDA;
            }
        }

        public bool ShowFirstTime() {
            // Reading OwnerID loads the owner context. An empty name means no owner is registered,
            // so the dialog opens in Save mode and the method returns true only if the dialog ends
            // with true. When a name is already stored, no dialog is shown.
            if(string.IsNullOrEmpty(OwnerID)) {
                //お客さま認証（新規登録なので、見せてくれと言っても見せられるものがない）
                var dialog = new OwnerCtxInputDialog();
                OwnerAction = OwnerAuthAction.Save;
                dialog.DataContext = this;
                dialog.ShowDialog();
                if(dialog.DialogResult != null && dialog.DialogResult == true) {
                    return true;
                }
                return false;
            } else {
                //すでにアカウントが登録されているので、以下自動化のため、表示せず正常処理
                return true;
            }
        }

        //アカウントの保存
        private bool SetAccountDA(IUserAccount account) {
            try {
                // Any exception from the data layer is reported as false instead of being thrown.
                return _accountDA.Set(account);
            } catch(Exception) {
                //アカウントの保存に失敗
                return false;
            }
        }
        //アカウントの削除
        private bool DeleteAccountDA(IUserAccount account) {
            try {
                return _accountDA.Delete(account.ID);
            } catch(Exception) {
                //アカウントの削除に失敗
                return false;
            }
        }

        //お客様ID
        public string OwnerID {
            // Both owner setters first make sure a context exists, then write into it only when it
            // is a StorageOwnerAuthCtx; for any other implementation the value is dropped. Nothing
            // is persisted until SaveOwnerAuthCtx runs.
            set {
                InitOwnerCtx();
                StorageOwnerAuthCtx localctx = ownerCtx as StorageOwnerAuthCtx;
                if(localctx != null) {
                    localctx.OwnerName = value;
                }
            }
            get {
                if(ownerCtx == null) {
                    this.ownerCtx = LoadOwnerAuthCtx();
                    if(ownerCtx == null) {
                        ownerCtx = new StorageOwnerAuthCtx();
                    }
                }
                return ownerCtx.OwnerName;
            }
        }
        //お客様パスワード
        public string OwnerPassword {
            set {
                InitOwnerCtx();
                var localctx = ownerCtx as StorageOwnerAuthCtx;
                if(localctx != null) {
                    localctx.Password = value;
                }
            }
            get {
                InitOwnerCtx();
                return ownerCtx.Password;
            }
        }

        private void InitOwnerCtx() {
            if(ownerCtx == null) {
                ownerCtx = LoadOwnerAuthCtx();
                if(ownerCtx == null) {
                    ownerCtx = new StorageOwnerAuthCtx();
                }
            }
        }

        /// <summary>
        /// オーナー認証のアクション
        /// </summary>
        public OwnerAuthAction OwnerAction {
            get;
            set;
        }

        /// <summary>
        /// オーナー認証のアクション
        /// </summary>
        public bool DoOwnerAuthAction() {
            // Save persists the credentials after a connection check. Login compares the password
            // and then tests the connection. Any other action returns true without doing anything.
            switch(this.OwnerAction) {
            case OwnerAuthAction.Save:
                //保存処理
                return this.SaveOwnerAuthCtx(true);
            // password0 holds the stored owner password that OwnerLoginCheck captured before
            // clearing OwnerPassword, so the value now in OwnerPassword must equal it. If
            // password0 is empty, as on an instance where OwnerLoginCheck never ran, the
            // comparison is skipped and the connection test alone decides.
            case OwnerAuthAction.Login:
                //認証（接続テスト）
                if(!string.IsNullOrEmpty(this.password0)) {
                    if(this.password0 != this.OwnerPassword) {
                        MessageBox.Show("パスワードが違います。");
                        return false;
                    }
                }
                string err = string.Empty;
                if(!this.ConnectTest(out err)) {
                    MessageBox.Show("接続テストに失敗しました。\n" + err);
                    return false;
                }
                return true;
            }
            return true;
        }

        private string password0 = string.Empty;

        /// <summary>
        /// お客様認証ファイルの保存
        /// </summary>
        public bool SaveOwnerAuthCtx(bool isConnectCheck) {
            // The server is contacted only when isConnectCheck is true. After a failed test the
            // user is asked Yes/No; Yes falls through and saves anyway.
            string err = string.Empty;
            //接続テスト
            if(isConnectCheck && !ConnectTest(out err)) {
                //接続テスト失敗したので、エラーメッセージ出して保存しない場合は、処理終了
                if(MessageBox.Show("接続テストに失敗しましたが、登録しますか？", "確認", MessageBoxButton.YesNo) == MessageBoxResult.No) {
                    return false;
                }
            }

            // A fresh context is built from the current OwnerID and OwnerPassword, so only those
            // two values are written, and the result is whatever SaveOwner reports.
            var ddd = new StorageOwnerAuthCtx();
            ddd.OwnerName = this.OwnerID;
            ddd.Password = this.OwnerPassword;
            using(var auth = new SecuredAuth()) {
                return auth.SaveOwner(ddd);
            }
        }
        /// <summary>
        /// お客様認証ファイルの読み込み
        /// </summary>
        public IStorageOwnerAuthCtx LoadOwnerAuthCtx() {
            using(var auth = new SecuredAuth()) {
                var ctx = auth.LoadOwner();
                return ctx;
            }
        }

        /// <summary>
        /// アカウント認証ファイルの保存
        /// </summary>
        private bool SaveKinko(IUserAccount account) {
            // Stores the account's password under its ID with an empty owner name. LoadPassword
            // and AccountCache.Load read this same entry back by ID.
            using(var auth = new SecuredAuth()) {
                var accountctx = new StorageOwnerAuthCtx();
                accountctx.OwnerName = string.Empty;
                accountctx.UserName = account.ID;
                accountctx.Password = account.Password;


                return auth.SaveAccount(account.ID, accountctx);
            }
        }

        /// <summary>
        /// アカウント認証ファイルの読み込み
        /// </summary>
        private bool LoadPassword(IUserAccount account) {
            if(account != null) {
                IStorageOwnerAuthCtx ctx = null;
                using(var auth = new SecuredAuth()) {
                    ctx = auth.LoadAccount(account.ID);
                }

                // With no stored entry, account.Password is left untouched and the result is
                // false.
                if(ctx != null) {
                    account.Password = ctx.Password;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// IDリストを作成
        /// </summary>
        public string[] IDs {
            get {
                // The map is built once on first access and then reused, so accounts loaded by a
                // later Init are not added. Duplicate IDs collapse into one entry, and the last
                // one wins.
                if(idmap == null) {
                    idmap = new Dictionary<string, IUserAccount>();
                    if(accountList != null) {
                        foreach(var user in accountList) {
                            idmap[user.ID] = user;
                        }
                    }
                }
                return idmap.Keys.ToArray();
            }
        }

        /// <summary>
        /// 入力パスワードの保持と変更通知
        /// </summary>
        private string password1 = string.Empty;
        public string Password1 {
            set {
                password1 = value;
                // Raises change notification so that views bound to Password1 pick up a value
                // pushed in by IsSavePassword.
                this.OnPropertyChanged("Password1");
            }
            get {
                return password1;
            }
        }

        /// <summary>
        /// 認証チェック
        /// </summary>
        public IUserAccount CheckLogon(string id, string password) {
            // Reads idmap directly, so IDs must have been read first to build it. The account is
            // returned only on an exact, case-sensitive password match; otherwise the result is
            // null.
            if(idmap.Keys.Contains(id)) {
                if(idmap[id].Password == password) {
                    return idmap[id];
                }
            }
            return null;
        }

        /// <summary>
        /// 初期管理会員登録
        /// </summary>
        public IUserAccount CreateAdminAccount() {
            // The new account gets the admin role before the dialog opens. On OK it is written to
            // AccountDA, and only if that succeeds is its password written to secured storage.
            // Cancelling the dialog or a failed write returns null.
            var account = _accountDA.Create();
            account.Authority.AddRole(AuthorityMember.ROLE_ADMIN);
            AccountInputDialog dialog = new AccountInputDialog();
            dialog.DataContext = new UserAccountVM(this, account);
            dialog.ShowDialog();
            if(dialog.DialogResult != null && dialog.DialogResult == true) {
                if(SetAccountDA(account)) {
                    SaveKinko(account);
                    return account;
                }
            }
            return null;
        }

        /// <summary>
        /// アカウントチェック
        /// </summary>
        public bool Validate(IUserAccount account, out string err) {
            // IDs comes from accountList, which only Init fills. A manager that was never
            // initialised sees no IDs, so only AccountValidateUtil's rules apply.
            err = string.Empty;

            //同じIDがすでに存在する
            foreach(var id in this.IDs) {
                if(id == account.ID) {
                    err = "同じIDが存在します";
                    return false;
                }
            }

            string error = string.Empty;

            //アカウントに不正がないか
            var util = new AccountValidateUtil();
            var ret = util.Validate(account, out error);

            if(!ret) {
                err = error;
            }
            return ret;
        }

        /// <summary>
        /// ログイン前に値を保存する
        /// </summary>
        public void SaveCacheObject() {
            // The cache file is written only if the selected ID or the remember-password flag
            // changed since it was loaded.
            cacheObj.Save();
        }

        /// <summary>
        /// キャッシュ用ラッパー
        /// </summary>
        public class AccountCache {
            private bool oldFlag;
            private string oldID = string.Empty;
            public string ID { get; set; }
            public string PW { get; set; }
            public bool IsCachePW { get; set; }

            private string CACHE_path = "";

            /// <summary>
            /// Keeps the last selected login ID and the remember-password flag as XML under the
            /// temp folder. The password itself is not written to that file; it is reloaded from
            /// secured storage by ID. Loading happens here, so ID, PW and IsCachePW are set as soon
            /// as the object exists.
            /// </summary>
            public AccountCache() {
                CACHE_path = System.IO.Path.Combine(System.IO.Path.GetTempPath(),"Legal\\LTApps\\AccountCache.xml");
                this.Load();
            }

            private void Load() {
                var id = string.Empty;
                var pw = string.Empty;
                bool flag = false;

                var doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                if(System.IO.File.Exists(CACHE_path)) {
                    // Without a file the document stays empty, every lookup returns null, and the
                    // defaults are kept: empty ID, empty password and a false flag.
                    doc.Load(CACHE_path);
                }

                var node = doc.SelectSingleNode("//selectedID");
                if(node != null && !string.IsNullOrEmpty(node.InnerText)) {
                    id = node.InnerText;
                }

                node = doc.SelectSingleNode("//isLoadPassword");
                if(node != null && !string.IsNullOrEmpty(node.InnerText)) {
                    // Any text beginning with T or t counts as true. The "True" that Save writes
                    // therefore reads back as true, and "False" reads back as false.
                    flag = node.InnerText.StartsWith("T", StringComparison.OrdinalIgnoreCase);
                }
                // The password is fetched from secured storage only when the flag is set; if there
                // is no stored entry, PW stays empty.
                if(flag) {
                    IStorageOwnerAuthCtx ctx = null;
                    using(var auth = new SecuredAuth()) {
                        ctx = auth.LoadAccount(id);
                    }
                    if(ctx != null) {
                        pw = ctx.Password;
                    }
                }

                ID = id;
                PW = pw;
                IsCachePW = flag;

                oldID = id;
                oldFlag = flag;
            }

            public void Save() {
                // Writing is skipped when neither value differs from what Load found. For example,
                // loading ID "a" with the flag false and saving without changes writes nothing.
                if(this.ID != oldID || this.IsCachePW != oldFlag) {
                    var doc = new System.Xml.XmlDocument();
                    var root = doc.CreateElement("LoginCache");
                    var data = doc.CreateElement("Data");
                    System.Xml.XmlNode elm;
                    elm = doc.CreateElement("selectedID");
                    elm.InnerText = this.ID;
                    data.AppendChild(elm);

                    elm = doc.CreateElement("isLoadPassword");
                    elm.InnerText = this.IsCachePW.ToString();
                    data.AppendChild(elm);

                    root.AppendChild(data);
                    doc.AppendChild(root);

                    // The Legal\LTApps folder is created if missing, and the file is deleted
                    // before saving.
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(CACHE_path));
                    if(System.IO.File.Exists(CACHE_path)) {
                        System.IO.File.Delete(CACHE_path);
                    }
                    doc.Save(CACHE_path);
                }
            }
        }

        /// <summary>
        /// Created together with the view model, so the cache file is read every time an
        /// AccountManagerVM is constructed.
        /// </summary>
        private AccountCache cacheObj = new AccountCache();
        public string Cache_ID {
            get {
                return this.cacheObj.ID;
            }
            set {
                this.cacheObj.ID = value;
            }
        }
        public bool IsSavePassword {
            get {
                // Reading this property has a side effect: when the flag is set, the cached
                // password is copied into Password1, which raises a change notification.
                var ret = this.cacheObj.IsCachePW;
                if(ret) {
                    this.Password1 = this.cacheObj.PW;
                }
                return ret;
            }
            set {
                this.cacheObj.IsCachePW = value;
            }
        }

        #region 接続テスト

        private RelayCommand _connectTestCmd;
        public ICommand ConnectTestCmd {
            get {
                if(_connectTestCmd == null) {
                    _connectTestCmd = new RelayCommand(OnConnectTestCmd);
                }
                return _connectTestCmd;
            }
        }

        /// <summary>
        /// 接続チェックコマンド
        /// </summary>
        public void OnConnectTestCmd(object par) {
            string err = string.Empty;
            if(this.ConnectTest(out err)) {
                MessageBox.Show("正しく接続されています。");
            } else {
                //エラーの内容出力
                if(!string.IsNullOrEmpty(err)) {
                    MessageBox.Show("接続テストに失敗しました。\n" + err);
                }
            }
        }

        private bool ConnectTest(out string err) {
            err = string.Empty;
            // Any exception becomes false with its message in err. A plain false from
            // AuthenticateOwner leaves err empty, and in that case OnConnectTestCmd shows no
            // message at all.
            try {
                if(WebClientUtility.AuthenticateOwner(this.OwnerID, this.OwnerPassword)) {
                    return true;
                }
            } catch(Exception ex) {
                err = ex.Message;
            }
            return false;
        }
        #endregion

        #region LCloud用
        /// <summary>
        /// スタッフID に関連するアカウントIDを取得する
        /// </summary>
        public string GetAccountIDByStaff(Guid staff_id) {
            // Format N gives 32 hex digits without hyphens, so StaffID must be stored in that form
            // to match. The list is fetched fresh from AccountDA on every call, the first match
            // wins, and no match returns an empty string.
            string st_id = staff_id.ToString("N");
            foreach(IUserAccount account in this.AccountDA.GetList()) {
                if(account.Extension.StaffID == st_id) {
                    return account.ID;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// ユーザーの接続パスワードを変更
        /// </summary>
        public bool ChangeUserPassword(string account_id, bool isUpload) {
            // The ID box is disabled, and IsValidateNowPwd makes the dialog require the current
            // password.
            var aaccount = _accountDA.Get(account_id);
            AccountInputDialog dialog = new AccountInputDialog();
            dialog.idBox.IsEnabled = false;
            UserAccountVM vm = new UserAccountVM(this, aaccount);
            vm.IsValidateNowPwd = true;
            dialog.DataContext = vm;
            dialog.ShowDialog();

            // Order matters here: SaveKinko runs only after the dialog ends with true. It writes
            // the new password to secured storage only; AccountDA.Set is not called in this path.
            if(dialog.DialogResult != null && dialog.DialogResult == true && SaveKinko(aaccount)) {
                if(isUpload) {
                    // A sync failure shows its message and returns false, even though the new
                    // password has already been stored.
                    try {
                        this.Sync();
                    } catch(Exception ex) {
                        MessageBox.Show(ex.Message);
                        return false;
                    }
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// クラウドに同期
        /// </summary>
        private void Sync() {
            // The progress dialog is disposed by the using block even when a step throws. Each
            // step rethrows with a message naming that step, and ChangeUserPassword displays it.
            using(var dialog = new PleaseWaitProgress("クラウド同期")) {
                dialog.Message = "クラウド同期の実行中...";
                dialog.Status = "クラウドとの接続チェック中。しばらくお待ちください。";
                //お客様認証
                try {
                    // A false result throws inside the try and is caught by the same catch, so
                    // both a false result and an exception end up as one wrapped failure.
                    if(!WebClientUtility.AuthenticateOwner()) {
                        throw new Exception("正しく接続できませんでした。");
                    }
                } catch(Exception ex) {
                    throw new Exception("同期に失敗しました。\n" + ex.Message);
                }

                //担当者同期（担当者処理が先に必要なので。）
                dialog.Status = "担当者同期";
                var progsta = new Sync.Contact.LcStaffSync();
                try {
                    progsta.Sync();
                } catch(Exception ex) {
                    throw new Exception("同期（担当者同期）に失敗しました。\n" + ex.Message);
                }

                //アカウント同期
                dialog.Status = "アカウント同期";
                var progacnt = new Sync.Account.LcAccountSync();
                try {
                    progacnt.Sync();
                } catch(Exception ex) {
                    throw new Exception("同期（アカウント同期）に失敗しました。\n" + ex.Message);
                }
            }

        }
        #endregion

        #region ownerログイン認証

        public bool OwnerLoginCheck() {
            // Without a registered owner ID, the check stops at an information message.
            if(string.IsNullOrEmpty(this.OwnerID)) {
                MessageBox.Show("お客様番号が登録されていません。\nアカウント管理は、お客様番号登録を行った後に行ってください。", "アカウント管理", MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }
            //お客さま認証
            this.OwnerAction = OwnerAuthAction.Login;
            // The stored password is moved into password0 and OwnerPassword is cleared, so
            // OwnerPassword holds only what is entered afterwards. DoOwnerAuthAction then compares
            // that entry with the stored password.
            this.password0 = this.OwnerPassword;
            this.OwnerPassword = string.Empty;
            var dialog = new OwnerCtxInputDialog();
            dialog.Title = "ログイン認証";
            dialog.DataContext = this;
            dialog.ShowDialog();
            if(dialog.DialogResult != null && dialog.DialogResult == true) {
                return true;
            }
            return false;
        }

        public System.Windows.Media.Brush OwnerDialogMessageBackgroundColor {
            get {
                // Login mode uses pink; any other mode uses blue.
                if(this.OwnerAction == OwnerAuthAction.Login) {
                    return Brushes.LightPink;
                } else {
                    return Brushes.LightBlue;
                }
            }
        }
        public string OwnerMessageText {
            get {
                return "サンプル社より配布されているお客様番号(ID)とパスワードを入力してください。";
            }
        }

        public Visibility ConnectCheckVisibility {
            get {
                // The connect-check control is hidden in Login mode, because DoOwnerAuthAction
                // already tests the connection there.
                if(this.OwnerAction == OwnerAuthAction.Login) {
                    return Visibility.Collapsed;
                } else {
                    return Visibility.Visible;
                }
            }
        }

        #endregion
    }
}
