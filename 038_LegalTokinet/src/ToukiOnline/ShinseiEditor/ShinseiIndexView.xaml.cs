/*
 * Code-behind for an index view that loads its XAML layout and, when a text box loses focus,
 * switches the thread's input method to Japanese full-width input. No shared state is kept between
 * calls.
 */
namespace Legal.Tokinet.ToukiOnline.ShinseiEditor {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// ShinseiIndexView.xaml の相互作用ロジック
    /// </summary>
    public partial class ShinseiIndexView : UserControl {
        #region コンストラクタ
        /// <summary>
        /// 初期化
        /// </summary>
        public ShinseiIndexView() {
            InitializeComponent();
        }

        #endregion

        #region レイアウト用コード

        /// <summary>
        /// テキストボックスがフォーカスを離れたときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_LostFocus( object sender , RoutedEventArgs e ) {
            // The cast yields null when the sender is not a text box, so other senders leave the
            // input method unchanged.
            TextBox box = sender as TextBox;

            //ネイティブモード
            if ( box != null ) {
                // The IME is turned on first so that the conversion mode set next applies to
                // active input.
                InputMethod.Current.ImeState = InputMethodState.On;
                // Combining Native with FullShape selects native-language conversion with
                // full-width characters.
                InputMethod.Current.ImeConversionMode = ImeConversionModeValues.Native | ImeConversionModeValues.FullShape;
            }
        }
        #endregion
    }
}
