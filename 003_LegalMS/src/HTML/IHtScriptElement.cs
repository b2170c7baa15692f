namespace Legal.MS.HTML
{
	public interface IHtScriptElement : IHtElement
	{
		string Text { get; }
	}
}
