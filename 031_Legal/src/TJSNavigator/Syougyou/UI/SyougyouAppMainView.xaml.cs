/*
 * Hosts the commercial-registry view, creating its presenter as the DataContext and exposing it
 * through GetPresenter. On the first Loaded event only, it hands the browser engine to the
 * presenter; the bInit flag keeps later Loaded events, which WPF raises each time the control
 * re-enters the visual tree, from starting navigation again.
 */
using System.Windows;
using System.Windows.Controls;

using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;

namespace Legal.TJSNavigator.Syougyou.UI {
    /// <summary>
    /// AppMainViewのインタラクション ロジック
    /// </summary>
    public partial class SyougyouAppMainView : UserControl {

        private SyougyouAppMainPresenter _presenter;

        public SyougyouAppMainView() {
            InitializeComponent();
            _presenter = new SyougyouAppMainPresenter();
            DataContext = _presenter;
        }

        public SyougyouAppMainPresenter GetPresenter() {
            return _presenter;
        }

        #region 共通メニュー処理
        //Viewが初期化される時に通知。
        private bool bInit = false;
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            if (bInit) return;
            bInit = true;
            //Presenterに初期化ハンドルの通知
            _presenter.OnInitUI(this.NaviBrowser.Engine);
        }

        #endregion
    }
}
