/*
 * ShoruiMei reads and writes the text box directly, and OK sets DialogResult to true, which closes
 * a dialog opened with ShowDialog and reports acceptance.
 */
using System.Windows;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool
{
    /// <summary>
    /// ShoruiMeiHenkouDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ShoruiMeiHenkouDialog : Window
    {
        public ShoruiMeiHenkouDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 書類名
        /// </summary>
        public string ShoruiMei
        {
            get { return this.shoruiMeiText.Text; }
            set { this.shoruiMeiText.Text = value; }
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
