/*
 * Supplies the shared element operations for every typed element wrapper. Each member casts the
 * held COM object, at call time, to the interface that carries it: IHTMLElement, IHTMLElement2 or
 * IHTMLElement3. This lets one base serve any wrapped type T.
 */
using System;

using Legal.Util.Com;
using Legal.MS.TLB.HTML;

namespace Legal.MS.HTML
{
	internal class HtElementBase<T> : AxObjWrapper<T>, IHtElement where T : class
	{
		protected HtElementBase(T instance):base(instance)
		{
		}
		
		/// <summary>
		/// Fires the named event through IHTMLElement3.FireEvent with no event object, and throws
		/// when the object lacks that interface. OnChange, for example, calls
		/// RaiseEvent("onchange").
		/// </summary>
		public void RaiseEvent(string eventName)
		{
			IHTMLElement3 ax = this.AxInstance as IHTMLElement3;
			if (ax != null)
			{
				object eventObj = null;
				ax.FireEvent(eventName, ref eventObj);
			}
			else
			{
				throw new Exception("このオブジェクトはFireEventを実行できません");
			}
		}

		public void OnChange()
		{
			RaiseEvent("onchange");
		}

		public string InnerHTML
		{
			get
			{
				// This getter, like the other text getters here, returns an empty string rather
				// than null when the object is not an IHTMLElement.
				IHTMLElement ax = this.AxInstance as IHTMLElement;
				if (ax != null)
				{
					return ax.innerHTML;
				}
				return string.Empty;
			}
		}
		
		public string OuterHTML
		{
			get
			{
				IHTMLElement ax = this.AxInstance as IHTMLElement;
				if (ax != null)
				{
					return ax.outerHTML;
				}
				return string.Empty;
			}
		}
		
		public string TagName
		{
			get
			{
				IHTMLElement ax = this.AxInstance as IHTMLElement;
				if (ax != null)
				{
					return ax.tagName;
				}
				return string.Empty;
			}
		}

		public void Click()
		{
			// Silently does nothing when the object is not an IHTMLElement.
			IHTMLElement ax = this.AxInstance as IHTMLElement;
			if (ax != null)
			{
				ax.click();
			}
		}

		public IHtElementCollection GetElementsByTagName(string tagName)
		{
			// Returns null when IHTMLElement2 is missing; otherwise returns a new wrapper that the
			// caller should dispose.
			IHTMLElement2 ax = this.AxInstance as IHTMLElement2;
			if (ax != null)
			{
				HtElementCollectionWrapper ret = new HtElementCollectionWrapper(ax.getElementsByTagName(tagName));
				return ret;
			}
			return null;
		}


		public string Title
		{
			get
			{
				IHTMLElement ax = this.AxInstance as IHTMLElement;
				if (ax != null)
				{
					return ax.title;
				}
				return string.Empty;
			}
		}
		
		public string InnerText
		{
			get
			{
				IHTMLElement ax = this.AxInstance as IHTMLElement;
				if (ax != null)
				{
					return ax.innerText;
				}
				return string.Empty;
			}
		}

		public string OuterText
		{
			get
			{
				IHTMLElement ax = this.AxInstance as IHTMLElement;
				if (ax != null)
				{
					return ax.outerText;
				}
				return string.Empty;
			}
		}
	}
}
