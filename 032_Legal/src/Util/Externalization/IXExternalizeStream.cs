using System;

namespace Legal.Util.Externalization
{
	/// <summary>
	/// 外部化先のストリーム。ルート要素を作成する。
	/// </summary>
	public interface IXExternalizeStream : IDisposable
	{
		/// <summary>
		/// Creates an element at the top of the stream, which the caller must dispose.
		/// </summary>
		IXExternalizeStreamElement CreateElement(string name);
	}
}
