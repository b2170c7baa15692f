/*
 * Runs two background jobs on thread-pool timers and reports their results through the tray icon.
 * Each timer callback sets an Interlocked flag before calling the manager, and that flag is
 * cleared only by the matching completion handler or when the call throws, so a run still in
 * progress makes later ticks return at once instead of piling up. Both completion handlers go
 * through Notify, which holds a lock, reloads the confirmation state and moves onto the UI thread
 * through the main window's dispatcher. Close sets IsStop, which also disables DetailCmd, and then
 * disposes both timers.
 */
using System;
using System.Threading;
using H.NotifyIcon;
using H.NotifyIcon.Core;
using JalsaLia.Util.Logging;
using System.Windows;
using System.Windows.Input;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.Tokinet.Model.Mihariban;
using Legal.Tokinet.WhatsNew;

namespace Legal.Tokinet.Mihariban
{
    /// <summary>
    /// 見張り番のビューモデル. Start runs one check at once and then one every
    /// MiharibanOption.CommunicateTime (hh:mm): the processing-status inquiry
    /// (MiharibanManager.RefreshWebInfo); and one download at once and then one every
    /// SonotaCommunicateTime: the news and resources (MiharibanManager.DoWebInfoSonota). After
    /// either, when something new is there, a balloon tip of the tray icon; clicking it, or the
    /// icon's menu 詳細, opens the What's New view (DetailCmd).
    /// </summary>
    public class GuardVM
    {
        private static ILog Log = Logger.GetLog(typeof(GuardVM));
        private readonly MiharibanManager _manager;
        private Timer _timer;
        private Timer _sonotaTimer;
        /// <summary>
        /// 0 means idle and 1 means a RefreshWebInfo run is in flight; OnTimer claims it with
        /// CompareExchange.
        /// </summary>
        private int _checking;
        /// <summary>
        /// Same protocol as _checking, but for DoWebInfoSonota runs started by OnSonotaTimer.
        /// </summary>
        private int _sonotaChecking;
        /// <summary>
        /// Both completion handlers can arrive on different threads at the same moment, so Notify
        /// runs under this lock one call at a time.
        /// </summary>
        private readonly object _notifyLock = new object();

        public GuardVM(MiharibanManager manager)
        {
            _manager = manager;
            DetailCmd = new DetailCommand(this);
        }

        public string Title
        {
            get { return MiharibanFinder.GuardTitle; }
        }

        public Window MainWindow { get; set; }

        public ICommand DetailCmd { get; private set; }

        public void Start()
        {
            _manager.IsStop = false;
            // A due time of TimeSpan.Zero fires the first tick immediately; later ticks follow at
            // the parsed period.
            _timer = new Timer(OnTimer, null, TimeSpan.Zero, GetPeriod(_manager.MiharibanOption.CommunicateTime));
            _sonotaTimer = new Timer(OnSonotaTimer, null, TimeSpan.Zero, GetPeriod(_manager.MiharibanOption.SonotaCommunicateTime));
        }

        private static TimeSpan GetPeriod(string time)
        {
            TimeSpan period;
            // For example, "00:30" gives 30 minutes, while "30" parses as 30 days; text that fails
            // to parse, "00:00" and negative values all fall back to one hour, so the timer never
            // gets a zero period, which would make it fire only once.
            if (!TimeSpan.TryParse(time, out period) || period <= TimeSpan.Zero)
            {
                period = TimeSpan.FromHours(1);
            }
            return period;
        }

        public void Close()
        {
            // IsStop is set before the timers are disposed; nulling the fields makes a second
            // Close call do nothing.
            _manager.IsStop = true;
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
            if (_sonotaTimer != null)
            {
                _sonotaTimer.Dispose();
                _sonotaTimer = null;
            }
        }

        private void OnTimer(object state)
        {
            // A check still running (the inquiry program has not ended) skips this tick.
            if (Interlocked.CompareExchange(ref _checking, 1, 0) != 0)
            {
                return;
            }
            try
            {
                _manager.RefreshWebInfo(new EventHandler(OnWebInfoRefreshed));
            }
            catch (Exception ex)
            {
                Log.Write(ex, "RefreshWebInfo", LogSeverity.Error);
                // Cleared here only because the call threw, so no completion handler will run to
                // clear it.
                _checking = 0;
            }
        }

        private void OnSonotaTimer(object state)
        {
            if (Interlocked.CompareExchange(ref _sonotaChecking, 1, 0) != 0)
            {
                return;
            }
            try
            {
                // 見張り番からの起動なのでパッチも取得する
                _manager.DoWebInfoSonota(new EventHandler(OnSonotaRefreshed), null, true, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                Log.Write(ex, "DoWebInfoSonota", LogSeverity.Error);
                _sonotaChecking = 0;
            }
        }

        private void OnWebInfoRefreshed(object sender, EventArgs e)
        {
            // Notify runs before the flag is cleared, so the next run cannot start until this
            // run's notice has been handled.
            Notify();
            _checking = 0;
        }

        private void OnSonotaRefreshed(object sender, EventArgs e)
        {
            Notify();
            _sonotaChecking = 0;
        }

        /// <summary>
        /// 確認情報を読み直し、未確認のものがあれば通知する（二つのタイマーから一つずつ）
        /// </summary>
        private void Notify()
        {
            lock (_notifyLock)
            {
                try
                {
                    _manager.RefreshInfo();
                    // A single notice covers any of the three categories that is still
                    // unconfirmed.
                    if (_manager.GetConfirmStatus(MiharibanManager.MiharibanConfirmType.Syorijokyo)
                        || _manager.GetConfirmStatus(MiharibanManager.MiharibanConfirmType.JuyoOsirase)
                        || _manager.GetConfirmStatus(MiharibanManager.MiharibanConfirmType.LegalNews))
                    {
                        // The window is read into a local once; if MainWindow has not been
                        // assigned yet, no notice is shown.
                        Window win = MainWindow;
                        if (win != null)
                        {
                            // Invoke is synchronous, so the notify lock is held until ShowNotice
                            // returns on the UI thread.
                            win.Dispatcher.Invoke(new Action(ShowNotice));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(ex, "RefreshInfo", LogSeverity.Error);
                }
            }
        }

        /// <summary>
        /// 新着を通知する: a balloon tip of the tray icon; clicking it runs DetailCmd
        /// (GuardMainWindow.NotifyIcon_TrayBalloonTipClicked).
        /// </summary>
        private void ShowNotice()
        {
            // The tray icon is found by its XAML name; if it is not found, the notice is skipped
            // without error.
            var icon = MainWindow != null ? MainWindow.FindName("NotifyIcon") as TaskbarIcon : null;
            if (icon == null)
            {
                return;
            }
            // The balloon text is built fresh from a new WhatsNewVM over the current manager
            // state.
            icon.ShowNotification(Title, new WhatsNewVM(_manager).NewInfo, NotificationIcon.Info);
        }

        /// <summary>
        /// 詳細（What's New 画面）を開く
        /// </summary>
        private class DetailCommand : ICommand
        {
            private readonly GuardVM _vm;

            public DetailCommand(GuardVM vm)
            {
                _vm = vm;
            }

            /// <summary>
            /// The empty accessors mean the command never raises CanExecuteChanged, so bound
            /// controls are not told when IsStop changes.
            /// </summary>
            public event EventHandler CanExecuteChanged { add { } remove { } }

            public bool CanExecute(object parameter)
            {
                return !_vm._manager.IsStop;
            }

            public void Execute(object parameter)
            {
                MiharibanExecutor.ExecWhatsNewView();
            }
        }
    }
}
