/*
 * Location selection page document that reports its selection stage, its link items, and whether
 * the selection can be ended.
 */
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    internal interface ITJWebDocFudousanSyozaiSentaku : ITJSWebDoc
    {
        TJWdSyozaiSentakuMode SentakuMode { get; }

        TJSWdSyozaiLinkItem[] GetLinkItems();

        bool CanSentakuSyuuryou();
    }
}
