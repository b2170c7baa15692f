/*
 * Closes the character selection dialog with a positive result only when its data context is the
 * selector view model and that model reports a selection. Otherwise the click leaves the window
 * open.
 */
using System.Windows;

namespace Legal.Tokinet.LTokinetCharset
{
    /// <summary>
    /// CharInfoSelectorDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class CharInfoSelectorDialog : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CharInfoSelectorDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// お気に入りボタン及び戸籍字体コードボタン及び
        /// 文字情報参照履歴ボタンのクリックイベント
        /// </summary>
        /// <param name="sender">イベント発生コントロール</param>
        /// <param name="e"></param>
        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            CharsetInfoSelectorVM vm = this.DataContext as CharsetInfoSelectorVM;
            if (vm != null && vm.IsSelected() == true)
            {
                // Setting DialogResult on a window opened with ShowDialog closes it and makes
                // ShowDialog return.
                this.DialogResult = true;
            }
        }
    }
}
