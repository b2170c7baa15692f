/*
 * Exposed to the page script through COM, this bridges page input to the XML application data
 * referenced by ShinseiCtx. Values from the page go through setNodeValue, optionally normalized by
 * flags, and are stored with ShinseiEditorUtility.setNodeValue; getXPathValue reads them back the
 * same way. ShowTokishoJosho maps a page-supplied category number to a TokishoSiteSetKubun and
 * opens the office selection dialog. ShinseiVM and ShinseiCtx must be set before these are called.
 */
using JalsaLia.Util.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;



namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    [ComVisible(true)]  // ←COM 用オブジェクトとして宣言します
    public class ObjHandler : IObjHandler
    {   
        public IShinseiVM ShinseiVM
        {
            get;set;
        }

        public ShinseiEditCtx ShinseiCtx
        {
            get;
            set;
        }

        #region"CついてるメソッドはHTMLから使われるメソッドなので公開しなあかん。"

        /// <summary>
        /// checkflag is a comma-separated list, in which "h" runs the value through
        /// ZenkakuToHankaku and unknown flags are ignored. Any exception, including a null
        /// checkflag failing on Split, is swallowed, and then nothing is stored.
        /// </summary>
        public void setNodeValue(string xpath, string value, string checkflag)
        {
            try
            {
                string vl = value;
                string[] chkflags = checkflag.Split(',');
                if (chkflags.Count() > 0)
                {
                    foreach(string chkflag in chkflags)
                    {
                        switch (chkflag)
                        {
                            case "h":
                                vl = JalsaLia.Util.StringUtility.ZenkakuToHankaku(vl);
                                break;
                            default:
                                break;
                        }
                    }
                }
                setNodeValue(xpath,vl);
                return;
            }
            catch
            {
            }
        }

        /// <summary>
        /// HTMLで取得できた値をXMLファイルに保存する
        /// </summary>
        /// <param name="xpath"></param>
        public void setNodeValue(string xpath, string value)
        {
            try
            {
                // xpath指定のノードに文字列を設定する
                ShinseiEditorUtility.Instance.setNodeValue(ShinseiCtx, xpath, value);

                string oldVal = value;
                if (string.IsNullOrEmpty(oldVal))
                {
                    oldVal = string.Empty;
                }

                string newVal = oldVal;

                //編集差があるときはHTMLの変更に伴う変更をデータファイルから得た値を与えることを通知する。
                //※ゼンカク・ハンカクの変換で、値を得ている可能性があるため。
                if (!oldVal.Equals(newVal))
                {
                    var output = new List<string>();
                    output.Add(xpath);
                    output.Add(newVal);
                    ShinseiVM.InvokeScript("setLglInputValue", output.ToArray());
                }

            }
            catch (Exception e)
            {
                // Failures are only logged, with the xpath and value, so the script caller sees no
                // error.
                Log.Write(e, "データの登録で失敗しました。:xpath:" + xpath + ",value:" + value);
            }
        }

        /// <summary>
        /// 登記所情報の表示を行います。
        /// </summary>
        public Legal.FENROBEX.Tokinet.DataModel.ISiteDataRecord ShowTokishoJosho(string toAplId, string toAplNum)
        {
            try
            {
                var kubun = Legal.FENROBEX.Tokinet.DataModel.TokishoSiteSetKubun.None;
                // "2" to "6" select TochiKen, TatemonoKen, TatemonoKanri, Kikyuu and Kyoutaku; any
                // other value falls back to None.
                switch (toAplNum)
                {
                    case "2":

                        kubun = Legal.FENROBEX.Tokinet.DataModel.TokishoSiteSetKubun.TochiKen;
                        break;
                    case "3":

                        kubun = Legal.FENROBEX.Tokinet.DataModel.TokishoSiteSetKubun.TatemonoKen;
                        break;
                    case "4":
                        kubun = Legal.FENROBEX.Tokinet.DataModel.TokishoSiteSetKubun.TatemonoKanri;
                        break;
                    case "5":
                        kubun = Legal.FENROBEX.Tokinet.DataModel.TokishoSiteSetKubun.Kikyuu;
                        break;
                    case "6":
                        kubun = Legal.FENROBEX.Tokinet.DataModel.TokishoSiteSetKubun.Kyoutaku;

                        // The Kyoutaku list depends on a downloaded resource. When its URL is
                        // null, the user is told to fetch it first, and null is returned without
                        // opening the dialog.
                        if (Legal.G2Bridge.Tokinet.DataModel.DownloadResource.DownloadResourceURL.SiteKyoutaku == null)
                        {
                            System.Windows.MessageBox.Show("最新の供託所の情報が取得されていません。\n取得した上で再度お試しください。");
                            return null;
                        }

                        break;
                    default:
                        kubun = Legal.FENROBEX.Tokinet.DataModel.TokishoSiteSetKubun.None;
                        break;
                }


                // The dialog opens with no prefecture or office code preset and with the
                // receiving-place option turned off.
                Legal.Tokinet.ToukiOnline.ToukishoTool.ToukishoConditionCtx ctx = new Legal.Tokinet.ToukiOnline.ToukishoTool.ToukishoConditionCtx();
                ctx.Prefecture = string.Empty;
                ctx.ToukishoCode = string.Empty;
                ctx.isEnableUketoriBasho = false;
                ctx.TokishoKubun = kubun;
                return Legal.Tokinet.ToukiOnline.ToukishoTool.ToukishoToolUtility.Instance.ShowSelectDialog(kubun, null, ctx);
            }
            catch (Exception e)
            {
                // Errors are shown to the user and end in a null return, the same result as no
                // selection.
                System.Windows.MessageBox.Show("登記所情報の表示に失敗しました。\n" + e.Message);
            }
            return null;
        }

        /// <summary>
        /// XPathを指定して、ファイル内からデータを読み込みます。
        /// </summary>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public string getXPathValue(string xpath)
        {
            // Unlike setNodeValue, this has no try block, so failures from getNodeValue reach the
            // script caller.
            string ret = ShinseiEditorUtility.Instance.getNodeValue(ShinseiCtx, xpath);
            return ret;
        }
        #endregion

        /// <summary>
        /// One logger is shared by all instances, and only setNodeValue writes to it.
        /// </summary>
        private static readonly ILog Log = Logger.GetLog(typeof(ObjHandler));
    }
}
