/*
 * Hosts the confirmation window, uses its presenter as the data context, starts the presenter's
 * loading and sending once the window has loaded, and refuses to close while the presenter reports
 * a running step.
 */
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
namespace Legal.G2Bridge.LTokinetIshikakunin.UI
{
    public partial class IshiKakuninMainWindow : Window
    {
        private IshiKakuninPresenter _presenter = null;
        public IshiKakuninMainWindow()
        {
            InitializeComponent();
            // The presenter keeps this window so it can close it after the last success or from
            // the finish command.
            this._presenter = new IshiKakuninPresenter(this);
            this.DataContext = this._presenter;
        }
        public IshiKakuninPresenter Presenter
        {
            get { return this._presenter; }
        }
        #region eventHandler
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Presenter.StartEngineInit();
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // CanClose is false while a worker runs, so the close is cancelled until that step
            // completes.
            if (!this.Presenter.CanClose())
            {
                e.Cancel = true;
            }
        }
        #endregion eventHandler
        private void SelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Layout is refreshed first so the selected row has a container to scroll to.
                this.ListView1.UpdateLayout();
                this.ListView1.ScrollIntoView(this.ListView1.SelectedItem);
            }
            catch
            {
            }
        }

    }
}
