/*
 * Code-behind for a document viewing window that loads its XAML layout and closes with a positive
 * result when its button is clicked.
 */
namespace Legal.Tokinet.ToukiOnline.ShinseiEditor {
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// ShoruiViewDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ShoruiViewDialog : Window {
        #region コンストラクタ
        /// <summary>
        /// 初期化
        /// </summary>
        public ShoruiViewDialog() {
            InitializeComponent();
        }

        #endregion

        private void Button_Click(object sender, RoutedEventArgs e) {
            // Setting DialogResult closes a window shown with ShowDialog and makes that call
            // return true.
            this.DialogResult = true;
        }
    }
}
