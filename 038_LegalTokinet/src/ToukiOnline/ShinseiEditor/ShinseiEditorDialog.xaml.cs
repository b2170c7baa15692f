/*
 * Code-behind for a modal editor window that reports how it closed through EditDialogResult as
 * well as DialogResult. The create button asks the ShinseiEditorVM in DataContext whether closing
 * is allowed, then confirms data-set creation and closes with DataSetCreated. The cancel button
 * closes with Canceled, and the once-save button calls vm.Save(true) and closes with Once.
 * Window_Closing reads two pieces of shared state: btnCreate disabled means creation is in
 * progress, and isClosing set means a button already chose the outcome, so the save prompt is
 * skipped.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    /// <summary>
    /// ShinseiEditorDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ShinseiEditorDialog : Window
    {
        #region メンバー変数
        /// <summary>
        /// True once a button handler has decided to close the window; Window_Closing reads it to
        /// skip the save-changes prompt, and it is reset whenever the close is abandoned.
        /// </summary>
        private bool isClosing = false;
        #endregion

        #region コンストラクタ
        public ShinseiEditorDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region プロパティ
        public EditDialogResult EditDialogResult { get; set; }
        #endregion

        #region メソッド
        /// <summary>
        /// Toggles all three action buttons together; btnCreate's enabled state doubles as the
        /// "creation in progress" signal that Window_Closing checks.
        /// </summary>
        private void DoChangeButtonsStatus(bool isEnabled)
        {
            this.btnCreate.IsEnabled = isEnabled;
            this.btnCancel.IsEnabled = isEnabled;
            this.btnOnce.IsEnabled = isEnabled;
        }
        #endregion

        #region イベント
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.isClosing = true;
                this.DoChangeButtonsStatus(false);
                var vm = this.DataContext as ShinseiEditorVM;
                // If enableClose returns false the dialog stays open; a null DataContext skips the
                // check and the dialog goes on to close.
                if (vm != null && !vm.enableClose())
                {
                    // ダイアログを閉じずに戻す
                    this.isClosing = false;
                    this.DoChangeButtonsStatus(true);
                    e.Handled = true;
                    return;
                }

                var tmb = new TopMostMessageBox();
                tmb.Title = "データセット作成";
                tmb.Message = "データセットを作成しました。";
                tmb.IsOkOnly = true;
                tmb.ShowDialog();

                // Buttons must be re-enabled before DialogResult is set, because setting it starts
                // closing, and Window_Closing would otherwise see btnCreate disabled and ask about
                // a forced shutdown.
                this.DoChangeButtonsStatus(true);
                this.DialogResult = true;
                this.EditDialogResult = Tokinet.ToukiOnline.ShinseiEditor.EditDialogResult.DataSetCreated;
            }
            catch (Exception ex)
            {
                var tmb = new TopMostMessageBox();
                tmb.Title = "データセット作成";
                tmb.Message = "エラーが発生しました。\n" + ex.Message;
                tmb.IsOkOnly = true;
                tmb.ShowDialog();

                this.isClosing = false;
                this.DoChangeButtonsStatus(true);
            }
        }

        private void OnCancelClose(object sender, RoutedEventArgs e)
        {
            this.isClosing = true;
            // Because isClosing is already true, Window_Closing lets the window close without
            // asking to save.
            this.DialogResult = false;
            this.EditDialogResult = Tokinet.ToukiOnline.ShinseiEditor.EditDialogResult.Canceled;
        }

        private void OnOnceSaveClose(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ShinseiEditorVM;
            // Without a view model this button does nothing and the window stays open.
            if (vm != null)
            {
                this.isClosing = true;
                vm.Save(true);
                this.DialogResult = false;
                this.EditDialogResult = Tokinet.ToukiOnline.ShinseiEditor.EditDialogResult.Once;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A disabled create button means Button_Click is still running; answering No cancels
            // the close.
            if (!this.btnCreate.IsEnabled)
            {
                var msg = "データセットの作成中です。終了することはできません。\n";
                msg += "強制終了（データの保存のみ実行）しますか？\n\n";
                msg += "（長時間反応がない場合などはメッセージボックスが裏に回っている\n";
                msg += "　可能性があります。ご確認ください）";
                if (MessageBox.Show(
                    msg,
                    "終了確認",
                    MessageBoxButton.YesNo
                    ) != MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Reached for closes not started by a button, such as the title-bar close; answering
            // No closes without saving and leaves EditDialogResult unchanged.
            if (!this.isClosing)
            {
                // 終了確認処理
                var msg = "変更を保存しますか？\n（「いいえ」を選択した場合でも、関連書類・オンライン添付書類等は保存されます。）";
                if (MessageBox.Show(
                    msg,
                    "終了確認",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question
                    ) == MessageBoxResult.Yes)
                {
                    var vm = this.DataContext as ShinseiEditorVM;
                    if (vm != null)
                    {
                        vm.Save(true);
                        this.DialogResult = false;
                        this.EditDialogResult = Tokinet.ToukiOnline.ShinseiEditor.EditDialogResult.Once;
                    }
                }
            }
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // Clears Topmost on activation, so the window stays on top only until it is first
            // activated.
            if (this.Topmost)
            {
                this.Topmost = false;
            }
        }
        #endregion
    }
}
