/*
 * Wraps a script element so its text can be read, as GetAllScripts does for each element.
 */
using Legal.Util.Com;
using Legal.MS.TLB.HTML;
namespace Legal.MS.HTML
{
	internal class HtScriptElement : HtElementBase<IHTMLScriptElement> , IHtScriptElement
	{
		internal HtScriptElement(IHTMLScriptElement element):base(element)
		{
		}

		public string Text
		{
			get
			{
				return this.AxInstance.text;
			}
		}
	}
}
