/*
 * Code-behind whose constructor only loads this UserControl's XAML-defined layout; this part holds
 * no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Sikibetu.Teikyou.UI.SinseisyaControl {
    /// <summary>
    /// 申請者リストを数も含めて表示するパネル。
    /// </summary>
    public partial class SinseisyaViewPanel : UserControl {

        public SinseisyaViewPanel() {
            InitializeComponent();
        }
    }
}
