/*
 * Box picker window. The OK button and a double-click on the list both go through Accept, which
 * sets DialogResult to true only when the BoxSelectVM in DataContext has a selection. Setting
 * DialogResult closes a window opened with ShowDialog.
 */
using System.Windows;
using System.Windows.Input;

namespace JalsaLia.QUABEVIK.Box.BoxSelect
{
    /// <summary>
    /// BOX選択ダイアログ（DataContext は BoxSelectVM）。
    /// OK で DialogResult=true、選択中の BOX は BoxSelectVM.SelectedItem。
    /// </summary>
    public partial class BoxSelectDialog : Window
    {
        public BoxSelectDialog()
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
        private void BoxList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Accept();
        }

        // BOX が選ばれているときだけ閉じる
        private void Accept()
        {
            BoxSelectVM vm = this.DataContext as BoxSelectVM;
            if (vm == null || vm.SelectedItem == null)
            {
                return;
            }
            this.DialogResult = true;
        }
    }
}
