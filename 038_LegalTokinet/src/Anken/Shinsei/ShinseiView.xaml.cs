/*
 * A user control around browser: a menu item prints it, Printing reports browser's print state so
 * a host can refuse to close meanwhile, and Dispose passes disposal on to browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.Anken.Shinsei
{
    public partial class ShinseiView : UserControl, IDisposable
    {
        public ShinseiView()
        {
            InitializeComponent();
        }

        void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            browser.Print(true);
        }

        public bool Printing
        {
            get
            {
                return browser.Printing;
            }
        }

        public void Dispose()
        {
            browser.Dispose();
        }
    }
}
