/*
 * Loads the XAML layout for a WPF user control, which adds no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.Anken.Kobunsho
{
    /// <summary>
    /// KobunshoView.xaml の相互作用ロジック
    /// </summary>
    public partial class KobunshoView : UserControl
    {
        public KobunshoView()
        {
            this.InitializeComponent();
        }

    }
}
