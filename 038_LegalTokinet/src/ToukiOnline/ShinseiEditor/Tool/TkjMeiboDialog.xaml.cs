using Microsoft.Windows.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool
{
    /// <summary>
    /// 権利者名簿テーブルから選ぶダイアログ用の
    /// </summary>
    /// <history>
    /// 2018/10/10    作成
    /// </history>
    public partial class TkjMeiboDialog : Window
    {

        /// <summary>
        /// new
        /// </summary>
        /// <history>
        /// 2018/10/11    作成
        /// </history>
        public TkjMeiboDialog()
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
            var vm = DataContext as MeiboCollectionVM;
            // Without a MeiboCollectionVM as DataContext the click does nothing, so the dialog
            // stays open and is never accepted.
            if (vm != null)
            {
                // Hands over the grid's live selection collection as it is, so several selected
                // rows reach the view model together; an empty selection is passed too.
                vm.SelectedItems = this.meiboView.SelectedItems;
                // Setting DialogResult closes the window and makes ShowDialog return true, so it
                // must come after the selection is stored.
                DialogResult = true;
            }
        }
    }
}
