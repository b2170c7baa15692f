/*
 * Main window type with a white background, centered on screen and capped at 2000 by 1000.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JalsaLia.Util.Logging;

namespace JalsaLia.NAuth.UI.Main
{
    /// <summary>
    /// 認証アプリ用のメインウインドウ。
    /// </summary>
    public class AuthMainWindow : Window
    {
        static AuthMainWindow()
        {
            // Overriding the default style key makes WPF look up this type's own theme style
            // instead of Window's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AuthMainWindow), new FrameworkPropertyMetadata(typeof(AuthMainWindow)));
        }
        public AuthMainWindow()
        {
            Background = Brushes.White;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.MaxHeight = 1000;
            this.MaxWidth = 2000;
        }

    }
}
