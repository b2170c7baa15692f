using System.Windows;
using System.Windows.Controls;
using JalsaLia.QUABEVIK.ToukiJoho.DataModel;
using JalsaLia.QUABEVIK.ToukiJoho.Util;

namespace JalsaLia.QUABEVIK.ToukiJoho.Create
{
    /// <summary>
    /// ToukiJohoCreateControl.xaml の相互作用ロジック
    /// </summary>
    public partial class ToukiJohoCreateControl : UserControl
    {
        /// <summary>
        /// Hosts only its XAML layout, whose fields bind to the ToukiJohoFudousanVM of the window,
        /// so this control has no logic or state of its own.
        /// </summary>
        public ToukiJohoCreateControl()
        {
            InitializeComponent();
        }
    }
}
