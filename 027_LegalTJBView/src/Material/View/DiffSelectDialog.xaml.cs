/*
 * Modal window where only the OK button makes ShowDialog return true; any other close yields
 * false.
 */
using System.Windows;

namespace Legal.TJBView.Material.View
{
    /// <summary>
    /// DiffSelectDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class DiffSelectDialog : Window
    {
        public DiffSelectDialog()
        {
            InitializeComponent();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
