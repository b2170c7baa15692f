/*
 * Forwards an Enter press in a search text box to the ToukishoSiteVM bound as DataContext, copying
 * the typed text and then running its search command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.DataModel;

namespace Legal.Tokinet.ToukiOnline.ToukishoTool
{
    /// <summary>
    /// ToukishoListView.xaml の相互作用ロジック
    /// </summary>
    public partial class ToukishoListView : UserControl
    {
        public ToukishoListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 検索ボックスでのEnterキー押下時の検索イベント
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null && e.Key == Key.Return)
            {
                // 検索処理
                ToukishoSiteVM vm = this.DataContext as ToukishoSiteVM;
                if (vm != null)
                {
                    // The text is copied before the command runs, so the search uses what is in
                    // the box when Enter is pressed; other keys, or a DataContext that is not a
                    // ToukishoSiteVM, do nothing.
                    vm.SearchText = tb.Text;
                    vm.ExecSearchCmd.Execute(null);
                }
            }
        }


    }
}
