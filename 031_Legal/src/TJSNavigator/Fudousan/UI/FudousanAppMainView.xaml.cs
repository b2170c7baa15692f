/*
 * Code-behind for the main view. It creates the presenter and makes it the DataContext for the
 * view's bindings. On the first Loaded event it passes the embedded browser's engine to the
 * presenter, and it scrolls the list to keep the selected request visible.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJSNavigator.Fudousan.UI
{
    /// <summary>
    /// 不動産情報のメインビュー
    /// </summary>
    public partial class FudousanAppMainView : System.Windows.Controls.UserControl
    {
        private FudousanAppMainPresenter _presenter;
        /// <summary>
        /// WPF can raise Loaded more than once, for example when the control re-enters the visual
        /// tree. This flag makes OnInitUI, which may start navigation, run only once.
        /// </summary>
        private bool bInit = false;

        public FudousanAppMainView()
        {
            InitializeComponent();
            this._presenter = new FudousanAppMainPresenter();
            this.DataContext = _presenter;
        }
        /// <summary>
        /// プレゼンターを取得する
        /// </summary>
        /// <returns></returns>
        public FudousanAppMainPresenter GetPresenter()
        {
            return _presenter;
        }

        /// <summary>
        /// コントロールがロードされたときのハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.bInit)
            {
                return;
            }
            this.bInit = true;

            // ブラウザコントロールの初期化を実行する。
            this._presenter.OnInitUI(this.NaviBrowser.Engine);
        }

        private void SelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Layout is updated before ScrollIntoView so the list's items are measured. Errors
                // while scrolling are ignored.
                this.ListView1.UpdateLayout();
                this.ListView1.ScrollIntoView(this.ListView1.SelectedItem);
            }
            catch
            {
            }
        }
    }
}
