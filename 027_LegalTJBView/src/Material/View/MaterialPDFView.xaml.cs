using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Material.View
{
	/// <summary>
	/// Interaction logic for MaterialPDFView.xaml
	/// </summary>
	public partial class MaterialPDFView : UserControl
	{
		public MaterialPDFView()
		{
			// Must run before anything touches the named browser field, which it creates from the
			// XAML.
			this.InitializeComponent();
		}

		// Executed when the user control is unloaded
		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
		}
	}
}
