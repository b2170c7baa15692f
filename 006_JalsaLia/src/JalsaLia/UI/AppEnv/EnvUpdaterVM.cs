/*
 * ViewModel for the update window. It builds the prompt text from an EnvCheckResult, runs
 * EnvUpdater.UpdateEnv on a BackgroundWorker when InstallCmd fires, and mirrors each
 * EnvUpdateEvent into Status and Message for binding. While the worker runs, OnEnvUpdate is
 * subscribed to the updater. The completion handler removes it and turns any exception from the
 * update into a FinishedFail status carrying the exception text. RestartWindowsCmd and CloseCmd
 * close the window passed as the command parameter, or the last one seen.
 */
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows;

using JalsaLia.UI.Core.Util;
using JalsaLia.Core.AppEnv;
using System.Windows.Input;

namespace JalsaLia.UI.AppEnv
{
    /// <summary>
    /// 環境更新用のViewModel
    /// </summary>
    public class EnvUpdaterVM : VMBase
    {
        private EnvUpdater _updater;
        private string _message = string.Empty;
        private EnvUpdateEventType _status;
        private bool _isActing;
        /// <summary>
        /// Last Window received as a command parameter; the close and restart commands fall back to
        /// it when their parameter is not a Window.
        /// </summary>
        private Window _window;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="updater"></param>
        /// <param name="result"></param>
        public EnvUpdaterVM(EnvUpdater updater, EnvCheckResult result)
        {
            _updater = updater;
            CheckResult = result;
            // Otherwise the message lists each missing entry's Title, one per line, between a
            // header line and a closing question.
            if (result.Status)
            {
                Message = "アプリケーションを実行できる環境です。";
            }
            else
            {
                StringBuilder sb = new StringBuilder("アプリケーションの実行には下記のライブラリが必要です。\r\n\r\n");
                foreach (DotnetEnv env in result.TargetEnvs)
                {
                    sb.Append(env.Title).AppendLine();
                }
                sb.AppendLine().Append("インストールしますか？");
                Message = sb.ToString();
            }
        }

        /// <summary>
        /// メッセージを取得または設定する
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        /// <summary>
        /// ステータスを取得または設定する
        /// </summary>
        public EnvUpdateEventType Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// 更新処理中かどうかを取得または設定する
        /// </summary>
        public bool IsActing
        {
            get
            {
                return _isActing;
            }
            set
            {
                _isActing = value;
                this.OnPropertyChanged("IsActing");
            }
        }

        /// <summary>
        /// 環境チェックの結果を取得する
        /// </summary>
        public EnvCheckResult CheckResult
        {
            get;
            private set;
        }

        private RelayCommand _installCmd;
        /// <summary>
        /// インストール開始コマンドを取得する
        /// </summary>
        public ICommand InstallCmd
        {
            get
            {
                if (_installCmd == null)
                {
                    // Created once and cached, so bindings always see the same command instance.
                    _installCmd = new RelayCommand((par) => OnInstallCmd(par));
                }
                return _installCmd;
            }
        }

        /// <summary>
        /// インストール開始コマンドを実行する
        /// </summary>
        /// <param name="par"></param>
        private void OnInstallCmd(object par)
        {
            Window w = par as Window;
            if (w != null)
            {
                _window = w;
            }
            // A new worker is created per click. UpdateEnv runs in DoWork, so the UI thread stays
            // free while installers download and run.
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += DoUpdate;
            bw.RunWorkerCompleted += DoUpdateCompleted;
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// インストール処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoUpdate(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread, so events raised synchronously by UpdateEnv reach
            // OnEnvUpdate on that thread as well.
            IsActing = true;
            // Subscribed for each run and removed in DoUpdateCompleted, so repeated installs do
            // not stack handlers.
            _updater.EnvUpdateEvent += OnEnvUpdate;
            _updater.UpdateEnv(CheckResult);
        }
        
        /// <summary>
        /// インストール完了時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoUpdateCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _updater.EnvUpdateEvent -= OnEnvUpdate;
            IsActing = false;
           
            // Exceptions from UpdateEnv, such as the duplicate-run or interrupted-install ones,
            // arrive here and replace the last event message.
            if (e.Error != null)
            {
                Message = e.Error.Message;
                Status = EnvUpdateEventType.FinishedFail;
            }
            else
            {
                switch (Status)
                {
                    case EnvUpdateEventType.FinishedSucess:
                        break;
                    case EnvUpdateEventType.FinishedFail:
                        break;
                    case EnvUpdateEventType.FinishedNeedRestart:
                        break;
                }
            }
        }

        /// <summary>
        /// 更新処理中のイベント発生時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEnvUpdate(object sender, EnvUpdateEventArgs e)
        {
            // The last event received before completion decides the final Status, for example
            // FinishedNeedRestart.
            Status = e.EventType;
            Message = e.Messaage;
        }

        private RelayCommand _restartWindowsCmd;
        /// <summary>
        /// 再起動コマンドを取得する
        /// </summary>
        public ICommand RestartWindowsCmd
        {
            get
            {
                if (_restartWindowsCmd == null)
                {
                    _restartWindowsCmd = new RelayCommand((par) => OnRestartWindowsCmd(par));
                }
                return _restartWindowsCmd;
            }
        }

        /// <summary>
        /// 再起動コマンドを実行する
        /// </summary>
        /// <param name="par"></param>
        private void OnRestartWindowsCmd(object par)
        {
            Window w = par as Window;
            if (w != null)
            {
                _window = w;
            }
            // Shutdown is launched without waiting, and then the window is closed.
            _updater.RestartWindows();
            _window.Close();
        }

        private RelayCommand _closeCmd;
        /// <summary>
        /// 画面を閉じるコマンドを取得する
        /// </summary>
        public ICommand CloseCmd
        {
            get
            {
                if (_closeCmd == null)
                {
                    _closeCmd = new RelayCommand((par) => OnCloseCmd(par));
                }
                return _closeCmd;
            }
        }

        /// <summary>
        /// 画面を閉じるコマンドを実行する
        /// </summary>
        /// <param name="par"></param>
        private void OnCloseCmd(object par)
        {
            Window w = par as Window;
            if (w != null)
            {
                _window = w;
            }
            // Closing the window ends the modal ShowDialog in App, after which the application
            // shuts down.
            _window.Close();
        }
    }
}
