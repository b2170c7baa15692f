/*
 * Code-behind for a dialog that closes with DialogResult true in two ways: the OK button only sets
 * the result, while the other button first sets IsRenzokuSakusei on the ToukiJohoFudousanVM in
 * DataContext, so the caller can tell them apart after ShowDialog returns.
 */
using System.Windows;
using System.Windows.Controls;
using JalsaLia.QUABEVIK.ToukiJoho.DataModel;
using JalsaLia.QUABEVIK.ToukiJoho.Util;

namespace JalsaLia.QUABEVIK.ToukiJoho.Create
{
    /// <summary>
    /// ToukiJohoCreateWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ToukiJohoCreateWindow : Window
    {
        /// <summary>
        /// 登記情報作成ウィンドウ コンストラクタ
        /// </summary>
        public ToukiJohoCreateWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// [OKボタン]ボタンクリック
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト ボタン[OKボタン]</param>
        /// <param name="e">イベント</param>
        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //作成
            ToukiJohoFudousanVM job = this.DataContext as ToukiJohoFudousanVM;
            // If DataContext is not a ToukiJohoFudousanVM, the click does nothing and the window
            // stays open.
            if (job != null)
            {
                job.IsRenzokuSakusei = true;
                this.DialogResult = true;
                this.Close();
            }
        }
    }
}
