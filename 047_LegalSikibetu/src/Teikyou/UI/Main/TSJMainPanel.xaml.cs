/*
 * Code-behind for the inquiry and creation panel; the constructor builds the XAML-defined content
 * and this part adds no other behavior.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Legal.Sikibetu.Teikyou.DataModel;
using Legal.Sikibetu.Teikyou.UI.ToukiControl;
using Legal.Util;

namespace Legal.Sikibetu.Teikyou.UI.Main {
    /// <summary>
    /// 照会、作成を行うパネル。
    /// </summary>
    public partial class TSJMainPanel : UserControl {
        public TSJMainPanel() {
            InitializeComponent();
        }
    }
}
