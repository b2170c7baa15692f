/*
 * Application context that builds the main window on the first request and returns the same window
 * on later requests.
 */
using System.Windows;
using Ltkb = Legal.ToukiJouhouBox;

namespace Legal.TJBView.Syougyou
{
	class TJBViewSyougyouAppCtx : TJBViewAppCtx
	{
        /// <summary>
        /// メインウインドウ
        /// </summary>
        public override Window MainWindow
        {
            get
            {
                if (_appWin == null)
                {
                    SyougyouMainWindow win = new SyougyouMainWindow(this.ReadOnly);
                    win.Closing += OnClosing;

                    // The box is loaded from BoxDirectory before the view model is built, because
                    // the base view model reads the box's root directory in its constructor. The
                    // selected material is applied before the window gets its data context.
                    Ltkb.Syougyou.SyougyouBox syougyouBox = new Ltkb.Syougyou.SyougyouBox();
                    syougyouBox.Load(this.BoxDirectory);
                    _boxvm = new SyougyouBoxVM(syougyouBox);
                    _boxvm.IsReadOnly = this.ReadOnly;
                    _boxvm.Materials.Select(this.SelectedMaterial);
                    win.DataContext = _boxvm;

                    _appWin = win;
                }
                return _appWin as Window;
            }
        }
	}
}
