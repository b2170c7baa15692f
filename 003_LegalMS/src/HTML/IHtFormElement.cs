namespace Legal.MS.HTML
{
	public interface IHtFormElement : IHtElement
	{
		string Action { get; }
		void Submit();
	}
}
