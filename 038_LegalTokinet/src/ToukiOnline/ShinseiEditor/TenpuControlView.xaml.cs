/*
 * WPF user control whose layout and content are defined entirely by its XAML markup.
 */
using System.Windows.Controls;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    /// <summary>
    /// TenpuControlView.xaml の相互作用ロジック
    /// </summary>
    public partial class TenpuControlView : UserControl
    {
        public TenpuControlView()
        {
            // Builds the XAML-defined element tree; named child elements are null before this
            // call.
            InitializeComponent();
        }
    }
}
