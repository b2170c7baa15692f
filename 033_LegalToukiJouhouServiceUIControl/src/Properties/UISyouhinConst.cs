namespace Legal.ToukiJouhouService.UI.Controls.Properties
{
    /// <summary>
    /// The library's product constants. The pages name it (aliases Ct, Cons) but read no entry from it.
    /// </summary>
    internal static class UISyouhinConst
    {
    }
}
