/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Legal.Tokinet.Anken.Oshirase
{
    /// <summary>
    /// OshiraseView.xaml の相互作用ロジック
    /// </summary>
    public partial class OshiraseView : UserControl
    {
        public OshiraseView()
        {
            InitializeComponent();
        }
    }
}
