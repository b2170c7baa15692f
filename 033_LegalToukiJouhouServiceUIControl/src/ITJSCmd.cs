/*
 * A parameterless command: web documents build one with GetCmd, and it runs through Execute.
 */
namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    #region インタフェース定義群

    public interface ITJSCmd
    {
        void Execute();
    }
    #endregion
}
