namespace Legal.MS.HTML
{
	public interface IHtOptionElement : IHtElement
	{
		string Text { get; }
		bool Selected { get; set; }
	}
}
