/*
 * Code-behind for MaterialOtherView; construction only loads its XAML-defined content.
 */
using System.Windows.Controls;
using System.Windows;

namespace Legal.TJBView.Material.View
{
    /// <summary>
    /// MaterialOtherView.xaml の相互作用ロジック
    /// </summary>
    public partial class MaterialOtherView : UserControl
    {
        public MaterialOtherView()
        {
            InitializeComponent();
        }
    }
}
