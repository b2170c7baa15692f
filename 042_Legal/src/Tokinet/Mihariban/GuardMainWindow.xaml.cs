/*
 * Invisible host window for GuardVM. The constructor hides the window and registers it as the view
 * model's MainWindow. Activation and visibility changes force it back to Hidden. Closing it by
 * command or menu item closes the view model found in DataContext. Clicking the tray balloon runs
 * DetailCmd when it can execute.
 */
using System;
using System.Windows;

namespace Legal.Tokinet.Mihariban
{
    /// <summary>
    /// GuardMainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class GuardMainWindow : Window
    {
        public GuardMainWindow(GuardVM vm)
        {
            InitializeComponent();
            base.Visibility = Visibility.Hidden;

            vm.MainWindow = this;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // DataContext is assigned by App after construction, so it is read here rather
                // than kept from the constructor argument.
                var vm = this.DataContext as GuardVM;
                if (vm != null)
                {
                    vm.Close();
                }
            }
            catch { }
        }

        private void NotifyIcon_TrayBalloonTipClicked(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as GuardVM;
            if (vm != null && vm.DetailCmd.CanExecute(null))
            {
                vm.DetailCmd.Execute(null);
            }
        }

        private void Close_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Close();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            base.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Re-hides the window on every visibility change; any exception is swallowed.
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                base.Visibility = Visibility.Hidden;
                UpdateLayout();
            }
            catch
            { }
        }
    }
}
