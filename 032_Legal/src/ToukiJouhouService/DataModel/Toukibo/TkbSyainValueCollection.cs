/*
 * Builds one member value per registry sub-item at construction and exposes them as an enumerable
 * with a count. Each value is parsed by the shared person parser that TkbSyainValue inherits.
 */
using System.Collections;
using System.Collections.Generic;


namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
	/// <summary>
	/// 社員欄値コレクションクラス（商業登記簿）
	/// </summary>
	public class TkbSyainValueCollection : IEnumerable<TkbSyainValue>
	{
		#region public プロパティ

		/// <summary>件数</summary>
		public int Count
		{
			get { return _items.Count; }
		}

		#endregion


		#region Pirvate 変数

		/// <summary>社員値リスト</summary>
		List<TkbSyainValue> _items = new List<TkbSyainValue>();

		#endregion


		#region internal メソッド

		/// <summary>コンストレクタ</summary>
		/// <param name="tkItem">商業登記簿 登記事項コレクション項目</param>
		internal TkbSyainValueCollection(TkbSyougyouCollectionToukiboItem tkItem)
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

			// Sub-items with no valid line are skipped, and a null item gives an empty collection.
			foreach (TkbSyougyouToukiboSubItem itm in tkItem.SubItems)
			{
				// 有効な行を取得して…
				TkbSyougyouToukiLine tklIne = itm.ToukiLines.GetYuukouToukiLinie();
				if (tklIne != null)
				{
					// 社員値を作成して追加する
					TkbSyainValue val = new TkbSyainValue(tklIne);
					_items.Add(val);
				}
			}
		}

		#endregion


		#region IEnumerable<TkbSyainValue> メンバ

		/// <summary>
		/// 列挙子を返します。内部リストの列挙子を返します。
		/// </summary>
		/// <returns>列挙子</returns>
		public IEnumerator<TkbSyainValue> GetEnumerator()
		{
			// List<TkbSyainValue>の列挙子を返す。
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
