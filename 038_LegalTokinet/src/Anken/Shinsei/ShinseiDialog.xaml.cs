/*
 * Handlers close this window by setting DialogResult, and the edit handler also sets DoEdit so the
 * caller can tell edit from OK once ShowDialog returns true. Closing is refused while browser
 * prints, and browser is disposed after the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.Anken.Shinsei
{
    public partial class ShinseiDialog : Window
    {
        private bool _doEdit;

        public ShinseiDialog()
        {
            InitializeComponent();
        }

        void OkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            browser.Dispose();
        }

        public bool DoEdit
        {
            get
            {
                return _doEdit;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _doEdit = true;
            DialogResult = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (browser.Printing)
            {
                MessageBox.Show("印刷中です");
                // Cancelling keeps the window open, so Window_Closed and its dispose of browser
                // run only once printing has finished and the user closes again.
                e.Cancel = true;
            }
        }
    }
}
