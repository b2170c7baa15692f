/*
 * Code-behind for the window that lists applicant IDs. Any button wired to Button_Click closes it
 * with a true dialog result.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.OnlineShinsei.UI {
    /// <summary>申請者ＩＤ一覧</summary>
    public partial class ShinseiUsersList : Window {

        /// <summary>コンストラクタ</summary>
        public ShinseiUsersList() {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }
    }
}
