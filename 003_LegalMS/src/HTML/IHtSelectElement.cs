using System.Collections.Generic;

namespace Legal.MS.HTML
{
	public interface IHtSelectElement : IHtElement
	{
		int Length { get; }
		IHtOptionElement GetItem(int index);
		List<string> GetAllText();
	}
}
