/*
 * Confirmation window with two buttons. The first closes it with DialogResult true. The second,
 * when DataContext is a ShinseiEditCtx, shows the unit dialog and then closes with false.
 */
using Legal.Tokinet.ToukiOnline.ShinseiEditor;
using System.Windows;
using System.Windows.Controls;


namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    /// <summary>
    /// OpenConfirmDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class OpenConfirmDialog : Window
    {
        public OpenConfirmDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true; // ダイアログを閉じる
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // ShinseiEditCtxを取得できない場合は何もしない
            ShinseiEditCtx shinseiCtx = DataContext as ShinseiEditCtx;
            if (shinseiCtx != null)
            {
                AnkenCtx ctx = new AnkenCtx();
                ShinseiEditorUtility.Instance.ShowShinseiUnitDialog(shinseiCtx, out ctx);

                // Without a ShinseiEditCtx the window stays open, because DialogResult is only set
                // inside this branch.
                this.DialogResult = false; // ダイアログを閉じる
            }
        }
    }
}
