/*
 * Code-behind for editing one applicant ID entry, held as the DataContext. On the first activation
 * the stored password is loaded into the masked box. A single Button_Click handler chooses its
 * action from the sender's Name. Status verifies the ID and password with a request and records
 * the outcome in Status. OK validates the entry and, in new mode, asks before overwriting an
 * existing ID. Cancel closes the dialog with false.
 */
using System;

using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.OnlineShinsei.UI {

    /// <summary>申請者ＩＤ編集</summary>
    public partial class ShinseiUserDlg : Window {
        /// <summary>
        /// Activated fires on every refocus. This flag keeps the password load to the first
        /// activation, so later edits are not replaced by the stored value.
        /// </summary>
        private bool isEntered = false;

        /// <summary>コンストラクタ</summary>
        public ShinseiUserDlg() {
            InitializeComponent();
        }

        private void Window_Activated(object sender, EventArgs e) {
            if (!isEntered) {
                isEntered = true;

                // 情報が入力されているはずなのでパスワードを表示する
                var suvm = this.DataContext as ShinseiUserID;
                if (null != suvm) {
                    // A PasswordBox cannot be bound, so the stored password is copied in by hand.
                    this.pwd.Password = suvm.password;
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            ShinseiUserID suvm = this.DataContext as ShinseiUserID;

            // Names must match those given in XAML, and any other name falls through with no
            // action.
            switch ((sender as Button).Name) {
                case "Status":
                    if (null != suvm) {
                        // Only the visible box is current, because text typed in one box reaches
                        // the other only when the checkbox toggles.
                        suvm.password = this.pwd.Visibility == Visibility.Visible ? this.pwd.Password : this.pwdTxt.Text;

                        // Both values are required. If either is null or empty, no request is sent
                        // and the not-entered message is shown.
                        if (!string.IsNullOrEmpty(suvm.id) && !string.IsNullOrEmpty(suvm.password)) {

                            //情報取得
                            Legal.Tokinet.ShinseishaJoho.ShinseishaJohoRequest request
                                = new Legal.Tokinet.ShinseishaJoho.ShinseishaJohoRequest() {
                                    UserID = suvm.id,
                                    UserPassword = suvm.password,
                                    ServerType = string.Empty
                                };

                            //情報取得
                            Legal.Tokinet.ShinseishaJoho.ShinseishaJohoCtx ctx
                                = new Legal.Tokinet.ShinseishaJoho.ShinseishaJohoCtx();

                            // Exceptions from Run are discarded, so the outcome is judged only by
                            // request.Status.
                            try {
                                ctx.Run(request);
                            } catch { }


                            // Status 0 means success. Any other value takes the error branch,
                            // which shows request.ErrorMessage.
                            if (request.Status == 0) {
                                //成功
                                suvm.Status = "確認成功";
                                // Shows the name and kana name, read from KeyValues by key.
                                MessageBox.Show("確認成功（申請者ＩＤ："
                                + suvm.id
                                + "）" + Environment.NewLine
                                + Environment.NewLine + "取得値" + Environment.NewLine
                                + "　氏名：" + request.KeyValues["氏名"] + Environment.NewLine
                                + "　氏名カナ：" + request.KeyValues["氏名カナ"], "確認成功");

                            } else {
                                suvm.Status = "確認エラー";
                                MessageBox.Show("確認エラー（申請者ＩＤ："
                                + suvm.id
                                + "）" + Environment.NewLine
                                + Environment.NewLine + request.ErrorMessage, "確認エラー");
                            }
                        } else {
                            // The ID is mentioned in the message only in new mode.
                            MessageBox.Show((suvm.IsNewMode ? "申請者ＩＤまたは" : string.Empty) + "パスワードが未入力の状態です");
                        }
                    }
                    break;

                case "OK":
                    if (null != suvm) {
                        // The password is read the same way as in Status.
                        suvm.password = this.pwd.Visibility == Visibility.Visible ? this.pwd.Password : this.pwdTxt.Text;

                        if (string.IsNullOrEmpty(suvm.id) || string.IsNullOrEmpty(suvm.password)) {
                            MessageBox.Show((suvm.IsNewMode ? "申請者ＩＤまたは" : string.Empty) + "パスワードが未入力の状態です");
                        } else {
                            if (suvm.IsNewMode) {
                                //新規の場合は既存データがあるか確認
                                bool exist = false;
                                // If the lookup returns, the ID is counted as already stored. If
                                // it throws, exist stays false.
                                try {
                                    G2Bridge.Tokinet.DataModel.TokinetShinseiUserSafe.GetShinseiUserPassword(suvm.id);
                                    exist = true;
                                } catch { }

                                // Answering anything but Yes breaks out of the switch without
                                // setting DialogResult, so the dialog stays open.
                                if (exist && MessageBox.Show("同じ申請者ＩＤが存在します。上書きしますか？", "確認", MessageBoxButton.YesNo) != MessageBoxResult.Yes) {
                                    break;
                                }
                            }
                            // Setting DialogResult closes the window and returns true to the
                            // caller of ShowDialog.
                            DialogResult = true;
                        }
                    }
                    break;

                case "Cancel":
                    DialogResult = false;
                    break;
            }
        }

        private void chk_Click(object sender, RoutedEventArgs e) {
            CheckBox cb = sender as CheckBox;
            if (null != cb) {
                if (cb.IsChecked != null && cb.IsChecked.Value) {
                    // The value is copied before the swap so the revealed box shows the current
                    // password.
                    pwdTxt.Text = pwd.Password;
                    pwd.Visibility = Visibility.Collapsed;
                    pwdTxt.Visibility = Visibility.Visible;
                } else {
                    pwd.Password = pwdTxt.Text;
                    pwd.Visibility = Visibility.Visible;
                    pwdTxt.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
