/*
 * Code-behind for the form view: the menu item prints the hosted browser, Printing reports whether
 * that browser is still printing, and Dispose releases the browser. The class declares no
 * IDisposable, so its owner must call Dispose itself.
 */
using System.Windows;
using System.Windows.Controls;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.UI.Controls;
using Legal.UI.Util;
using JalsaLia.UI.Core.Util;
using System.Windows.Markup;
using HtmlAgilityPack;

namespace Legal.Tokinet.Anken.Yoshiki
{
    /// <summary>
    /// YoshikiView.xaml の相互作用ロジック
    /// </summary>
    public partial class YoshikiView : UserControl
    {
        public YoshikiView()
        {
            InitializeComponent();
            

        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {

            // Passes true to the browser's Print.
            this.browser.Print(true);

        }

        /// <summary>
        /// 印刷中かどうか
        /// </summary>
        public bool Printing
        {
            get
            {
                return this.browser.Printing;
            }
        }

        public void Dispose()
        {
            this.browser.Dispose();
        }
    }
}
