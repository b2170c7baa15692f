/*
 * Code-behind for MaterialListItemView; it only initializes the components declared in XAML.
 */
using System.Windows.Controls;

namespace Legal.TJBView.Material.View
{
    /// <summary>
    /// MaterialListItemView.xaml の相互作用ロジック
    /// </summary>
    public partial class MaterialListItemView : UserControl
    {
        public MaterialListItemView()
        {
            this.InitializeComponent();
        }
    }
}
