namespace Legal.Tokinet.Exchanger.DataModel.Exchange
{
    /// <summary>
    /// The underlying integer values are fixed by the explicit assignments here.
    /// </summary>
    public enum ShoriJokyoKubunStyle:int
    {
        SakuseiZumi = 0,
        TenpuZumi = 1,
        // Keeps the status each file's own info carries (ShikibetsuItemExporter's default branch).
        Sequence = 2
    }
}
