/*
 * Code-behind of the password dialog: it copies every PasswordBox change into
 * PasswordVM.PasswordText, and OK closes the dialog with a true result.
 */
using System.Windows;

namespace Legal.Fenbera.Staff
{
  /// <summary>
  /// パスワード入力画面（DataContext は PasswordVM）
  /// </summary>
  public partial class PasswordView : Window
  {
    public PasswordView()
    {
      InitializeComponent();
    }

    // PasswordBox はバインドできないため、入力のたびに VM へ渡す
    private void Password_PasswordChanged(object sender, RoutedEventArgs e)
    {
      var vm = DataContext as PasswordVM;

      if (vm != null)
      {
        vm.PasswordText = password.Password;
      }
    }

    private void OK_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }
  }
}
