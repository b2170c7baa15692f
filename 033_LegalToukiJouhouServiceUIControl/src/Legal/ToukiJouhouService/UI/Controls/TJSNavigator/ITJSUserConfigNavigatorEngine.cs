namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator
{
    /// <summary>
    /// The engine that TJSUserConfigNavigatorControl hands to its host.
    /// </summary>
    public interface ITJSUserConfigNavigatorEngine : ITJSNavigatorEngine
    {
    }
}
