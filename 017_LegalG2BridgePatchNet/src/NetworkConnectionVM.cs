/*
 * Bindable connection details. TargetPath and UserName raise PropertyChanged on every assignment,
 * even when the value is unchanged. Password is a plain property and raises no notification.
 */
using System.ComponentModel;

namespace Legal.G2Bridge.Patch.Net
{
    /// <summary>
    /// PasswordInputDialog の DataContext：接続先のネットワークパスと資格情報。
    /// </summary>
    public class NetworkConnectionVM : INotifyPropertyChanged
    {
        /// <summary>
        /// Both fields start as empty strings rather than null, so bound text boxes start blank.
        /// </summary>
        private string _targetPath = string.Empty;
        private string _userName = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>接続先のネットワークパス</summary>
        public string TargetPath
        {
            get { return _targetPath; }
            set { _targetPath = value; OnPropertyChanged("TargetPath"); }
        }

        /// <summary>ユーザー名</summary>
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; OnPropertyChanged("UserName"); }
        }

        /// <summary>パスワード</summary>
        public string Password { get; set; }

        private void OnPropertyChanged(string name)
        {
            // Copying the handler first keeps a concurrent unsubscribe from nulling it between the
            // check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
