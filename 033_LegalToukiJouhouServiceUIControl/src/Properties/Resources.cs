namespace Legal.ToukiJouhouService.UI.Controls.Properties
{
    /// <summary>
    /// The library's string resources. The pages name it (alias Rs) but read no entry from it.
    /// </summary>
    internal static class Resources
    {
    }
}
