using System.Windows;

namespace JalsaLia.UI.AppEnv
{
    /// <summary>
    /// 環境更新ウィンドウ（DataContext は EnvUpdaterVM）。
    /// 各コマンドにはこのウィンドウを渡す。
    /// </summary>
    public partial class EnvUpdaterWindow : Window
    {
        public EnvUpdaterWindow()
        {
            InitializeComponent();
        }
    }
}
