/*
 * UserControl code-behind whose constructor only builds the content declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Sikibetu.Teikyou.UI.ToukiControl {
    /// <summary>
    /// KenrisyaViewControl.xaml の相互作用ロジック
    /// </summary>
    public partial class KenrisyaViewControl : UserControl {
        public KenrisyaViewControl() {
            InitializeComponent();
        }
    }
}
