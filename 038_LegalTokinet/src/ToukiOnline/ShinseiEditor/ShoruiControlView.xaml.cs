/*
 * Code-behind for a user control that only loads its XAML-defined layout through
 * InitializeComponent and adds no logic.
 */
namespace Legal.Tokinet.ToukiOnline.ShinseiEditor {
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// ShoruiControlView.xaml の相互作用ロジック
    /// </summary>
    public partial class ShoruiControlView : UserControl {
        #region コンストラクタ
        /// <summary>
        /// 初期化
        /// </summary>
        public ShoruiControlView() {
            InitializeComponent();
        }
        #endregion
    }
}
