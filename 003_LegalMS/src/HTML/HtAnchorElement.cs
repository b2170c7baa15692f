/*
 * Wraps an anchor element so callers can read its href alongside the shared element behaviour.
 */
using Legal.Util.Com;
using Legal.MS.TLB.HTML;
namespace Legal.MS.HTML
{
	internal class HtAnchorElement : HtElementBase<IHTMLAnchorElement> ,IHtAnchorElement
	{
		internal HtAnchorElement(IHTMLAnchorElement element):base(element)
		{
		}

		public string Href
		{
			get
			{
				return this.AxInstance.href;
			}
		}
	}
}
