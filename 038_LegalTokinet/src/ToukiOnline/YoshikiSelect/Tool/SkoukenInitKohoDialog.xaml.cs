/*
 * Code-behind for a modal window that closes with a true result from its button and passes
 * radio-button choices to its SkoukenInitKohoVM data context. Each checked radio sets one flag on
 * that view model, chosen by the control's name.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.ToukiOnline.YoshikiSelect.Tool
{
    /// <summary>
    /// SkoukenInitKohoDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class SkoukenInitKohoDialog : Window
    {
        public SkoukenInitKohoDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as SkoukenInitKohoVM;
            var rd = sender as RadioButton;
            // Either guard returns silently, for example before DataContext is set or when the
            // sender is not a RadioButton.
            if (vm == null) return;
            if (rd == null) return;

            // Matching on nameof ties each case to the XAML element name; a radio with any other
            // name sets nothing, and this handler never sets either flag to false.
            switch (rd.Name)
            {
                case nameof(shinseiRadio):
                    vm.IsShinseisha = true;
                    break;
                case nameof(dairiRadio):
                    vm.IsDairinin = true;
                    break;
            }
        }
    }
}
