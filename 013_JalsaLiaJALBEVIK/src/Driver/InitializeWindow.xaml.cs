/*
 * Code-behind for a window whose constructor only loads its XAML layout. ServiceMgr shows it
 * briefly on request.
 */
using System.Windows;
using System.Windows.Controls;

namespace JalsaLia.JALBEVIK.Driver
{
    /// <summary>
    /// 初期化画面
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
