/*
 * Wraps an element as a command whose Execute later applies HtUtil.ClickOrOnClick to it, choosing
 * between a native click and onclick.
 */
namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    using System.Windows.Forms;

    internal class TJCmdClickOrOnClick : ITJSCmd
    {
        private HtmlElement _element;

        public TJCmdClickOrOnClick(HtmlElement element)
        {
            _element = element;
        }
        public void Execute()
        {
            HtUtil.ClickOrOnClick(_element);
        }
    }
}
