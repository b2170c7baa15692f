/*
 * Modal dialog that lists prefectures grouped by area. Clicking a hyperlink whose DataContext is a
 * PrefectureCode stores that code and sets DialogResult to true, which closes the dialog. The
 * caller then reads SelectedPrefectureCode.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.TJSNavigator.UI.Controls.TJSNaviBrowser {
    /// <summary>
    /// PrefectureSelectDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class PrefectureSelectDialog : System.Windows.Window {

        /// <summary>
        /// Null until a prefecture link is clicked.
        /// </summary>
        PrefectureCode _prefCode = null;

        public PrefectureSelectDialog()
        {
            this.InitializeComponent();

            var vm = new PrefectureAreaListVM();
            PrefList.ItemsSource = vm.Areas;
        }



        public PrefectureCode SelectedPrefectureCode { get { return _prefCode; } }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var w = sender as Hyperlink;
            if (w == null) return;

            // A link without a PrefectureCode sets the field back to null and leaves the dialog
            // open.
            _prefCode = w.DataContext as PrefectureCode;
            if (_prefCode != null)
            {
                this.DialogResult = true; //ダイアログを閉じる
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.PrefList.Focus();
                // Focus moves from the list to its next focusable element, so keyboard selection
                // works as soon as the dialog opens.
                this.PrefList.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
            catch 
            {
            }
            


        }
    }
}
