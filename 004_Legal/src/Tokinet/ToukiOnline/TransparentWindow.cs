using System;
using System.Windows;
using System.Windows.Media;

namespace Legal.Tokinet.ToukiOnline
{
    /// <summary>
    /// A clear window over the whole screen that shows ViewWindow as a dialog on top of it, so that
    /// nothing behind can be clicked until ViewWindow closes; it then closes itself. ViewWindow's
    /// DialogResult is left for the caller to read.
    /// </summary>
    public class TransparentWindow : Window
    {
        public TransparentWindow()
        {
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.Background = new SolidColorBrush(Color.FromArgb(1, 0, 0, 0));
            this.ShowInTaskbar = false;
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            this.Left = SystemParameters.VirtualScreenLeft;
            this.Top = SystemParameters.VirtualScreenTop;
            this.Width = SystemParameters.VirtualScreenWidth;
            this.Height = SystemParameters.VirtualScreenHeight;
            this.ContentRendered += new EventHandler(TransparentWindow_ContentRendered);
        }

        public Window ViewWindow { get; set; }

        private void TransparentWindow_ContentRendered(object sender, EventArgs e)
        {
            if (ViewWindow != null)
            {
                // The owner set by the caller stays; without one, this window owns the view so that
                // it comes up in front of it.
                if (ViewWindow.Owner == null)
                {
                    ViewWindow.Owner = this;
                }
                ViewWindow.ShowDialog();
            }
            this.Close();
        }
    }
}
