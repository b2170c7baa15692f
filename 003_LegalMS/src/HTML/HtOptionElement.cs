/*
 * Wraps an option element, giving its display text and a selected flag that writes straight
 * through to the COM option.
 */
using Legal.Util.Com;
using Legal.MS.TLB.HTML;
namespace Legal.MS.HTML
{
	internal class HtOptionElement : HtElementBase<IHTMLOptionElement>, IHtOptionElement
	{
		internal HtOptionElement(IHTMLOptionElement element):base(element)
		{
		}


		public string Text
		{
			get { return this.AxInstance.text; }
		}


		public bool Selected
		{
			get { return this.AxInstance.selected; }
			set { this.AxInstance.selected = value; }
		}
	}
}
