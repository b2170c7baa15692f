/*
 * Code-behind for a Window that loads its XAML layout; its combo box selection handler is wired
 * but has an empty body.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Sikibetu.Teikyou.UI.KouOtuDialog {
    public partial class KouOtuDialog : Window {
        public KouOtuDialog() {
            InitializeComponent();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        }
    }
}
