/*
 * Builds the property-box main window on first access. It loads the box from BoxDirectory and
 * wraps it in a view model that carries the read-only flag and selects the initial material. It
 * binds that view model as the DataContext and caches the window in _appWin.
 */
using System.Windows;
using Legal.ToukiJouhouBox.Bukken;

namespace Legal.TJBView.Fudousan
{
    /// <summary>
    /// 物件の登記情報BOXを開くアプリケーションコンテキスト
    /// </summary>
    class TJBViewBukkenAppCtx : TJBViewAppCtx
    {
        /// <summary>
        /// メインウインドウ（初回アクセスで作り、以後は同じものを返す）
        /// </summary>
        public override Window MainWindow
        {
            get
            {
                if (_appWin == null)
                {
                    BukkenMainWindow win = new BukkenMainWindow(this.ReadOnly);
                    win.Closing += OnClosing;

                    BukkenBox bukkenBox = new BukkenBox();
                    // If Load throws, _appWin stays null, and the next access builds a new window
                    // from scratch.
                    bukkenBox.Load(this.BoxDirectory);
                    _boxvm = new BukkenBoxVM(bukkenBox);
                    _boxvm.Parent = this;
                    _boxvm.IsReadOnly = this.ReadOnly;
                    // Select leaves the selection unchanged when SelectedMaterial is empty or
                    // matches no material name.
                    _boxvm.Materials.Select(this.SelectedMaterial);
                    win.DataContext = _boxvm;

                    _appWin = win;
                }
                return _appWin;
            }
        }
    }
}
