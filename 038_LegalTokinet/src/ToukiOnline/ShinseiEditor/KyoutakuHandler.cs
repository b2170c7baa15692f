/*
 * Exposed to the page script through COM, this lets the page pick an office through the inherited
 * ShowTokishoJosho dialog and sends the choice back through the view model's script bridge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;


namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    [ComVisible(true)]  // ←COM 用オブジェクトとして宣言します
    public class KyoutakuHandler:ObjHandler
    {
        public KyoutakuHandler(IShinseiVM vm)
        {
            ShinseiVM = vm;
            ShinseiCtx = vm.Ctx;
        }

        #region"CついてるメソッドはHTMLから使われるメソッドなので公開しなあかん。"

        public void SelectTokishoJoho(string toAplId,string toAplNum)
        {
            try
            {
                // On null, including the message-box paths in ShowTokishoJosho, the page is left
                // unchanged.
                var sdr = ShowTokishoJosho(toAplId, toAplNum);
                
                if (sdr != null)
                {
                    //「A1」に申請先登記所名称、「A2」に申請先登記所コードを書き込む
                    var output = new List<object>();
                    output.Add(toAplId);
                    output.Add(sdr.ToukisyoName);
                    output.Add(sdr.ToukisyoCode);
                    // The arguments are passed in the order id, office name, office code.
                    ShinseiVM.InvokeScript("Set_OfficeData", output.ToArray());
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show("提出先情報の表示に失敗しました\n" + e.Message);

            }
        }

        public void LoadTorokuJiko(string id, long i)
        {
        }

        #endregion
    }
}
