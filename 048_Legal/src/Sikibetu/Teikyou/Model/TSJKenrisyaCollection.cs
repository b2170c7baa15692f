/*
 * Holds rights-holder names as a list of TSJKenrisyaData. The list is filled one name at a time
 * through Add, or by splitting a comma-separated string in Init, and GetSummaryStr joins it back
 * into one comma-separated string. Every stored name goes through the Simei setter, so it is
 * trimmed before Remove and Edit compare against it.
 */
using System;
using System.Collections.Generic;

namespace Legal.Sikibetu.Teikyou.Model
{
	/// <summary>
	/// 権利者のコレクション
	/// </summary>
	public class TSJKenrisyaCollection
	{
		/// <summary>
		/// 初期化メソッド
		/// </summary>
		/// <param name="collectionstr"></param>
		public void Init(string collectionstr)
		{
			if (string.IsNullOrEmpty(collectionstr) == false)
			{
				// Each pass takes the text before the next comma and keeps the rest. For "a, b,"
				// the passes yield "a" and then "b", and the loop stops once no comma follows.
				while (collectionstr.IndexOf(",") > 0)
				{
					string simei = collectionstr.Substring(0, collectionstr.IndexOf(","));
					collectionstr = collectionstr.Substring(collectionstr.IndexOf(",") + 1);
					while (simei.Length > 0 && simei.Substring(0, 1) == " ")
					{
						simei = simei.Substring(1);
					}
					this.Add(simei);
				}
			}
		}

		/// <summary>
		/// リストに追加する
		/// </summary>
		/// <param name="simei"></param>
		public void Add(string simei)
		{
			TSJKenrisyaData data = new TSJKenrisyaData();
			data.Simei = simei;
			m_List.Add(data);
		}

		/// <summary>
		/// 権利者が入力している氏名を削除する
		/// </summary>
		/// <param name="simei">削除するデータの氏名</param>
		public void Remove(string simei)
		{
			// The match is overwritten on every hit, so only the last entry with this name is
			// removed.
			TSJKenrisyaData remove = null;
			foreach (TSJKenrisyaData data in m_List)
			{
				if (data.Simei == simei)
				{
					remove = data;
				}
			}

			if (remove != null)
			{
				m_List.Remove(remove);
			}
		}

		/// <summary>
		/// 編集する
		/// </summary>
		/// <param name="moto"></param>
		/// <param name="simei"></param>
		public void Edit(string moto, string simei)
		{
			// Unlike Remove, this renames every entry whose name equals moto.
			foreach (TSJKenrisyaData data in m_List)
			{
				if (data.Simei == moto)
				{
					data.Simei = simei;
				}
			}
		}

		/// <summary>
		/// 内部格納リストを返す
		/// </summary>
		/// <returns></returns>
		public List<TSJKenrisyaData> GetList()
		{
			// Returns the internal list itself, so any change the caller makes also changes this
			// collection.
			return m_List;
		}

		/// <summary>
		/// 出力形式の文字列を取得する
		/// </summary>
		/// <returns></returns>
		public string GetSummaryStr()
		{
			string ret = string.Empty;
			foreach (TSJKenrisyaData data in m_List)
			{
				// The separator is a bare comma, so names parsed by Init come back without the
				// spaces that followed each comma.
				if (string.IsNullOrEmpty(ret) == false)
				{
					ret += ",";
				}
				ret += data.Simei;
			}

			return ret;
		}

		/// <summary>メンバ変数：権利者データ</summary>
		private List<TSJKenrisyaData> m_List = new List<TSJKenrisyaData>();
	}

	/// <summary>
	/// 権利者情報
	/// </summary>
	public class TSJKenrisyaData
	{
		/// <summary>
		/// 申請書が入力している権利者の氏名
		/// </summary>
		public string Simei
		{
			get { return m_Simei; }
			set 
			{
				string simei = value;
                simei = simei.Trim();
				m_Simei = simei;
			}
		}

		/// <summary>メンバ変数：氏名</summary>
		private string m_Simei = string.Empty;
	}
}
