/*
 * Selection window whose button click sets DialogResult to true, which ToukishoToolUtility reads
 * after the dialog returns to tell confirmation from cancel.
 */
using System.Windows;
using System.Windows.Controls;


namespace Legal.Tokinet.ToukiOnline.ToukishoTool
{
    /// <summary>
    /// ToukishoSelectDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ToukishoSelectDialog : Window
    {
        public ToukishoSelectDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
