/*
 * Builds one branch value per sub-item that has a valid line. When that line carries no branch
 * number, the collection searches the sub-item's other lines for one and writes it into the value.
 * Parsing happens once in the constructor; enumeration returns the internal list's enumerator.
 */
using System.Collections;
using System.Collections.Generic;


namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
	/// <summary>
	/// 支店欄値コレクションクラス（商業登記簿）
	/// </summary>
	public class TkbShitenValueCollection : IEnumerable<TkbShitenValue>
	{
		#region public プロパティ

		/// <summary>件数</summary>
		public int Count
		{
			get { return _items.Count; }
		}

		#endregion


		#region Pirvate 変数

		/// <summary>支店値リスト</summary>
		List<TkbShitenValue> _items = new List<TkbShitenValue>();

		#endregion


		#region internal メソッド

		/// <summary>コンストレクタ</summary>
		/// <param name="tkItem">商業登記簿 登記事項コレクション項目</param>
		internal TkbShitenValueCollection(TkbSyougyouCollectionToukiboItem tkItem)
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

			foreach (TkbSyougyouToukiboSubItem itm in tkItem.SubItems)
			{
				// 有効な行を取得して…
				TkbSyougyouToukiLine tklIne = itm.ToukiLines.GetYuukouToukiLinie();
				if (tklIne != null)
				{
					// 支店値を作成して追加する
					TkbShitenValue val = new TkbShitenValue(tklIne);
					_items.Add(val);

					// 支店番号を取得し、無い場合は付近を探す。

					string shitenBangou = val.ShitenBangouStringValue;
					// The value is added before the search, so it stays in the collection with an
					// empty number if none is found.
					if (string.IsNullOrEmpty(shitenBangou))
					{
						shitenBangou = FindShitenBangou(itm);
						// 見つかっていればセットしておく。
						if (!string.IsNullOrEmpty(shitenBangou))
							val.SetShitenBangou(shitenBangou);
					}
				}
			}
		}

		/// <summary>支店番号を探す。</summary>
		/// <param name="subItem">商記登記事項サブ項目値</param>
		/// <returns>発見した場合は支店番号値、見つからない場合はstring.Empty</returns>
		private string FindShitenBangou(TkbSyougyouToukiboSubItem subItem)
		{
			// Every line of the sub-item is parsed in index order, not only the valid one, and the
			// first non-empty number wins. Each probe builds a throwaway TkbShitenValue, whose
			// number comes only from a line whose first row starts with digits and whitespace.
			for (int i = 0; i < subItem.ToukiLines.Count; i++)
			{
				TkbSyougyouToukiLine tkLine = subItem.ToukiLines[i];
				TkbShitenValue val = new TkbShitenValue(tkLine);
				if (!string.IsNullOrEmpty(val.ShitenBangouStringValue))
					return val.ShitenBangouStringValue;
			}
			return string.Empty;
		}

		#endregion


		#region IEnumerable<TkbShitenValue> メンバ

		/// <summary>
		/// 列挙子を返します。内部リストの列挙子を返します。
		/// </summary>
		/// <returns>列挙子</returns>
		public IEnumerator<TkbShitenValue> GetEnumerator()
		{
			// List<TkbShitenValue>の列挙子を返す。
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
