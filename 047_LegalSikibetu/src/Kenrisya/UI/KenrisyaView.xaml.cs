using System.Windows;
using System.Windows.Controls;

namespace Legal.Sikibetu.Kenrisya.UI
{
	/// <summary>
	/// KenrisyaView.xaml の相互作用ロジック
	/// </summary>
	public partial class KenrisyaView : UserControl
	{
		/// <summary>
		/// ctor
		/// </summary>
		public KenrisyaView()
		{
			// Only loads the XAML, because this view has no event handlers.
			InitializeComponent();
		}
	}
}
