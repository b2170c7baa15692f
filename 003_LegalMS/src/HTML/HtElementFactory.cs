/*
 * Picks the most specific wrapper for a COM element by testing its interfaces in a fixed order,
 * falling back to a generic wrapper.
 */
using System;

using Legal.MS.TLB.HTML;

namespace Legal.MS.HTML
{
	public static class HtElementFactory
	{
		/// <summary>
		/// Htmlエレメントのラッパを作成します
		/// </summary>
		public static IHtElement Create(object comObject)
		{
			// Order matters: the first matching interface wins, so any specific check placed after
			// the generic IHTMLElement test would never be reached.
			IHTMLFormElement form = comObject as IHTMLFormElement;
			if (form != null)
			{
				return new HtFormElement(form);
			}
			IHTMLSelectElement select = comObject as IHTMLSelectElement;
			if (select != null)
			{
				return new HtSelectElement(select);
			}
			IHTMLOptionElement option = comObject as IHTMLOptionElement;
			if (option != null)
			{
				return new HtOptionElement(option);
			}
			IHTMLInputElement input = comObject as IHTMLInputElement;
			if(input != null)
			{
				return new HtInputElement(input);
			}
			IHTMLAnchorElement ae = comObject as IHTMLAnchorElement;
			if (ae != null)
			{
				return new HtAnchorElement(ae);
			}
			IHTMLScriptElement script = comObject as IHTMLScriptElement;
			if (script != null)
			{
				return new HtScriptElement(script);
			}
			IHTMLElement generic = comObject as IHTMLElement;
			if (generic != null)
			{
				return new HtElementWrapper(generic);
			}
			// Objects without IHTMLElement are rejected here; HtElementCollectionWrapper catches
			// this and releases the object.
			throw new ArgumentException("comObject");
		}
	}

	internal class HtElementWrapper : HtElementBase<IHTMLElement>
	{
		internal HtElementWrapper(IHTMLElement instance):base(instance)
		{
		}

	}
}
