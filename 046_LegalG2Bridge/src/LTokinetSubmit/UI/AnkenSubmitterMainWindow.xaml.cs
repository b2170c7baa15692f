/*
 * Code-behind for the submit window, which binds a presenter as its DataContext. The presenter's
 * engine is started on Loaded, and the window refuses to close while the presenter's CanClose is
 * false. A changed list selection is scrolled into view, and the two hyperlinks open the browser.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.G2Bridge.LTokinetSubmit.UI
{
	/// <summary>
	/// AnkenSubmitterMainWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class AnkenSubmitterMainWindow : Window
	{

		private AnkenSubmitterPresenter _presenter;

		public AnkenSubmitterMainWindow()
		{
			InitializeComponent();
			_presenter = new AnkenSubmitterPresenter(this);
			this.DataContext = _presenter;
		}

		public AnkenSubmitterPresenter Presenter { get { return _presenter; } }

		/// <summary>
		/// Deferred to Loaded, so it runs after Startup has assigned Presenter.Ctx before calling
		/// Show.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			Presenter.StartEngineInit();
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (Presenter.CanClose() == false)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// UpdateLayout runs first so the selected item's container exists before scrolling; any
		/// error is ignored.
		/// </summary>
		private void SelectionChangedHandler(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				ListView1.UpdateLayout();
				ListView1.ScrollIntoView(ListView1.SelectedItem);
			}
			catch { }
		}

		#region Hyperlink_Click
        /// <summary>
        /// Failure to start the browser is ignored.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
			try
			{
				System.Diagnostics.Process.Start("http://www.touki-kyoutaku-net.fenrobex.go.jp/");
			}
			catch { }
		}

        private void Hyperlink_Click_1(object sender, RoutedEventArgs e)
        {
			try
			{
				System.Diagnostics.Process.Start("http://houmukyoku.fenrobex.go.jp/homu/static/");
			}
			catch { }
		}
		#endregion
	}
}
