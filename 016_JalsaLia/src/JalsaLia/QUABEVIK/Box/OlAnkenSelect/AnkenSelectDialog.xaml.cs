/*
 * Online case picker window. The OK button and a double-click on the list both go through Accept,
 * which sets DialogResult to true only when the AnkenSelectVM in DataContext has a selection.
 * Setting DialogResult closes a window opened with ShowDialog.
 */
using System.Windows;
using System.Windows.Input;

namespace JalsaLia.QUABEVIK.Box.OlAnkenSelect
{
    /// <summary>
    /// オンライン案件選択ダイアログ（DataContext は AnkenSelectVM）。
    /// OK で DialogResult=true、選択中の案件は AnkenSelectVM.SelectedItem。
    /// 「BOX選択に戻る」は DoBoxSelectCmd にこのウィンドウを渡す。
    /// </summary>
    public partial class AnkenSelectDialog : Window
    {
        public AnkenSelectDialog()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Accept();
        }

        /// <summary>
        /// A double-click while nothing is selected leaves the dialog open.
        /// </summary>
        private void AnkenList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Accept();
        }

        // 案件が選ばれているときだけ閉じる
        private void Accept()
        {
            AnkenSelectVM vm = this.DataContext as AnkenSelectVM;
            if (vm == null || vm.SelectedItem == null)
            {
                return;
            }
            this.DialogResult = true;
        }
    }
}
