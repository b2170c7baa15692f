using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.Tokinet.DataModel;
using JalsaLia.UI.Core.Tools;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Legal.TJSNavigator.UserConfig.UI
{
    /// <summary>
    /// PasswordConfigDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class PasswordConfigDialog : Window
    {
        public PasswordConfigDialog()
        {
            InitializeComponent();
        }
    }
    /// <summary>
    /// Edits the given TkjPasswordConfig in place. The admin password change is held here and
    /// stored only on OK.
    /// </summary>
    internal class PasswordConfigVM : VMBase
    {
        public PasswordConfigVM(TkjPasswordConfig config)
        {
            _config = config;
        }

        private TkjPasswordConfig _config = null;
        public TkjPasswordConfig Config
        {
            get
            {
                return _config;
            }
        }
        List<ComboItemVM<PasswordChangeMode>> _passwordModeList = null;
        public List<ComboItemVM<PasswordChangeMode>> PasswordModeList
        {
            get
            {
                if (_passwordModeList == null)
                {
                    _passwordModeList = new List<ComboItemVM<PasswordChangeMode>>();
                    _passwordModeList.Add(new ComboItemVM<PasswordChangeMode>() { Title = "手動更新", Mode = PasswordChangeMode.Handle });
                    _passwordModeList.Add(new ComboItemVM<PasswordChangeMode>() { Title = "自動アラート表示", Mode = PasswordChangeMode.Alert });
                    _passwordModeList.Add(new ComboItemVM<PasswordChangeMode>() { Title = "自動パスワード更新", Mode = PasswordChangeMode.Auto });
                }
                return _passwordModeList;
            }
        }

        public ComboItemVM<PasswordChangeMode> SelectedPasswordMode
        {
            get
            {
                foreach (var item in this.PasswordModeList)
                {
                    if ( item.Mode == _config.Mode )
                        return item;
                }
                return null;
            }
            set
            {
                _config.Mode = value.Mode;

                // The history choice is shown only in Handle mode, so other modes reset it to
                // saving history.
                if (_config.Mode != PasswordChangeMode.Handle)
                {
                    _config.NotSaveRireki = false;
                }

                OnPropertyChanged("SelectedPasswordMode");
                OnPropertyChanged("RirekiVisibility");
                OnPropertyChanged("SpanVisibility");
   
            }
        }

        /// <summary>
        /// Rebuilt on every read, with the application name taken from LglTopicsService.
        /// </summary>
        public string GuideMessase
        {
            get
            {
                string kotei = LglTopicsService.Instance.AppName;
                StringBuilder sb = new StringBuilder();
                sb.Append( "パスワード管理について" ).AppendLine();


                sb.Append("[手動更新]").AppendLine().Append( "　ユーザー様が更新期限を判断し、手動でパスワードを更新します。" ).AppendLine();
                sb.Append("[自動アラート表示]").AppendLine().Append("　").Append( kotei ).Append("が更新期限を管理し、期限が来るとアラートが表示されます。" ).AppendLine();
                sb.Append("[自動パスワード更新]").AppendLine().Append("　").Append( kotei ).Append("が更新期限を管理し、期限が来ると自動的にパスワードを変更します。").AppendLine().Append("　※システム管理者の登録が必要です。").AppendLine().Append("　※利用者ID毎に４つのパスワードを設定してください。");

                return sb.ToString();
            }
        }

        List<ComboItemVM<bool>> _rirekiModeList = null;
        public List<ComboItemVM<bool>> RirekiModeList
        {
            get
            {
                if (_rirekiModeList == null)
                {
                    _rirekiModeList = new List<ComboItemVM<bool>>();
                    // Mode is the NotSaveRireki flag, so false means the changed password is saved
                    // to history.
                    _rirekiModeList.Add(new ComboItemVM<bool>(){Title = "変更したパスワードを履歴に保存する", Mode = false});
                    _rirekiModeList.Add(new ComboItemVM<bool>() { Title = "変更したパスワードを履歴に保存しない", Mode = true});
                }
                return _rirekiModeList;
            }
        }
        public ComboItemVM<bool> SelectedRirekiMode
        {
            get
            {
                foreach (var item in this.RirekiModeList)
                {
                    // Both bool values are listed, so a matching item is always found.
                    if (item.Mode == _config.NotSaveRireki)
                        return item;
                }
                return null;
            }
            set
            {
                _config.NotSaveRireki = value.Mode;

                OnPropertyChanged("SelectedRirekiMode");
            }
        }


        /// <summary>
        /// The history row and the span row are never visible together. History shows only in
        /// Handle mode, span only in the other modes.
        /// </summary>
        public System.Windows.Visibility RirekiVisibility
        {
            get
            {
                if ( _config.Mode == PasswordChangeMode.Handle )
                    return System.Windows.Visibility.Visible;
                return System.Windows.Visibility.Collapsed;
            }
        }

        public string Span
        {
            get
            {
                return _config.Span.ToString();
            }
            set
            {
                // The text box edits Span as a string. The stored value is an int.
                _config.Span = CastUtility.ToInt( value );
                OnPropertyChanged( "Span" );
            }
        }

        public System.Windows.Visibility SpanVisibility
        {
            get
            {
                if (_config.Mode != PasswordChangeMode.Handle)
                    return System.Windows.Visibility.Visible;
                return System.Windows.Visibility.Collapsed;
            }
        }

        public string AdminPasswordMessage
        {
            get
            {
                if (IsUsingAdminPassword)
                {
                    return "設定済み";
                }
                else
                {
                    return "未設定";
                }
            }
        }

        bool _isChangedAdminPassword = false;
        string _changedAdminPasswordHash = string.Empty;

        /// <summary>
        /// Once the admin password has been edited in this dialog, the pending hash decides, and an
        /// empty one means removal. Otherwise the stored state decides.
        /// </summary>
        private bool IsUsingAdminPassword
        {
            get
            {
                if ( _isChangedAdminPassword == true )
                {
                    if (!string.IsNullOrEmpty(_changedAdminPasswordHash))
                    {
                        // ハッシュが登録されていれば使用中
                        return true;
                    }
                }
                else
                {
                    if (AdminAuthService.Instance.IsUsing == true)
                        return true;
                }
                return false;
            }
        }

        private ICommand _adminSettingCmd = null;

        public ICommand AdminSettingCmd
        {
            get
            {
                if (_adminSettingCmd == null)
                {
                    _adminSettingCmd = new RelayCommand( ( (p) => OnAdminSettingCmd(p) ) );
                }
                return _adminSettingCmd;
            }
        }

        /// <summary>
        /// Opens the edit tool with the pending or stored hash. A result is kept as pending and
        /// stored only by OnOkCmd.
        /// </summary>
        private void OnAdminSettingCmd(object parameter)
        {

            string adminHash = GetAdminPasswordHash();

            // パスワード設定ダイアログにパスワードが入っているハッシュ文字を渡してやる
            PasswordToolCtx context = new PasswordToolCtx( EnumPasswordType.Simple, adminHash );
            context.Tilte = "システム管理者設定";
            if (string.IsNullOrEmpty( adminHash ) )
            {
                context.Message = "システム管理者パスワードを設定してください。\r\n（設定したパスワードで、各利用者情報の編集ができます。）";
            }
            else
            {
                context.Message = "システム管理者パスワードを変更する場合は、新しいパスワードを入力してください。";
            }
            context.CreateHashString = new CreateHashStringCallback(AdminAuthService.CreateHashString);
            PasswordToolResult result = PasswordTools.ShowEditTool(context);
            if (result.Status)
            {
                // Lets queued UI work run after the tool closes, before the message box appears.
                DispatcherHelper.DoEvents();

                // パスワードが設定された
                _isChangedAdminPassword = true;
                _changedAdminPasswordHash = result.Password;

                string msg = "システム管理者パスワードを登録しました。";
                if ( string.IsNullOrEmpty(result.Password) )
                {
                    // No password before and none now. The labels would read the same, so nothing
                    // is announced or refreshed.
                    if (string.IsNullOrEmpty(adminHash) )
                    {
                        // パスワード長がゼロで、すでにゼロであるなら処理不要
                        return;
                    }

                    msg = "システム管理者パスワードを破棄しました。";
                }

                MessageBox.Show(msg, "システム管理者設定");
                

            }

            OnPropertyChanged( "AdminPasswordMessage" );
            OnPropertyChanged( "GuideMessase" );

        }

        /// <summary>
        /// The pending hash takes precedence over the stored one, even when it is empty.
        /// </summary>
        private string GetAdminPasswordHash()
        {
            string adminHash = string.Empty;

            // システム管理者パスワードハッシュ文字を取得
            if (_isChangedAdminPassword)
            {
                adminHash = _changedAdminPasswordHash;
            }
            else
            {
                adminHash = AdminAuthService.Instance.GetPasswordHash();
            }
            return adminHash;
        }

        private RelayCommand _okCmd = null;
        public ICommand OkCmd
        {
            get
            {
                if (_okCmd == null)
                {
                    _okCmd = new RelayCommand(new Action<object>(OnOkCmd));
                }
                return _okCmd;
            }
        }

        /// <summary>
        /// Order matters. Auto mode first requires an admin password, offering to register one. It
        /// then confirms it unless it was registered just now. Only after that is the pending hash
        /// stored and the window closed. Any cancellation returns with the window open and no hash
        /// stored.
        /// </summary>
        void OnOkCmd(object par)
        {
            // The window arrives through CommandParameter, bound to the ancestor Window in XAML.
            Window win = par as Window;

            // パスワード変更モードが自動変更なら処理を行う
            var sel = this.SelectedPasswordMode;
 
            if ( sel != null && sel.Mode == PasswordChangeMode.Auto )
            {
                // 自動パスワード更新のときは、システム管理者の既存確認
                bool isCheckAdmin = true;
                // Declining registration, or closing the registration tool without setting a
                // password, ends here.
                if (!this.IsUsingAdminPassword)
                {
                    if (MessageBox.Show("[" + sel.Title +"]を指定する場合は、システム管理者の登録が必要です。\r\nシステム管理者を登録しますか？", "データチェック", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    {
                        // 否定なので何もしないで終了する
                        return;
                    }
                    // システム管理者パスワードを設定する
                    OnAdminSettingCmd(null);

                    // 設定されていれば、もう一度パスワード確認する必要がない
                    if (this.IsUsingAdminPassword)
                        isCheckAdmin = false;
                    else
                    {
                        // 登録しなかったので終了する
                        return;
                    }
                }

                

                // A password registered just now counts as confirmed, so the prompt is skipped.
                if (isCheckAdmin)
                {
                    // 登録していても、更新前にパスワード確認する
                    string adminHash = GetAdminPasswordHash();

                    // パスワード設定ダイアログにパスワードが入っているハッシュ文字を渡してやる
                    PasswordToolCtx context = new PasswordToolCtx( EnumPasswordType.Simple, adminHash );
                    context.Tilte = "システム管理者確認";
                    context.Message = "管理者パスワードを入力してください。";
                    context.CreateHashString = new CreateHashStringCallback(AdminAuthService.CreateHashString);
                    PasswordToolResult result = PasswordTools.ShowAuthTool(context);
                    if (!result.Status)
                    {
                        // 管理者確認のキャンセルなので、何もしないで終了する
                        DispatcherHelper.DoEvents();
                        return;
                    }
                }
            }

            try
            {
                // パスワードが変更されていれば適用する
                if (this._isChangedAdminPassword)
                {
                    // The only place the admin hash is stored. Cancelling the dialog discards an
                    // edited admin password.
                    Legal.G2Bridge.G2ENV.AdminAuthService.Instance.SetPasswordHash(this._changedAdminPasswordHash);
                }
            }
            catch
            {
                MessageBox.Show("管理者パスワードの変更に失敗しました");
                return;
    
            }

            try
            {
                // Setting DialogResult throws when the window was not shown with ShowDialog. The
                // catch lets Close still run.
                win.DialogResult = true;
            }
            catch
            {

            }
            win.Close();
        }

        /// <summary>
        /// Pairs a display title with its value. The combo boxes show Title through
        /// DisplayMemberPath.
        /// </summary>
        public class ComboItemVM<T>
        {
            public string Title
            {
                get;
                set;
            }

            public T Mode
            {
                get;
                set;
            }
        }
    }
}
