/*
 * WPF dialog that checks the bound BukkenData before closing and toggles one text box by the
 * chosen type. The OK handler closes only when Syozai and ChibanOrKaoku are both non-empty;
 * otherwise it shows a message and stays open. ittoumeishoBox is enabled only while the selected
 * type reads 区分.
 */
using System.Windows;
using System.Windows.Controls;
using JalsaLia.QUABEVIK.Bukken;

namespace JalsaLia.QUABEVIK.ToukiJoho.Navigate
{
    /// <summary>
    /// 不動産番号登記簿にするにダイアログ
    /// </summary>
    public partial class WriteInConditionDialog : Window
    {
        /// <summary>
        /// 不動産番号登記簿にするにダイアログ
        /// </summary>
        public WriteInConditionDialog()
        {
            InitializeComponent();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string tmp = string.Empty;
            // Items may be ComboBoxItem elements, read through Content, or plain objects, read
            // through ToString.
            ComboBoxItem cbx = this.cmbType.SelectedItem as ComboBoxItem;
            if (cbx != null)
            {
                tmp = cbx.Content.ToString();
            }
            else
            {
                tmp = this.cmbType.SelectedItem.ToString();
            }

            if (tmp == "区分")
            {
                this.ittoumeishoBox.IsEnabled = true;
            }
            else
            {
                this.ittoumeishoBox.IsEnabled = false;
                // Clearing the text keeps a value typed under 区分 from lingering in the disabled
                // box.
                this.ittoumeishoBox.Text = string.Empty;
            }
        }

        /// <summary>
        /// OKボタン押下
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            bool ok = true;
            //登記簿への紐付け情報が入力されているか
            BukkenData bd = this.DataContext as BukkenData;
            // If DataContext is not a BukkenData, no field is checked, ok stays true and the
            // dialog closes.
            if (bd != null)
            {
                if (string.IsNullOrEmpty(bd.Syozai)) { ok = false; }
                if (string.IsNullOrEmpty(bd.ChibanOrKaoku))
                {
                    ok = false;
                }
            }

            if (!ok)
            {
                MessageBox.Show("未入力の項目が存在します");
                return;
            }
            this.Close();
        }
    }
}
