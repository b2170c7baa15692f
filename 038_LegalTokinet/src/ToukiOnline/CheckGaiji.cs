
/*
 * Offers two separate helpers for characters. One passes a string to
 * CharCheckUtil.CheckShinseishoXml and returns only the result's IsOk flag. The other turns a
 * character into a code string and has CharBMPDBInstance write a bitmap named after that code.
 */
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.G2Bridge.G2ENV;

using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.Tokinet.ToukiOnline
{
   public class CheckGaiji
    {
       /// <summary>
       /// 法務省の文字チェック
       /// </summary>
       /// <param name="s"></param>
       /// <returns></returns>
       public bool checkMOJWChar(string s)
       {
           CharCheckResult result = CharCheckUtil.CheckShinseishoXml(s, true);
            
            return result.IsOk;
       }

       /// <summary>
       /// 外字変換
       /// </summary>
       /// <param name="chr"></param>
       /// <returns></returns>
       public string ConvertExfont(string chr, string path)
       {
            string code = AnkenUtility.Instance.ConvMojiToCode(chr);
            var instance = new CharBMPDBInstance();
            // The bitmap is written as path\<code>.bmp, and the code is returned so the caller can
            // find the file.
            instance.CreateBitmap(chr, System.IO.Path.Combine(path, code + ".bmp"));

            return code;
       }
    }
}
