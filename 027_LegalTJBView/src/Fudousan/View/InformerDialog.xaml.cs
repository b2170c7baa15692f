/*
 * Dialog with two text boxes that the caller fills through the Syozai and Bangou properties. Each
 * setter updates both the backing field and its text box. OnOK copies any edited text back into
 * the fields and sets DialogResult to true, so the caller reads the properties after ShowDialog
 * returns.
 */
using System.Windows;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// InformerDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class InformerDialog : Window
    {
        private string _syozai;
        private string _bagou;

        public InformerDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 所在
        /// </summary>
        public string Syozai
        {
            get { return _syozai; }
            set
            {
                _syozai = value;
                txt_syozai.Text = value;
            }
        }
        /// <summary>
        /// 番号
        /// </summary>
        public string Bangou
        {
            get { return _bagou; }
            set
            {
                _bagou = value;
                txt_bangou.Text = value;
            }
        }

        /// <summary>
        /// Until OK runs, the getters return the values the caller last set, not what was typed.
        /// Closing any other way leaves those values unchanged.
        /// </summary>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            _syozai = txt_syozai.Text;
            _bagou = txt_bangou.Text;
        }
    }
}
