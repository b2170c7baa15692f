using System.Windows;

namespace Legal.Sikibetu.Viewer.UI
{
	/// <summary>
	/// 識別情報ビューア。DataContext は LTSViewerTeikyouVM / LTSViewerTodokedeVM / LTSViewerTokuteiFileVM。
	/// </summary>
	public partial class SikibetuViewer : Window
	{
		public SikibetuViewer()
		{
			InitializeComponent();
		}
	}
}
