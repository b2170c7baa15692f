using Microsoft.Windows.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool
{
    /// <summary>
    /// 物件テーブルから選ぶダイアログ用の
    /// </summary>
    /// <history>
    /// 2018/10/10    作成
    /// </history>
    public partial class TkjBukkenDialog : Window
    {
        /// <summary>
        /// new
        /// </summary>
        /// <history>
        /// 2018/10/11    作成
        /// </history>
        public TkjBukkenDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// クリック。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <history>
        /// 2018/10/11    作成
        /// </history>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //選択しためんばん。
            var vm = DataContext as BukkenCollectionVM;
            // Without a BukkenCollectionVM as DataContext the click does nothing, so the dialog
            // stays open and is never accepted.
            if(vm != null)
            {
                // Hands over the grid's live selection collection as it is, so several selected
                // rows reach the view model together; an empty selection is passed too.
                vm.SelectedItems = this.bukkenView.SelectedItems;
                // Setting DialogResult closes the window and makes ShowDialog return true, so it
                // must come after the selection is stored.
                DialogResult = true;
            }
        }
    }
}
