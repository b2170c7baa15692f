using System.Windows;
using System.Windows.Controls;
using JalsaLia.Util.Logging;
using JalsaLia.UI.Core.Util;

namespace JalsaLia.NAuth.UI.Main.Dialogs
{
    /// <summary>
    /// AppVersionDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class AppVersionDialog : Window
    {
        public AppVersionDialog()
        {
            // This constructor sets no data context, so the opener must supply one.
            InitializeComponent();
        }
    }
}
