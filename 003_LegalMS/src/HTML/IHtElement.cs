using System;

namespace Legal.MS.HTML
{
	/// <summary>
	/// Htmlエレメントのラッパ; disposing releases the wrapped DOM object.
	/// </summary>
	public interface IHtElement : IDisposable
	{
		void RaiseEvent(string eventName);
		void OnChange();
		string InnerHTML { get; }
		string OuterHTML { get; }
		string TagName { get; }
		void Click();
		IHtElementCollection GetElementsByTagName(string tagName);
		string Title { get; }
		string InnerText { get; }
		string OuterText { get; }
	}
}
