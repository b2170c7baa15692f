/*
 * Opens topmost so the window first appears in front, then clears Topmost on the first activation
 * so it behaves as a normal window afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJSNavigator.UserConfig.UI
{
    /// <summary>
    /// TJSSettingWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class TJSSettingWindow : Window
    {
        private bool _firstActice = true;
        public TJSSettingWindow()
        {
            InitializeComponent();
            this.Topmost = true; //最初の表示をWindow最前列にする。
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            if (_firstActice)//初回のアクティブ時
            {
                this.Topmost = false;
                _firstActice = false;
            }
        }
    }
}
