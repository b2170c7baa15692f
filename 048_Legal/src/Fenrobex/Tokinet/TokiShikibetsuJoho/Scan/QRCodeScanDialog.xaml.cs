/*
 * Adds no behaviour of its own beyond loading its XAML.
 */
using System.Windows;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.Scan
{
    /// <summary>
    /// 登記識別情報のQRコード読取ダイアログ。DataContext は QRCodeScanVM（CreateQRCodeScanDialog が設定する）。
    /// </summary>
    public partial class QRCodeScanDialog : Window
    {
        public QRCodeScanDialog()
        {
            InitializeComponent();
        }
    }
}
