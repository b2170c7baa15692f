/*
 * Code-behind for a WPF user control that adds no logic beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.Scan
{
    /// <summary>
    /// QRCodeSikibetuTable.xaml の相互作用ロジック
    /// </summary>
    public partial class QRCodeSikibetuTable : UserControl
    {
        public QRCodeSikibetuTable()
        {
            // Builds the XAML-declared content; without this call the control renders empty.
            InitializeComponent();
        }
    }


}
