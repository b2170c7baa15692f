/*
 * Exposes methods through COM so script in the editor HTML can call them via window.external. Each
 * call is forwarded to the one OtsugouVM, which the constructor also hands to the base handler as
 * ShinseiVM and supplies its context.
 */
using System;
using System.Runtime.InteropServices;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    /// <summary>
    /// 乙号申請書HTMLのボタン（OtsugouVM.Refresh で window.external へ置き換えたもの）を受けます。
    /// </summary>
    [ComVisible(true)]  // ←COM 用オブジェクトとして宣言します
    public class OtsugouHandler : ObjHandler
    {
        private OtsugouVM otsugouVM;

        public OtsugouHandler(OtsugouVM vm)
        {
            otsugouVM = vm;
            ShinseiVM = vm;
            ShinseiCtx = vm.Ctx;
        }

        #region"CついてるメソッドはHTMLから使われるメソッドなので公開しなあかん。"

        /// <summary>
        /// 申請対象を１件追加して画面を作り直します。
        /// </summary>
        public void addNewMeiboTouroku()
        {
            try
            {
                // The screen is rebuilt only when the append reports success; any exception is
                // shown to the user in a message box instead of reaching the calling script.
                if (otsugouVM.AppendMeiboNode("0", null))
                {
                    otsugouVM.Refresh();
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show("申請対象の追加に失敗しました\n" + e.Message);
            }
        }

        /// <summary>
        /// 画面で削除された申請対象（通番）をデータからも削除します。
        /// </summary>
        public void removeMeiboTouroku(string index)
        {
            otsugouVM.RemoveMeiboNode(index);
        }

        #endregion
    }
}
