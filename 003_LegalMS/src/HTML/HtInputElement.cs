/*
 * Wraps an input element so its name, type, checked state and value can be read. The checked state
 * and value can also be set directly on the live COM element.
 */
using System;

using Legal.Util.Com;
using Legal.MS.TLB.HTML;
namespace Legal.MS.HTML
{
	internal class HtInputElement : HtElementBase<IHTMLInputElement>, IHtInputElement
	{
		#region コンストラクタ
		/// <summary>
		/// Returns null for null or non-input objects, leaving the object unreleased.
		/// </summary>
		public static HtInputElement CreateIfMatch(object comObj)
		{
			if (comObj != null)
			{
				IHTMLInputElement element = comObj as IHTMLInputElement;
				if (element != null)
				{
					return new HtInputElement(element);
				}
			}
			return null;
		}
		internal HtInputElement(IHTMLInputElement element):base(element)
		{
		}

		#endregion


		public string Name
		{
			get { return this.AxInstance.name; }
		}


		public bool Checked
		{
			get { return this.AxInstance.@checked; }
			set { this.AxInstance.@checked = value; }
		}


		public string Value
		{
			get { return this.AxInstance.value; }
			set { this.AxInstance.value = value; }
		}


		public string Type
		{
			get { return this.AxInstance.type; }
		}
	}
}
