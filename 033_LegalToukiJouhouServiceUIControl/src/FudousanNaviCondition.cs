using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    /// <summary>
    /// What a real-estate search form is filled from: the request's items and the resolver that
    /// picks its location.
    /// </summary>
    public class FudousanNaviCondition
    {
        public FudousanNaviCondition(TJSFudousanSeikyuuJikou fudousanJikou, SyozaiResolver syozaiResolver)
        {
            this.FudousanJikou = fudousanJikou;
            this.SyozaiResolver = syozaiResolver;
        }

        public TJSFudousanSeikyuuJikou FudousanJikou { get; private set; }

        public SyozaiResolver SyozaiResolver { get; private set; }
    }
}
