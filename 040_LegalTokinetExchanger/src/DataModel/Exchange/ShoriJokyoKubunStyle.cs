namespace Legal.Tokinet.Exchanger.DataModel.Exchange
{
    /// <summary>
    /// The underlying integer values are fixed by the explicit assignments here.
    /// </summary>
    public enum ShoriJokyoKubunStyle:int
    {
        SakuseiZumi = 0,
        TenpuZumi = 1
    }
}
