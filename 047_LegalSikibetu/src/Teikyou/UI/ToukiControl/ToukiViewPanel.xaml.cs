/*
 * Code-behind for a display panel; its constructor only builds the content declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Legal.Util;

namespace Legal.Sikibetu.Teikyou.UI.ToukiControl {
    /// <summary>
    /// 登記文書の他に筆文などの自由検索欄を含めた全ての欄の、情報を表示する。
    /// </summary>
    public partial class ToukiViewPanel : UserControl {
        public ToukiViewPanel() {
            InitializeComponent();
        }
    }
}
