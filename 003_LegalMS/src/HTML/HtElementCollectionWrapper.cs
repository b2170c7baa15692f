/*
 * Wraps a COM element collection and turns its items, looked up by index or by name, into typed
 * element wrappers through HtElementFactory.
 */
using Legal.Util.Com;
using Legal.MS.TLB.HTML;

namespace Legal.MS.HTML
{
	internal class  HtElementCollectionWrapper : AxObjWrapper<IHTMLElementCollection>, IHtElementCollection
	{

		public HtElementCollectionWrapper(IHTMLElementCollection col):base(col)
		{
		}

		#region プロパティ

		public int Length
		{
			get { return this.AxInstance.length; }
		}

		#endregion

		#region 子の取得
		private object GetItemObject(int index)
		{
			return HtUtil.GetItem(AxInstance, index);
		}
		/// <summary>
		/// 指定インデックスのエレメントを返す
		/// </summary>
		public IHtElement GetItem(int index)
		{
			// If the factory rejects the item, the raw object is released and null is returned, so
			// callers see null rather than an exception.
			object comObj = GetItemObject(index);
			try
			{
				return HtElementFactory.Create(comObj);
			}
			catch
			{
				ComUtil.ReleaseComObject(comObj);
				return null;
			}
		}

		private object GetItemObject(string name)
		{
			return HtUtil.GetItem(AxInstance, name);
		}

		/// <summary>
		/// 指定の名前のエレメントを返す
		/// </summary>
		public IHtElement GetItem(string name)
		{
			object comObj = GetItemObject(name);
			try
			{
				return HtElementFactory.Create(comObj);
			}
			catch
			{
				ComUtil.ReleaseComObject(comObj);
				return null;
			}
		}


        #endregion
	}
}
