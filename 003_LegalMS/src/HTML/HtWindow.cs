/*
 * Wraps a browser window so its name and document can be read.
 */
using Legal.Util.Com;
using Legal.MS.TLB.HTML;

namespace Legal.MS.HTML
{
	public class HtWindow : AxObjWrapper<IHTMLWindow2>
	{
		internal HtWindow(IHTMLWindow2 win):base(win)
		{
		}
		public HtDocument Document
		{
			get
			{
				// Any failure, including a result that is not a document, yields null; the wrapper
				// releases a rejected object.
				try
				{
					return HtDocumentWrapper.CreateFromComObject(this.AxInstance.document,true);
				}
				catch{
					return null;
				}
			}
		}
		public string Name
		{
			get { return this.AxInstance.name; }
		}
	}
}
