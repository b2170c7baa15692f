/*
 * Code-behind of the staff selection dialog: OK, or a list double-click while the VM reports a
 * selection, closes it with DialogResult true.
 */
using System.Windows;

namespace Legal.Fenbera.Staff
{
  /// <summary>
  /// 担当者選択画面（DataContext は StaffSelectVM）
  /// </summary>
  public partial class StaffSelectView : Window
  {
    public StaffSelectView()
    {
      InitializeComponent();
    }

    private void OK_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }

    private void List_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      var vm = DataContext as StaffSelectVM;

      if (vm != null && vm.IsSelected)
      {
        DialogResult = true;
      }
    }
  }
}
