/*
 * Defines a paired element-tree stream contract. Writer elements create named children and write
 * strings and bools, reader elements expose a name and read children and values, and IXStreamable
 * objects write to one side and read from the other.
 */
using System;

namespace Legal.Util.Externalization
{
	/// <summary>
	/// 外部化してストリームに書き込むインターフェイス（テキスト等）
	/// </summary>
	public interface IXExternalizeStreamElement : IDisposable
	{
		IXExternalizeStreamElement CreateElement(string name);
		void WriteString(string value);
		void WriteBool(bool value);
	}

	/// <summary>
	/// 外部ストリームから内部化するインターフェイス（テキスト等）
	/// </summary>
	public interface IXInternalizeStreamElement : IDisposable
	{
		string ElementName { get; }
		IXInternalizeStreamElement ReadElement();
		string ReadString();
		bool ReadBool();
	}

	/// <summary>
	/// テキスト等様々な書き込みで妥当するインターフェイス
	/// </summary>
	public interface IXStreamable
	{
		void ExternalizeTo( IXExternalizeStreamElement target );
		void InternalizeFrom( IXInternalizeStreamElement source );
	}
}
