/*
 * Code-behind for a user control; it only loads the markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace Legal.Tokinet.Anken
{
    /// <summary>
    /// AnkenInfoView.xaml の相互作用ロジック
    /// </summary>
    public partial class AnkenInfoView : UserControl
    {
        public AnkenInfoView()
        {
            InitializeComponent();
        }
    }
}
