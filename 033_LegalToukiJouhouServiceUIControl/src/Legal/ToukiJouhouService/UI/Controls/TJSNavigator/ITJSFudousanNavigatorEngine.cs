namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator
{
    /// <summary>
    /// The engine that TJSFudousanNavigatorControl hands to its host.
    /// </summary>
    public interface ITJSFudousanNavigatorEngine : ITJSNavigatorEngine
    {
    }
}
