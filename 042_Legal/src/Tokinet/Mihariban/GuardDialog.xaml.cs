/*
 * Code-behind for a window used as a dialog: OnOK ends it with a true DialogResult, and the
 * checkbox click handler keeps the window in front of others while the box is checked.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.Mihariban
{
  public partial class GuardDialog : Window
  {
    public GuardDialog()
    {
      InitializeComponent();
    }
    private void OnOK(object sender, RoutedEventArgs e)
    {
      //OK
      this.DialogResult = true;
    }


    #region "チェック"
    /// <summary>
    /// 前面表示チェック用
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CheckBox_Click(object sender, RoutedEventArgs e)
    {
      CheckBox _checkbox = sender as CheckBox;
      if (_checkbox != null)
      {
        // A null (indeterminate) checkbox state falls to the else branch, so it turns Topmost off
        // like an unchecked box.
        if ((_checkbox.IsChecked == true) && (_checkbox.IsChecked != null))
        {
          //前面表示
          Topmost = true;
        }
        else
        {
          //通常表示
          Topmost = false;
        }
      }
    }
    #endregion




  }
}
