using System.Windows;

namespace JalsaLia.QUABEVIK.Driver
{
    /// <summary>
    /// 初期化画面（ServiceMgr.InitView が最小化で表示してすぐ閉じる、空の画面）
    /// </summary>
    public partial class InitializeWindow : Window
    {
        /// <summary>
        /// 初期化画面生成
        /// </summary>
        public InitializeWindow()
        {
            InitializeComponent();
        }
    }
}
