using System.Collections.Generic;

namespace Legal.Sikibetu.Teikyou.Model
{
	/// <summary>
	/// 提供データのコレクションクラス
	/// </summary>
	public class TSJTeikyouDataCollection
	{
		/// <summary>
		/// 提供データの追加
		/// </summary>
		/// <param name="data"></param>
		public void Add(TSJTeikyouData data)
		{
			// Duplicates and nulls are accepted as given.
			m_List.Add(data);
		}

		/// <summary>
		/// 提供データの削除
		/// </summary>
		/// <param name="data"></param>
		public void Remove(TSJTeikyouData data)
		{
			// Removes only the first entry equal to data; if none matches, nothing changes.
			m_List.Remove(data);
		}

		/// <summary>
		/// 提供データを返す
		/// </summary>
		/// <returns></returns>
		public List<TSJTeikyouData> GetList()
		{
			// Returns the live list, not a copy.
			return m_List;
		}

		//------------------------------
        //提供データ格納用のリスト
        //------------------------------
		private List<TSJTeikyouData> m_List = new List<TSJTeikyouData>();
	}
}
