namespace Legal.MS.HTML
{
	public interface IHtAnchorElement : IHtElement
	{
		string Href { get; }
	}
}
