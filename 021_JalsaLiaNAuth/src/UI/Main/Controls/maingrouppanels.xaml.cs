/*
 * Works out the maximum panel width and the left and right panel heights from the actual size of
 * the WindowSize element. The three limits are plain properties with no change notification, so
 * they only hold the values from the latest resize.
 */
using System.Windows;
using System.Windows.Controls;

namespace JalsaLia.NAuth.UI.Main.Controls
{
    /// <summary>
    /// MainGroupPanels.xaml の相互作用ロジック
    /// </summary>
    public partial class MainGroupPanels : UserControl
    {
        #region Properties

        public double PanelMaxWidth { get; set; }
        public double LeftPanelMaxHeight { get; set; }
        public double RightPanelMaxHeight { get; set; }

        #endregion

        public MainGroupPanels()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Subtracts fixed margins; for example, a 1024 by 768 WindowSize gives width 976, left
        /// height 676 and right height 632.
        /// </summary>
        private void WindowSize_SizeChanged(object sender, SizeChangedEventArgs e)
        {

            //48は左パネルマージン24+右パネルマージン24
            PanelMaxWidth = this.WindowSize.ActualWidth - 48;

            //92は「左or右内部又は右上マージン8」＋「一部表示ｴﾗｰ表示Grid 76」＋「左下マージン8」
            LeftPanelMaxHeight = this.WindowSize.ActualHeight - 92;

            // The right panel loses 44 more pixels of height than the left panel (136 against 92).
            RightPanelMaxHeight = this.WindowSize.ActualHeight - 136;
        }

    }
}
