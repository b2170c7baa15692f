/*
 * Wraps a select element and reads its options one at a time through the element factory.
 */
using System.Collections.Generic;

using Legal.Util.Com;
using Legal.MS.TLB.HTML;
namespace Legal.MS.HTML
{
	internal class HtSelectElement : HtElementBase<IHTMLSelectElement>, IHtSelectElement
	{
		internal HtSelectElement(IHTMLSelectElement element):base(element)
		{
		}


		public int Length
		{
			get { return this.AxInstance.length; }
		}

		public IHtOptionElement GetItem(int index)
		{
			object obj = this.AxInstance.item(index,0);
			// A null from item means there is no option at this index, and null is passed on to
			// the caller.
			if (obj == null)
			{
				return null;
			}
			return (IHtOptionElement)HtElementFactory.Create(obj);
		}

		public List<string> GetAllText()
		{
			List<string> values = new List<string>();
			// Keeps positions aligned by adding an empty string for a missing option. For example,
			// three options with the second missing give [text0, "", text2]. Each wrapper is
			// disposed once its text has been read.
			for (int i = 0; i < this.Length; i++)
			{
				IHtOptionElement element = this.GetItem(i);
				if (element != null)
				{
					values.Add(element.Text);
					element.Dispose();
				}
				else
				{
					values.Add(string.Empty);
				}
			}
			return values;
		}
    }
}
