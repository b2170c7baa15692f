/*
 * Collects network credentials for a share path held by the NetworkConnectionVM set as
 * DataContext, and closes with a true DialogResult only once a connection succeeds. The
 * PasswordBox copies its password into the view model when focus leaves it, so Save uses the value
 * entered by then. ConnectNetworkPath tries the full path through NetConnect, then each shorter
 * parent cut off at the last backslash by LeftBefore, until one connects or no backslash remains.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Legal.G2Bridge.Patch.Net
{
    /// <summary>
    /// PasswordInputDialog.xaml の相互動作ロジック
    /// </summary>
    public partial class PasswordInputDialog : Window
    {
        /// <summary>
        /// Set to the box's password on focus and cleared to empty when focus leaves.
        /// </summary>
        private string _passwordValue = string.Empty;

        public PasswordInputDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Windowsバージョンを取得
        /// </summary>
        /// <returns></returns>
        private int GetSystemOSVersion()
        {
            // Stays -1 when the platform is not Win32NT.
            int version = -1;

            OperatingSystem os = System.Environment.OSVersion;
            if (os.Platform == PlatformID.Win32NT)
            {
                // Major times 100 plus minor, so version 6.1 gives 601 and 10.0 gives 1000.
                version = os.Version.Major * 100 + os.Version.Minor;
            }

            return version;
        }

        // 「キャンセル」ボタンクリック時
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // A false DialogResult tells the ShowDialog caller the entry was cancelled.
            this.DialogResult = false;
            this.Close();
        }

        // 「保存」ボタンクリック時
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as NetworkConnectionVM;
            // Without the expected view model there is no path or credentials to connect with, so
            // the dialog closes as not saved.
            if (viewModel == null)
            {
                MessageBox.Show("", "エラー", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.DialogResult = false;
                this.Close();
                return;
            }

            // 接続できなかったらメッセージボックスを表示してウィンドウ閉じないで帰る
            if (!this.ConnectNetworkPath(viewModel.TargetPath, viewModel.UserName, viewModel.Password))
            {
                MessageBox.Show("接続に失敗しました。ユーザー名またはパスワードが違います", "接続エラー", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                // Returning without setting DialogResult keeps the dialog open so the user can
                // correct the entry.
                return;
            }

            this.DialogResult = true;
            this.Close();
        }

        // パスワード入力ボックスにフォーカス時
        private void PasswordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            PasswordBox box = sender as PasswordBox;
            if (box == null)
            {
                return;
            }
            _passwordValue = box.Password;
        }

        // パスワード入力ボックスからフォーカスが外れたとき
        private void PasswordBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // 入力されたパスワードを接続に使うため ViewModel に渡す
            PasswordBox box = sender as PasswordBox;
            var viewModel = this.DataContext as NetworkConnectionVM;
            if (box != null && viewModel != null)
            {
                // The view model only receives the password here, so Save uses the value committed
                // when focus left the box.
                viewModel.Password = box.Password;
            }
            _passwordValue = string.Empty;
        }

        //
        // ネットワークパス接続
        //
        public bool ConnectNetworkPath(string network_path, string username, string password)
        {
            var current_path = network_path;
            var is_error = false;
            // Each pass tries one path and then shortens it, so attempts go from the most specific
            // path toward the server root.
            while (current_path.Contains("\\"))
            {
                // ネットワークパスでなかったら抜ける
                if (!this.isNetworkPath(network_path))
                {
                    break;
                }
                var connector = new NetConnect(current_path, username, password);
                int result = connector.Connect();
                switch (result)
                {
                    // 成功
                    case NetConnect.NO_ERROR:
                        // The first path that connects ends the search with success.
                        return true;
                    // 他の接続に使われています
                    case NetConnect.ERROR_SESSION_CREDENTIAL_CONFLICT:
                        // A credential conflict is recorded but the shorter paths are still tried;
                        // after the loop the method returns true only if such a conflict was seen.
                        is_error = true;
                        break;
                    default:
                        break;
                }
                // For "\\server\share\dir" the passes try "\\server\share\dir", "\\server\share",
                // "\\server", then "\", after which the path becomes empty and the loop ends.
                current_path = PasswordInputDialog.LeftBefore(current_path, "\\", true);
            }
            return is_error;
        }

        public static string LeftBefore(string source, string delimiter, bool reverse)
        {
            // Null or empty input gives an empty string instead of throwing.
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }

            var index = -1;

            if (reverse)
            {
                index = source.LastIndexOf(delimiter);
            }
            else
            {
                index = source.IndexOf(delimiter);
            }

            if (index < 0)
            {
                // With no delimiter the whole source is returned unchanged.
                return source;
            }
            if (index == 0)
            {
                // A delimiter at the very start leaves nothing before it, so "\" gives an empty
                // string.
                return string.Empty;
            }

            return source.Substring(0, index);
        }

        //
        // ネットワークパスかを確認(ちゃんと整形されているかはやらないかも？)
        //
        private bool isNetworkPath(string fullpath)
        {
            // Null or empty paths are never treated as network paths.
            if (string.IsNullOrEmpty(fullpath))
            {
                return false;
            }

            var regex = new Regex("\\\\*");
            var matcher = regex.Match(fullpath);
            return matcher.Success;
        }
    }
}
