/*
 * Modal dialog for editing one text value. The Data setter only fills the text box. Data's getter
 * returns the text captured when OK was pressed, so it stays null unless OK was clicked.
 */
using System.Windows;

namespace Legal.TJBView.Material.View
{
    /// <summary>
    /// MaterialNameDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class MaterialNameDialog : Window
    {
        private string data;
        public MaterialNameDialog()
        {
            this.InitializeComponent();
        }

        public string Data
        {
            get { return data; }
            set { this.txt.Text = value; }
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            data = this.txt.Text;
        }
    }
}
