/*
 * A dialog that edits a login ID and password held in its data context. Pressing OK closes it only
 * when both are filled in. A menu item runs an external ID registration program and then reloads
 * the view model's list.
 */
namespace JalsaLia.QUABEVIK.ToukiJoho.Navigate {
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// ToukiboIDPwdSelectorDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ToukiboIDPwdSelectorDialog : Window {

        public ToukiboIDPwdSelectorDialog() {
            this.InitializeComponent();
        }

        /// <summary>
        /// ユーザーが [OK] ボタンをクリックするとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e) {
            // Setting DialogResult closes the window and raises Window_Closing, where the ID and
            // password are checked before the close goes ahead.
            this.DialogResult = true;

        }

        private void Window_Closing(object sender, CancelEventArgs e) {
            ToukiboKinkoVM k;
            // Only an OK close is checked; any other close leaves DialogResult unset or false and
            // skips validation.
            if (this.DialogResult.HasValue && this.DialogResult.Value == true) {
                k = this.DataContext as ToukiboKinkoVM;
                if(k != null) {
                    if (String.IsNullOrEmpty(k.LoginID) || String.IsNullOrEmpty(k.Password)) {
                        // ID, pass は必須項目
                        MessageBox.Show("ID、パスワードは必須項目です。");
                        // Cancelling the close keeps the dialog open so the user can fill in the
                        // empty field.
                        e.Cancel = true;
                    }
                }
            }
        }


        /// <summary>
        /// 登記情報提供サービスのID登録(TJSSetting)を起動し、IDリストを更新する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click(object sender, RoutedEventArgs e) {
            // If the data context is not a ToukiboKinkoVM, the menu item does nothing.
            var k = this.DataContext as ToukiboKinkoVM;
            if (k != null) {
                // TJSSetting起動
                DoChangeTJSSetting();

                // リストを取りなおし
                k.ReLoad();
            }
        }

        /// <summary>
        /// 登記情報提供ID登録(TJSSetting)を起動する
        /// </summary>
        private void DoChangeTJSSetting() {
            try {
                using (var p = new System.Diagnostics.Process()) {

                    // 実行中のアセンブリのあるパスからLTJSNaviApp.exeの絶対パスを作る
                    Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                    string tMyPath = asm.Location;
                    // The executable is looked for in the same folder as the running assembly.
                    tMyPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(tMyPath), @"LTJSNaviApp.exe");

                    p.StartInfo.FileName = tMyPath;

                    // /TJSSetting
                    string tArgs = "/TJSSetting";
                    p.StartInfo.Arguments = tArgs;
                    p.Start();
                    // Waiting for exit blocks the UI thread, so ReLoad in MenuItem_Click runs only
                    // after the external program ends.
                    p.WaitForExit();
                }
            } catch(Exception ex) {
                // A failure, such as a missing executable, is shown and swallowed, so the caller
                // still reloads the list.
                MessageBox.Show("ID登録の起動に失敗しました。\n\n[エラー]\n" + ex.Message);
            }
        }
    }
}
