// Stand-in for the maker's native COM library (LibCom): the name/value string sequence (ILglNVStrSeq)
// that carries parameters and results of the library's calls.
using System;
using System.Collections.Generic;

public unsafe struct ILglNVStrSeq
{
	internal IntPtr obj;
	private LglNVStrSeq Impl { get { return LglObject.Of<LglNVStrSeq>(obj); } }

	public int getNVStr(string name, out string value)
	{
		return Impl.Get(name, out value);
	}

	public int setNVStr(string name, string value)
	{
		return Impl.Set(name, value);
	}

	public int clearAll()
	{
		Impl.Items.Clear();
		return HR.S_OK;
	}

	public int removeItem(string name)
	{
		return Impl.Items.RemoveAll(i => i.Key == name) > 0 ? HR.S_OK : HR.S_FALSE;
	}

	public int getCount(out int count)
	{
		count = Impl.Items.Count;
		return HR.S_OK;
	}

	public int getItemAt(int index, out string name, out string value)
	{
		name = value = null;
		List<KeyValuePair<string, string>> items = Impl.Items;
		if (index < 0 || index >= items.Count) return HR.E_INVALIDARG;
		name = items[index].Key;
		value = items[index].Value;
		return HR.S_OK;
	}
}

/// <summary>
/// Names keep the order they were first set in; setting a name again replaces its value.
/// </summary>
internal sealed class LglNVStrSeq : LglObject
{
	internal readonly List<KeyValuePair<string, string>> Items = new List<KeyValuePair<string, string>>();

	internal int Get(string name, out string value)
	{
		foreach (var i in Items)
		{
			if (i.Key == name) { value = i.Value; return HR.S_OK; }
		}
		value = null;
		return HR.S_FALSE;
	}

	internal int Set(string name, string value)
	{
		if (name == null) return HR.E_INVALIDARG;
		int at = Items.FindIndex(i => i.Key == name);
		var item = new KeyValuePair<string, string>(name, value ?? string.Empty);
		if (at >= 0) Items[at] = item; else Items.Add(item);
		return HR.S_OK;
	}
}
