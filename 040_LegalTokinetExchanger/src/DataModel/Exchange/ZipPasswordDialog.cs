/*
 * WPF dialogs and a shared view model for entering a ZIP password, either when creating an output
 * ZIP or when extracting a protected one. ZipPasswordVM holds two password entries and one flag
 * exposed as two opposite properties. UnZipPasswordDummy repeatedly shows UnzipPasswordDialog over
 * the same view model and tries each entered password with ZipWorkDirTransaction.ExtractZip until
 * extraction succeeds or the user cancels. CreateZipWithPasswordDialog checks the entries before
 * closing with a positive result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using JalsaLia.UI.Core.Util;
using System.Windows.Input;
using JalsaLia.Util.Zip;
using System.Security.Cryptography;
using JalsaLia.Util.Logging;

namespace Legal.Tokinet.Exchanger.DataModel.Exchange
{
    internal class ZipPasswordVM : VMBase
    {
        /// <summary>
        /// One flag backs both IsInputPassword and IsUnInputPassword, so setting either one flips
        /// the other.
        /// </summary>
        private bool _IsPasswordChecked = false;
        private string _Password1 = string.Empty;
        public string Password1
        {
            get { return _Password1; }
            set { _Password1 = value; }
        }

        private string _Password2 = string.Empty;
        public string Password2
        {
            get { return _Password2; }
            set { _Password2 = value; }
        }

        public bool IsEditable { get; set; }


        public bool IsInputPassword
        {
            get { return this._IsPasswordChecked; }
            set
            {
                this._IsPasswordChecked = value;
                // Both properties are announced so that bindings to either one refresh.
                OnPropertyChanged("IsInputPassword");
                OnPropertyChanged("IsUnInputPassword");
            }
        }

        public bool IsUnInputPassword
        {
            get { return !this._IsPasswordChecked; }
            set
            {
                this._IsPasswordChecked = !value;
                OnPropertyChanged("IsInputPassword");
                OnPropertyChanged("IsUnInputPassword");
            }
        }

        private RelayCommand _OnChangePassword;
        public ICommand OnChangePassword
        {
            get
            {
                if (_OnChangePassword == null)
                {
                    _OnChangePassword = new RelayCommand(new Action<object>(OnChangePasswordExecuted));
                }
                return _OnChangePassword;
            }
        }

        /// <summary>
        /// The parameter is read as a boolean string ("True" or "False", any case); anything else,
        /// including a non-string, leaves editing off. Turning editing off clears both passwords.
        /// Change events are raised by hand because the Password1, Password2 and IsEditable setters
        /// raise none.
        /// </summary>
        private void OnChangePasswordExecuted(object sender)
        {
            var key = sender as string;
            var editable = false;
            try
            {
                editable = Convert.ToBoolean(key);
            }
            catch { }
            if (!editable)
            {
                Password1 = string.Empty;
                Password2 = string.Empty;
            }
            IsEditable = editable;
            OnPropertyChanged("IsEditable");
            OnPropertyChanged("Password1");
            OnPropertyChanged("Password2");
        }
    }

    /// <summary>
    /// ZIPパスワード入力のみ
    /// </summary>
    /// <remarks>
    /// パスワードを利用するという文字列を設定する場合利用してください。
    /// </remarks>
    public partial class UnZipPasswordDummy : Window
    {
        public UnZipPasswordDummy()
        {
            InitializeComponent();
        }

        public ZipWorkDirTransaction ZipWkdir { get; set; }

        public string SrcZipPath { get; set; }

        public string DstZipPath { get; set; }

        /// <summary>
        /// Needs DataContext to be a ZipPasswordVM, with ZipWkdir and SrcZipPath set before the
        /// window is shown.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var flag = false;
            while (true)
            {
                var dlg = new UnzipPasswordDialog();
                dlg.DataContext = this.DataContext;
                dlg.ShowDialog();
                // Closing or cancelling the inner dialog ends the loop, leaving the result false.
                if (dlg.DialogResult == null)
                {
                    break;
                }
                if (!dlg.DialogResult.Value)
                {
                    break;
                }
                var vm = this.DataContext as ZipPasswordVM;
                var pwd1 = vm.Password1;
                try
                {
                    // On success DstZipPath is the extracted folder inside ZipWkdir, or empty if
                    // SrcZipPath does not exist.
                    DstZipPath = ZipWkdir.ExtractZip(SrcZipPath, pwd1);
                    flag = true;
                    break;
                }
                catch (ZipUtil.MyBadPasswordException)
                {
                    // Only a wrong password leads to a retry; any other exception leaves the
                    // handler.
                    MessageBox.Show("パスワードが違います。", "パスワード入力", MessageBoxButton.OK, MessageBoxImage.Error);
                    vm.Password1 = string.Empty;
                    continue;
                }
            }
            // Setting DialogResult closes this window and reports the outcome to the ShowDialog
            // caller.
            this.DialogResult = flag;
        }

    }

    /// <summary>
    /// 出力ZIPパスワード入力ダイアログ
    /// </summary>
    public partial class CreateZipWithPasswordDialog : Window
    {
        public CreateZipWithPasswordDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ZipPasswordVM;
            if (vm == null)
            {
                return;
            }
            var s = string.Empty;
            // With the password option checked, Password1 must be non-empty and equal Password2;
            // otherwise a message is shown and the dialog stays open. With it unchecked, the
            // dialog closes with true whatever the entries are.
            if (pwdY.IsChecked == true)
            {
                if (string.IsNullOrEmpty(vm.Password1))
                {
                    s = "少なくとも１つ以上の文字を入力してください。";
                }
                else if (vm.Password1 == vm.Password2)
                {
                    DialogResult = true;
                    this.Close();
                }
                else
                {
                    s = "パスワードが一致しません。";

                }
                if (!string.IsNullOrEmpty(s))
                {
                    MessageBox.Show(s, "外部出力");
                }
            }
            else
            {
                DialogResult = true;
                this.Close();
            }
        }
    }

    /// <summary>
    /// ZIPパスワード入力ダイアログ
    /// </summary>
    public partial class UnzipPasswordDialog : Window,IDisposable
    {
        ~UnzipPasswordDialog()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {

        }

        protected virtual void OnSetPassword()
        {
            ZipPasswordVM vm = DataContext as ZipPasswordVM;
        }

        public UnzipPasswordDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            pwdBox.Focus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal dialog; UnZipPasswordDummy then reads
            // Password1 from the shared view model.
            DialogResult = true;
        }

    }
}
