/*
 * Hosts the property window, sized from a read-only flag, and reports which button closed it
 * through WindowResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Legal.FENROBEX.Site;
using Legal.TJBView.Fudousan.View;
using Legal.TJSNavigator.Fudousan.UI;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.TJBView.Fudousan
{
    /// <summary>
    /// Interaction logic for BukkenMainWindow.xaml
    /// </summary>
    public partial class BukkenMainWindow : Window, IMainWindow
    {
        private bool _isReadonly;
        public BukkenMainWindow(bool isReadonly)
        {
            InitializeComponent();
            _isReadonly = isReadonly;
            try
            {
                // Read-only windows take the desktop work area less 100 in each dimension, for
                // example 1920 by 1040 gives 1820 by 940; editable ones open maximized.
                if (_isReadonly)
                {
                    var rect = System.Windows.SystemParameters.WorkArea;
                    Width = rect.Width - 100;
                    Height = rect.Height - 100;
                }
                else
                {
                    WindowState = WindowState.Maximized;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Result
        /// </summary>
        private int _windowResult = -1;
        /// <summary>
        /// Stays -1 until a button is pressed: OK gives 0 and Cancel 1, so closing the window
        /// another way leaves -1.
        /// </summary>
        public int WindowResult { get { return _windowResult; } }

        /// <summary>
        /// OK Button
        /// </summary>
        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            _windowResult = 0;
            Close();
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            _windowResult = 1;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Topmost is raised on load and dropped in Window_Activated, so the window comes in
            // front when shown without staying above others afterwards.
            Topmost = true;
            try
            {
                UpdateLayout();
            }
            catch
            { }
        }
        private void Window_Activated(object sender, System.EventArgs e)
        {
            Topmost = false;
        }
    }
}
