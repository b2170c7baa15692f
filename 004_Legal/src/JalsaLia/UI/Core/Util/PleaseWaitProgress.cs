using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace JalsaLia.UI.Core.Util
{
    /// <summary>
    /// A "please wait" window shown while the caller works on its own thread: it runs on a thread
    /// of its own so that it keeps drawing, shows Message and Status as they are set, and closes on
    /// Dispose. Closing it by hand raises CancelEventHandler, so the caller can stop its work.
    /// </summary>
    public class PleaseWaitProgress : IDisposable
    {
        private readonly ManualResetEvent shown = new ManualResetEvent(false);
        private Dispatcher dispatcher;
        private Window window;
        private TextBlock messageText;
        private TextBlock statusText;
        private bool closed;
        private string message = string.Empty;
        private string status = string.Empty;

        public PleaseWaitProgress(string title)
        {
            Thread thread = new Thread(() => Run(title));
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            shown.WaitOne();
        }

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                Update(() => messageText.Text = value);
            }
        }

        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                Update(() => statusText.Text = value);
            }
        }

        /// <summary>
        /// Raised, on the window's thread, when the user closes the window.
        /// </summary>
        public EventHandler CancelEventHandler { get; set; }

        private void Run(string title)
        {
            dispatcher = Dispatcher.CurrentDispatcher;
            messageText = new TextBlock { Margin = new Thickness(12, 12, 12, 4), FontWeight = FontWeights.Bold };
            statusText = new TextBlock { Margin = new Thickness(12, 4, 12, 4), TextWrapping = TextWrapping.Wrap };
            StackPanel panel = new StackPanel();
            panel.Children.Add(messageText);
            panel.Children.Add(statusText);
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 16, Margin = new Thickness(12, 4, 12, 12) });

            window = new Window
            {
                Title = title,
                Content = panel,
                Width = 400,
                SizeToContent = SizeToContent.Height,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowInTaskbar = false,
                Topmost = true
            };
            window.Closing += new CancelEventHandler(Window_Closing);
            window.Closed += delegate { closed = true; };
            window.Show();
            shown.Set();
            Dispatcher.Run();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Dispose closes the window after setting closed; any other close is the user's cancel.
            if (!closed && CancelEventHandler != null)
            {
                CancelEventHandler(this, EventArgs.Empty);
            }
        }

        private void Update(Action action)
        {
            if (!dispatcher.HasShutdownStarted)
            {
                dispatcher.BeginInvoke(action);
            }
        }

        public void Dispose()
        {
            if (dispatcher.HasShutdownStarted)
            {
                return;
            }
            dispatcher.Invoke(new Action(() =>
            {
                if (!closed)
                {
                    closed = true;
                    window.Close();
                }
            }));
            dispatcher.InvokeShutdown();
        }
    }
}
