/*
 * Code-behind for the KanyosyaListView user control, which only initializes the components
 * declared in XAML.
 */
using System.Windows.Controls;
using System.Windows;

namespace Legal.TJBView.Fudousan.View
{
	/// <summary>
	/// KanyosyaListView.xaml の相互作用ロジック
	/// </summary>
	public partial class KanyosyaListView : UserControl
    {
        public KanyosyaListView()
		{
            this.InitializeComponent();
		}
	}
}
