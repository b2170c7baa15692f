/*
 * A WPF confirmation dialog whose result is true when accepted and false otherwise, with a public
 * flag telling the caller that false came from the related-documents button rather than a plain
 * cancel.
 */
using System;
using System.Windows;

namespace Legal.Tokinet.OnlineShinsei.UI
{
    /// <summary>
    /// SoushinzumiEditKakuninDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class SoushinzumiEditKakuninDlg : Window
    {
        public SoushinzumiEditKakuninDlg()
        {
            
            InitializeComponent();
        }

        /// <summary>
        /// 関連書類参照ボタンの押下時イベントハンドラです。
        /// </summary>
        /// <param name="sender">画面項目のオブジェクト</param>
        /// <param name="e">イベント</param>
        private void kanrenShoruiView(Object sender, RoutedEventArgs e)
        {
            // Without this flag, a false DialogResult here would look the same to the caller as a
            // cancel.
            this.doShowShinseiUnitDialog = true;
            this.DialogResult = false;
        }

        private void AcceptPreview(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
        /// <summary>
        /// Read by the caller after ShowDialog returns; stays false unless the related-documents
        /// handler ran.
        /// </summary>
        public Boolean doShowShinseiUnitDialog = false;
    }
}
