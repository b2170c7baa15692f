using System;

namespace Legal.MS.HTML
{
	/// <summary>
	/// Htmlエレメントのコレクション; each item is a new wrapper that the caller disposes.
	/// </summary>
	public interface IHtElementCollection : IDisposable
	{
		int Length { get; }
		IHtElement GetItem(int index);
		IHtElement GetItem(string name);
	}
}
