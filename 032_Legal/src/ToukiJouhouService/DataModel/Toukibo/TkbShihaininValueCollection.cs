/*
 * Builds one manager value per registry sub-item at construction and exposes them as a read-only
 * enumerable with a count. Parsing happens once in the constructor, and enumeration walks the
 * internal list in sub-item order.
 */
using System.Collections;
using System.Collections.Generic;


namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
	/// <summary>
	/// 支配人欄値コレクションクラス（商業登記簿）
	/// </summary>
	public class TkbShihaininValueCollection : IEnumerable<TkbShihaininValue>
	{
		#region public プロパティ

		/// <summary>件数</summary>
		public int Count
		{
			get { return _items.Count; }
		}

		#endregion


		#region Pirvate 変数

		/// <summary>支配人値リスト</summary>
		List<TkbShihaininValue> _items = new List<TkbShihaininValue>();

		#endregion


		#region internal メソッド

		/// <summary>コンストレクタ</summary>
		/// <param name="tkItem">商業登記簿 登記事項コレクション項目</param>
		internal TkbShihaininValueCollection(TkbSyougyouCollectionToukiboItem tkItem)
		{
			Parse(tkItem);
		}

		#endregion


		#region Private メソッド
		
		/// <summary>パース</summary>
		/// <param name="tkItem">商業登記簿 登記事項コレクション項目</param>
		private void Parse(TkbSyougyouCollectionToukiboItem tkItem)
		{
			if (tkItem == null)
				return;

			// A sub-item without a valid line is skipped, so Count can be smaller than the number
			// of sub-items; a null item leaves the collection empty.
			foreach (TkbSyougyouToukiboSubItem itm in tkItem.SubItems)
			{
				// 有効な行を取得して…
				TkbSyougyouToukiLine tklIne = itm.ToukiLines.GetYuukouToukiLinie();
				if (tklIne != null)
				{
					// 支配人値を作成して追加する
					TkbShihaininValue val = new TkbShihaininValue(tklIne);
					_items.Add(val);
				}
			}
		}

		#endregion


		#region IEnumerable<TkbShihaininValue> メンバ

		/// <summary>
		/// 列挙子を返します。内部リストの列挙子を返します。
		/// </summary>
		/// <returns>列挙子</returns>
		public IEnumerator<TkbShihaininValue> GetEnumerator()
		{
			// List<TkbShihaininValue>の列挙子を返す。
			return _items.GetEnumerator();
		}

		/// <summary>
		/// 列挙子を返します。内部リストの列挙子を返します。
		/// </summary>
		/// <returns>列挙子</returns>
        IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion


	}
}
