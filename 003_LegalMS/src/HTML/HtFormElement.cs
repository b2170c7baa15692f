/*
 * Wraps a form element, exposing its action and a submit call.
 */
using System;

using Legal.Util.Com;
using Legal.MS.TLB.HTML;
namespace Legal.MS.HTML
{
	internal class HtFormElement : HtElementBase<IHTMLFormElement>,IHtFormElement
	{
		#region コンストラクタ
		/// <summary>
		/// Returns null instead of throwing when comObj is null or not a form, and does not release
		/// the object in that case.
		/// </summary>
		public static HtFormElement CreateIfMatch(object comObj)
		{
			if (comObj != null)
			{
				IHTMLFormElement element = comObj as IHTMLFormElement;
				if (element != null)
				{
					return new HtFormElement(element);
				}
			}
			return null;
		}
		internal HtFormElement(IHTMLFormElement element):base(element)
		{
		}

		#endregion

		public string Action
		{
			get { return this.AxInstance.action; }
		}

		public void Submit()
		{
			this.AxInstance.submit();
		}
	}
}
