/*
 * Exposes the engine's list of requests reported as not existing. GetDialog creates a
 * ShokaiUnExistWindow with this object as its DataContext.
 */
using System.Collections.Generic;
using System.Windows;

namespace Legal.G2Bridge.LTokinetShoriJokyo.UI
{
	/// <summary>
	/// 「申請情報が存在しません」ダイアログのビューモデル: the requests the server no longer knows.
	/// </summary>
	public class ShokaiUnExistVM
	{
		private readonly List<ShinseiAnkenJokyoShokaiEngine.ResultCache> _items;

		public ShokaiUnExistVM(ShinseiAnkenJokyoShokaiEngine engine)
		{
			// A null engine gives an empty list, so IsExist is false; otherwise the engine's own
			// list is used without copying.
			_items = engine != null ? engine.UnExistRequestList : new List<ShinseiAnkenJokyoShokaiEngine.ResultCache>();
		}

		public List<ShinseiAnkenJokyoShokaiEngine.ResultCache> Items
		{
			get { return _items; }
		}

		public bool IsExist
		{
			get { return _items.Count > 0; }
		}

		public Window GetDialog()
		{
			var win = new ShokaiUnExistWindow();
			win.DataContext = this;
			return win;
		}
	}
}
