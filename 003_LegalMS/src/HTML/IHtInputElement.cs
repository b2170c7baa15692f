namespace Legal.MS.HTML
{
	public interface IHtInputElement : IHtElement
	{
		string Name { get; }
		bool Checked { get; set; }
		string Value { get; set; }
		string Type { get; }
	}
}
