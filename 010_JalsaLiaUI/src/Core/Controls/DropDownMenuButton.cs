/*
 * A toggle button that opens a context menu below itself when clicked. Its checked state is bound
 * to the menu's IsOpen, so the pressed look follows the menu's open state rather than the button's
 * own toggling.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace JalsaLia.UI.Core.Controls
{
    /// <summary>
    /// プルダウンメニューを持つボタン
    /// </summary>
    /// <remarks>
    /// http://msdn.microsoft.com/ja-jp/library/ms771542.aspx
    /// </remarks>
    public sealed class DropDownMenuButton : ToggleButton
    {
        #region DEPENDENCY PROPERTY

        /// <summary>
        /// DropDownContextMenu依存プロパティ
        /// </summary>
        public static readonly DependencyProperty DropDownContextMenuProperty =
            DependencyProperty.Register("DropDownContextMenu", typeof(ContextMenu),
            typeof(DropDownMenuButton), new UIPropertyMetadata(null));

        #endregion
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DropDownMenuButton()
            : base()
        {
            // The path runs through this button's DropDownContextMenu property, so the binding
            // follows whichever menu is assigned. While no menu is set, the path does not resolve.
            Binding binding = new Binding("DropDownContextMenu.IsOpen");
            binding.Source = this;
            this.SetBinding(ToggleButton.IsCheckedProperty, binding);
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// プルダウンしてくるメニュー項目
        /// </summary>
        public ContextMenu DropDownContextMenu
        {
            get { return GetValue(DropDownContextMenuProperty) as ContextMenu; }
            set { SetValue(DropDownContextMenuProperty, value); }
        }

        #endregion
        #region Methods - Control

        /// <summary>
        /// ボタンがクリックされて、結果の更新でIsCheckedが変更された後に発生するルーティングされたイベントを処理します。
        /// </summary>
        protected override void OnClick()
        {
            // Base OnClick is not called, so ToggleButton never toggles IsChecked itself, and no
            // Click event or Command runs. Without a menu, a click does nothing.
            if (DropDownContextMenu == null) return;
            DropDownContextMenu.PlacementTarget = this;
            DropDownContextMenu.Placement = PlacementMode.Bottom;
            // Target and placement are set before opening so the menu appears beneath this button.
            DropDownContextMenu.IsOpen = !DropDownContextMenu.IsOpen;
        }

        #endregion
    }
}
