/*
 * Boxes an index or a name and calls the COM collection's item with a second argument of 0. It
 * returns the raw child object for the caller to wrap or release.
 */
using Legal.MS.TLB.HTML;

namespace Legal.MS.HTML
{
	internal static class HtUtil
	{
		public static object GetItem(IHTMLElementCollection comObject, int index)
		{
			object idx = (object)index;
			object child = comObject.item(idx, (object)0);
			return child;
		}

		public static object GetItem(IHTMLElementCollection comObject, string name)
		{
			object n = (object)name;
			object child = comObject.item(n, (object)0);
			return child;
		}

	}
}
