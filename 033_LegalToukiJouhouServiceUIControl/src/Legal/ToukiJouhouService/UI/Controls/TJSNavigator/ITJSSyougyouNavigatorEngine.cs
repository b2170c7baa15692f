namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator
{
    /// <summary>
    /// The engine that TJSSyougyouNavigatorControl hands to its host.
    /// </summary>
    public interface ITJSSyougyouNavigatorEngine : ITJSNavigatorEngine
    {
    }
}
