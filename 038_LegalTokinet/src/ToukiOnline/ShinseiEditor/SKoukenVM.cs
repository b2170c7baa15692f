/*
 * Behaves exactly as KyoutakuVM; the constructor only forwards the browser control and context and
 * adds no members.
 */
using Legal.UI.Controls;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    /// <summary>
    /// S抗弾VMクラス。編集・チェック・保存は供託と同じで、文字チェックを行わない（ShinseiEditorVM）点だけが異なります。
    /// </summary>
    public class SKoukenVM : KyoutakuVM
    {
        public SKoukenVM(WebControl browser, ShinseiEditCtx ctx)
            : base(browser, ctx)
        {
        }
    }
}
