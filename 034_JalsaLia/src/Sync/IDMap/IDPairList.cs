/*
 * A list of ID pairs that loads from and saves to an XML file rooted at "/idpairlist", finds a
 * pair by Guid, and stores each pair as an idpair child element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using JalsaLia.Util.Xml;

namespace JalsaLia.Sync.IDMap
{
	public class IDPairList : List<IIDPair>, IIDPairList
	{
		#region File操作
		/// <summary>
		/// ファイルからIDList情報をロード
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		/// <returns>IIDPairListインスタンス。エラーの場合はnull</returns>
		public static IDPairList LoadXmlFile(string fileName)
		{
			return XmlCvtUtility.EntityFromXmlFile<IDPairList>(fileName, "/idpairlist");
		}

		/// <summary>
		/// IDList情報をファイルに保存
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		/// <param name="list">IIDPairLstインスタンス</param>
		/// <returns>true=保存成功、false=エラー</returns>
		public static bool SaveXmlFile(string fileName, IIDPairList list)
		{
			return XmlCvtUtility.EntityToXmlFile<IIDPairList>(fileName, "/idpairlist", list);
		}
		#endregion

		#region IDPairオブジェクト操作メソッド
		public IIDPair GetAt(Guid uid)
		{
			// A linear scan returns the first pair with this Uid, or null if none matches.
			foreach (IIDPair item in this) {
				if (item.Uid == uid) { return (item); }
			}
			return (null);
		}
		#endregion

		#region IXmlConvert
		public void ToXml(XmlNode nd)
		{
			if (nd == null) { throw new ArgumentNullException("XmlNode nd"); }
			foreach (IIDPair item in this) {
				XmlNode chnd = XmlCvtUtility.AddElement(nd, "idpair");
				item.ToXml(chnd);
			}
		}

		public void FromXml(XmlNode nd)
		{
			if (nd == null) { throw new ArgumentNullException("XmlNode nd"); }
			// Each child node becomes a new IDPair whatever its name. It is appended after any
			// existing entries, and the list is not cleared first.
			foreach (XmlNode chnd in nd.ChildNodes) {
				IIDPair item = new IDPair();
				item.FromXml(chnd);
				this.Add(item);
			}
		}
		#endregion
	}
}
