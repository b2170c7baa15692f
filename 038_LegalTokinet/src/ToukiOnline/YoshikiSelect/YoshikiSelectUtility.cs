/*
 * Creates the working folder for a new filing from a form template and fills its form XML before a
 * case record is written. ShowDialog lets the user pick a form, wipes and refills the case work
 * folder from the latest template folder, and applies the package initialization XSL. It then runs
 * a type-specific initial-entry dialog whose answers the Save helpers write into the form XML.
 * CreateHoseiTorisage instead builds a correction or withdrawal filing from a referenced filing:
 * it copies the template plus the referenced data and attachments, applies the matching init XSL
 * and fills 【…】 placeholders. Both paths share the XPath, width-conversion and line-wrapping
 * helpers, and both return their result in an AnkenCtx out parameter that is also saved through
 * AnkenCtxManager.CreateAnkenInfoXml.
 */
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using Legal.Tokinet.ToukiOnline.YoshikiSelect.Tool;
using Legal.Tokinet.ToukiOnline.ToukishoTool;
using HtmlAgilityPack;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace Legal.Tokinet.ToukiOnline.YoshikiSelect
{
	/// <summary>
	/// YoshikiSelectUtility
	/// </summary>
	public class YoshikiSelectUtility
	{
        #region プライベートメンバ変数

        /// <summary>
        /// ログ
        /// </summary>
        private static ILog Log = Logger.GetLog(typeof(YoshikiSelectUtility));


        #endregion

        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        private static YoshikiSelectUtility _instance = null;

        /// <summary>
        /// シングルトンインスタンスの取得
        /// </summary>
        public static YoshikiSelectUtility Instance
        {
            get
            {
                // The instance is created on first access and reused for every later call.
                if (_instance == null)
                {
                    _instance = new YoshikiSelectUtility();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 書式選択ダイアログを表示する
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="resultCtx"></param>
        /// <returns></returns>
        public bool ShowDialog(YoshikiSelectCtx ctx, out AnkenCtx resultCtx)
        {
            // resultCtx is assigned first so that every return path, including the false ones,
            // hands back a non-null context. The method returns true when the form dialog is
            // confirmed with a selection that has a procedure ID, and any type-specific dialog
            // shown afterwards is also confirmed. The case info XML is then written under the case
            // root.
            resultCtx = new AnkenCtx();

            // 書式一覧を取得
            YoshikiInfoCollection yoshikiInfos = new YoshikiInfoCollection(ctx.ShinseiType);

            YoshikiSelectDialog dialog = new YoshikiSelectDialog();
            // The selection list is built from the form catalog for ctx.ShinseiType, and the
            // user's choice is read back from SelectedItem after the dialog closes.
            YoshikiSelectVM yoshikiSelectVM = new YoshikiSelectVM(yoshikiInfos);

            // The dialog is owned by the main window only when one exists and is not itself a
            // window of the dialog's type; otherwise it is centred on the screen. Each dialog
            // shown below uses this same pattern.
            if (Application.Current.MainWindow != null && Application.Current.MainWindow.GetType() != dialog.GetType())
            {
                dialog.Owner = Application.Current.MainWindow;
            }
            else
            {
                dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }

            dialog.DataContext = yoshikiSelectVM;
            // ShowDialog returns a nullable bool, so only an explicit true counts as confirmation;
            // a false or null result falls through to the final return false.
            if (dialog.ShowDialog() == true)
            {
                YoshikiInfo yoshikiInfo = yoshikiSelectVM.SelectedItem;
                if (yoshikiInfo == null)
                {
                    return false;
                }

                string tetsudukiID = yoshikiInfo.TetsudukiId;

                if (string.IsNullOrEmpty(tetsudukiID))
                {
                    return false;
                }

                // The latest template folder for the chosen procedure ID; its top-level files are
                // the source copied into the work folder.
                string resPath = ResourceUpdateManager.Instance.GetLastestYoshikiFolder(tetsudukiID);

                //　作成し、フォルダをクリアし、フォルダをコピー
                string workFolder = ctx.LglShinseiFolder;

                // The work folder is deleted recursively and recreated so no files from an earlier
                // attempt remain. Its previous content is gone even if the user later cancels an
                // initial-entry dialog and false is returned.
                if (Directory.Exists(workFolder))
                {
                    Directory.Delete(workFolder, true);
                }
                Directory.CreateDirectory(workFolder);

                // 書式フォルダの内容をワークフォルダにコピー、XMLファイルパスを記録
                string workfile = string.Empty;
                // Only top-level files are copied, and copying without overwrite works because the
                // folder was just recreated empty. The form XML is the file whose name starts with
                // the procedure ID and whose extension starts with ".xml". For ID X, "X.xml"
                // matches but "X.xsl" does not. If several files match, the last one enumerated
                // wins.
                foreach (string resFile in Directory.GetFiles(resPath))
                {
                    string resFileName = Path.GetFileName(resFile);
                    string resFilePath = Path.Combine(resPath, resFileName);
                    string workFilePath = Path.Combine(workFolder, resFileName);

                    File.Copy(resFilePath, workFilePath);
                    if (resFileName.StartsWith(tetsudukiID, StringComparison.OrdinalIgnoreCase)
                        && Path.GetExtension(resFileName).StartsWith(".xml", StringComparison.OrdinalIgnoreCase))
                    {
                        workfile = workFilePath;
                    }
                }

                // パッケージの初期化XSLを適用
                if (!string.IsNullOrEmpty(workfile) && File.Exists(workfile))
                {
                    // The package init XSL runs only when the form names a package, its package
                    // info loads, and the ShinseiInit file exists; otherwise the copied XML stays
                    // as delivered.
                    if (!string.IsNullOrEmpty(yoshikiInfo.PackageName))
                    {
                        PackageInfo info = AnkenCtxManager.Instance.LoadPackageInfo(yoshikiInfo.PackageName);
                        if (info != null && File.Exists(info.ShinseiInit))
                        {
                            // XslConvert rewrites the work file in place and puts a stylesheet
                            // instruction that points at "<ID>.xsl" at the top.
                            XslConvert(tetsudukiID, workfile, info.ShinseiInit);
                        }
                    }
                }

                // 書式毎の初期表示フォームを実行
                if (!string.IsNullOrEmpty(workfile) && File.Exists(workfile))
                {
                    // For Otsugou forms, the values of a fresh LOtsugouOption are written into the
                    // XML first, so the initial-entry dialog's save below is applied on top of
                    // them.
                    if (ctx.ShinseiType == ShinseiType.Otsugou)
                    {
                        SaveLOtsugouData(workfile, new LOtsugouOption());
                    }

                    if (ctx.ShinseiType == ShinseiType.Otsugou)
                    {
                        // 不動産書式の場合
                        OtsugouInitKohoDialog otsugouInitKohoDialog = new OtsugouInitKohoDialog();
                        OtsugouInitKohoVM otsugouInitKohoVM = new OtsugouInitKohoVM();
                        // Procedure IDs beginning with "HM05" (case-insensitive) use the
                        // ShogyoOtsugo kind and all other Otsugou forms use Shogyo.
                        // SaveOtsugouInitData later uses this kind to look up the office by name.
                        if (yoshikiInfo.TetsudukiId.StartsWith("HM05", StringComparison.OrdinalIgnoreCase))
                        {
                            otsugouInitKohoVM.Kubun = TokishoSiteSetKubun.ShogyoOtsugo;
                        }
                        else
                        {
                            otsugouInitKohoVM.Kubun = TokishoSiteSetKubun.Shogyo;
                        }
                        otsugouInitKohoDialog.DataContext = otsugouInitKohoVM;

                        if (Application.Current.MainWindow != null && Application.Current.MainWindow.GetType() != otsugouInitKohoDialog.GetType())
                        {
                            otsugouInitKohoDialog.Owner = Application.Current.MainWindow;
                        }
                        else
                        {
                            otsugouInitKohoDialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                        }
                        // Cancelling the initial-entry dialog returns false: the copied work
                        // folder stays, but no case info is written and resultCtx keeps only its
                        // defaults.
                        if (otsugouInitKohoDialog.ShowDialog() == true)
                        {
                            //　不動産書式の場合
                            SaveOtsugouInitData(workfile, otsugouInitKohoVM);
                            resultCtx.NofuFurigana = otsugouInitKohoVM.NofuFurigana;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (ctx.ShinseiType == ShinseiType.Kyoutaku)
                    {
                        // 供託書式の場合
                        KyoutakuInitKohoDialog kyoutakuInitKohoDialog = new KyoutakuInitKohoDialog();
                        KyoutakuInitKohoVM kyoutakuInitKohoVM = new KyoutakuInitKohoVM();
                        // The procedure ID is passed in so that SaveKyoutakuInitData can choose
                        // between the 供託者 and 請求者 element names.
                        kyoutakuInitKohoVM.Kubun = TokishoSiteSetKubun.Kyoutaku;
                        kyoutakuInitKohoVM.TetsudukiId = tetsudukiID;
                        kyoutakuInitKohoDialog.DataContext = kyoutakuInitKohoVM;

                        if (Application.Current.MainWindow != null && Application.Current.MainWindow.GetType() != kyoutakuInitKohoDialog.GetType())
                        {
                            kyoutakuInitKohoDialog.Owner = Application.Current.MainWindow;
                        }
                        else
                        {
                            kyoutakuInitKohoDialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                        }
                        if (kyoutakuInitKohoDialog.ShowDialog() == true)
                        {
                            //　供託書式の場合
                            SaveKyoutakuInitData(workfile, kyoutakuInitKohoVM);
                            resultCtx.NofuFurigana = kyoutakuInitKohoVM.NofuFurigana;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (ctx.ShinseiType == ShinseiType.SKouken)
                    {
                        //　成年後見書式の場合
                        SkoukenInitKohoDialog skoukenInitKohoDialog = new SkoukenInitKohoDialog();

                        SkoukenInitKohoVM skoukenInitKohoVM = new SkoukenInitKohoVM();
                        // The procedure ID is handed to the view-model before the dialog is shown.
                        skoukenInitKohoVM.TetsudukiId = tetsudukiID;
                        skoukenInitKohoDialog.DataContext = skoukenInitKohoVM;

                        if (Application.Current.MainWindow != null && Application.Current.MainWindow.GetType() != skoukenInitKohoDialog.GetType())
                        {
                            skoukenInitKohoDialog.Owner = Application.Current.MainWindow;
                        }
                        else
                        {
                            skoukenInitKohoDialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                        }
                        if (skoukenInitKohoDialog.ShowDialog() == true)
                        {
                            // 保存
                            SaveSKoukenInitData(workfile, skoukenInitKohoVM);
                            resultCtx.NofuFurigana = skoukenInitKohoVM.NofuFurigana;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                {
                    // The name starts as the catalog's TetsudukiMei and is replaced by the form
                    // name in the copied folder's management info when that folder opens. Any
                    // exception while opening it is swallowed and the catalog name is kept.
                    string yoshikiMei = yoshikiInfo.TetsudukiMei;
                    //　管理情報から書式名称を取得
                    try
                    {
                        SdsShinseiFolder atarashiFolder = SdsShinseiFolder.Open(workFolder);
                        if (atarashiFolder != null)
                        {
                            yoshikiMei = atarashiFolder.IndexRdf.KanriJoho.TetsuzukiYoshikiMeisho;
                        }
                    }
                    catch { }

                    // TetsudukiMei in the result is a category label, not the form name. It is
                    // "申請" by default and "請求", "供託" or "後見" for the three typed kinds; a Kyoutaku
                    // form, for example, yields "供託".
                    string type = "申請";
                    switch (ctx.ShinseiType)
                    {
                        case ShinseiType.Otsugou:
                            type = "請求";
                            break;
                        case ShinseiType.Kyoutaku:
                            type = "供託";
                            break;
                        case ShinseiType.SKouken:
                            type = "後見";
                            break;
                    }
                    resultCtx.TetsudukiMei = type;
                    resultCtx.Status = AnkenStatus.SakuseiChuu;
                    resultCtx.YoshikiMei = yoshikiMei;
                    resultCtx.TetsudukiId = yoshikiInfo.TetsudukiId;
                    resultCtx.PackageName = yoshikiInfo.PackageName;
                    // A null or empty KenMei is stored as an empty string, so AnkenMei is never
                    // null.
                    resultCtx.AnkenMei = !string.IsNullOrEmpty(yoshikiInfo.KenMei) ? yoshikiInfo.KenMei : string.Empty;

                    {
                        try
                        {
                            // The form XML is re-read by the fixed name "<TetsudukiId>.xml" rather
                            // than the workfile path found earlier, and its values are merged into
                            // resultCtx. A missing file, a load failure or a merge failure is
                            // ignored, and the context keeps the values set above.
                            string xmlFile = Path.Combine(ctx.LglShinseiFolder, resultCtx.TetsudukiId + ".xml");
                            if (File.Exists(xmlFile))
                            {
                                XDocument doc = XDocument.Load(xmlFile);
                                if (doc != null)
                                {
                                    AnkenCtxManager.Instance.UpdateFromXml(doc, resultCtx);
                                }
                            }
                        }
                        catch { }

                        // The case info is written even when the XML merge failed, using the data
                        // root of ctx.AnkenID, before true is returned.
                        AnkenCtxManager.Instance.CreateAnkenInfoXml(ctx.AnkenID.GetShinseiDataRootPath(), resultCtx);

                        return true;
                    }
                }
            }

            // Reached when the form selection dialog is not confirmed.
            return false;
        }

        /// <summary>
        /// L-Otsugou作成で選択した内容を反映
        /// </summary>
        /// <param name="workfile"></param>
        /// <param name="option"></param>
        private void SaveLOtsugouData(string workfile, LOtsugouOption option)
        {
            // There is no catch here, so a load or save failure propagates to ShowDialog. Each
            // SetXPathValue call changes only the first element that matches its path.
            var doc = XDocument.Load(workfile);
            {
                // GetXPathValue returns an empty string when 業務区分 is missing, so such a form goes
                // to the else-if test on the procedure ID.
                if (GetXPathValue(doc, "//業務区分") == "不動産")
                {
                    // 不動産書式

                    //　請求事項を保存
                    if (!string.IsNullOrEmpty(option.SeikyuTaishou))
                    {
                        // Empty option values leave the template's existing text untouched, both
                        // here and in the other option writes below.
                        SetXPathValue(doc, "//請求事項", option.SeikyuTaishou);
                    }

                    //　共同担保を保存
                    if (!string.IsNullOrEmpty(option.Kyoutan))
                    {
                        SetXPathValue(doc, "//共同担保", option.Kyoutan);
                    }
                }
                else if (GetXPathValue(doc, "//手続ID") != "HM0600000200001")
                {
                    // 不動産以外かつ手続IDがHM0600000200001以外の場合

                    //　請求種類を保存
                    if (!string.IsNullOrEmpty(option.SeikyuShurui))
                    {
                        // This branch applies to forms outside the 不動産 category whose 手続ID is not
                        // "HM0600000200001"; for that ID only 交付区分 below is touched.
                        SetXPathValue(doc, "//請求種類", option.SeikyuShurui);
                    }

                    //　請求事項を保存
                    if (!string.IsNullOrEmpty(option.SeikyuJikou))
                    {
                        SetXPathValue(doc, "//請求事項", option.SeikyuJikou);
                    }
                }


                //　交付区分を保存
                foreach (XElement element in doc.Descendants("交付区分"))
                {
                    // Only the first 交付区分 element is ever examined, because the loop breaks after
                    // one pass in every case. It is changed only when KouhuKubun is exactly "郵送"
                    // or "窓口受領"; any other value leaves it as is.
                    if (string.IsNullOrEmpty(option.KouhuKubun))
                    {
                        break;
                    }
                    switch (option.KouhuKubun)
                    {
                        case "郵送":
                        case "窓口受領":
                            element.Value = option.KouhuKubun;
                            break;
                    }
                    break;
                }

                // The file is saved even when no value changed.
                doc.Save(workfile);
            }

        }

        /// <summary>
        /// 不動産書式の初期表示フォームで保存するデータ
        /// </summary>
        /// <param name="workfile"></param>
        /// <param name="initvm"></param>
        private void SaveOtsugouInitData(string workfile, OtsugouInitKohoVM initvm)
        {
            // An exception from the load, from the office block or from the final conversion block
            // lands in the outer catch, which silently skips the save. The template file then
            // keeps only what earlier steps wrote. The inner try blocks only abandon their own
            // section.
            try
            {
                var doc = XDocument.Load(workfile);
                {

                    // 申請人
                    try
                    {
                        string info = "司法書士　" + initvm.DairininVM.Name;
                        XElement element = initvm.DairininVM.LglData;
                        if (element != null)
                        {
                            try
                            {
                                string jname = element.Element("j_name").Value;
                                if (!string.IsNullOrEmpty(jname))
                                {
                                    info = jname + "\n" + element.Element("j_katagaki").Value + "　" + initvm.DairininVM.Name;
                                }
                            }
                            catch { }
                        }
                        SetXPathValue(doc, "//申請人情報/氏名", info);

                        //　発送先
                        SetXPathValue(doc, "//発送先/住所", initvm.DairininVM.Juusho);
                        // The applicant text is also used as the shipping name, so both start
                        // identical before the PO-box and wrapping steps below.
                        SetXPathValue(doc, "//発送先/氏名", info);

                        // GetXPathValue returns an empty string when LglData is null or has no zip
                        // element, so both zip parts end up empty.
                        string zipcode = GetXPathValue(initvm.DairininVM.LglData, ".//zip");
                        string up3code = string.Empty;
                        string up4code = string.Empty;
                        // A value of exactly seven characters is split three plus four without any
                        // cleaning, so "123-456" gives "123" and "-456". Any other length keeps
                        // only ASCII and full-width digits and splits after the third digit:
                        // "123-4567" becomes "123" and "4567", and "12" becomes "12" with an empty
                        // second part.
                        if (zipcode.Length == 7)
                        {
                            up3code = zipcode.Substring(0, 3);
                            up4code = zipcode.Substring(3);
                        }
                        else
                        {
                            string numStr = string.Empty;
                            foreach (char c in zipcode)
                            {
                                if ("0123456789０１２３４５６７８９".Contains(c))
                                {
                                    numStr += c;
                                }
                            }
                            if (numStr.Length > 3)
                            {
                                up3code = numStr.Substring(0, 3);
                                up4code = numStr.Substring(3);
                            }
                            else
                            {
                                up3code = numStr;
                                up4code = string.Empty;
                            }
                        }
                        SetXPathValue(doc, "//発送先/郵便番号/上三桁", up3code);
                        SetXPathValue(doc, "//発送先/郵便番号/下四桁", up4code);
                    }
                    catch { }

                    //　私書箱情報
                    if (initvm.ShishobakoCtx != null)
                    {
                        try
                        {
                            // PO-box overrides apply only when the chosen office name equals the
                            // PO-box context's office. If ToukishoMei is null, Equals throws, and
                            // the catch skips all the overrides.
                            if (initvm.ToukishoMei.Equals(initvm.ShishobakoCtx.Toukisho))
                            {
                                //　申請人の氏名
                                foreach (XElement element in doc.Descendants("申請人情報"))
                                {
                                    // Only the first 申請人情報 element is changed. With flag "1" its
                                    // name is replaced by the whole PO-box name; otherwise the
                                    // PO-box suffix is appended to the current name.
                                    if (initvm.ShishobakoCtx.Seikyunin == "1")
                                    {
                                        element.Element("氏名").Value = initvm.ShishobakoCtx.Seikyunin_Zentai;
                                        break;
                                    }
                                    element.Element("氏名").Value = element.Element("氏名").Value + initvm.ShishobakoCtx.Seikyunin_Matsubi;
                                    break;
                                }

                                foreach (XElement element in doc.Descendants("発送先"))
                                {
                                    //　氏名
                                    if (initvm.ShishobakoCtx.SouhuShimei == "1")
                                    {
                                        // With flag "1" the shipping name is replaced. Otherwise
                                        // createHassousakiShimei wraps the existing name at 16
                                        // characters and appends the suffix, on a new line if it
                                        // does not fit.
                                        element.Element("氏名").Value = initvm.ShishobakoCtx.SouhuShimei_Zentai;
                                    }
                                    else
                                    {
                                        // 16桁で折り返す
                                        element.Element("氏名").Value = createHassousakiShimei(element.Element("氏名").Value, initvm.ShishobakoCtx.SouhuShimei_Matsubi);
                                    }

                                    // With address flag "1", the PO-box zip is split with the same
                                    // rules as above and the PO-box address is written. Otherwise
                                    // only the address is replaced by the dialog's Juusho, and the
                                    // zip written earlier stays.
                                    if (initvm.ShishobakoCtx.SouhuJuusho == "1")
                                    {
                                        string zipcode = initvm.ShishobakoCtx.SouhuJuusho_ZipCode;
                                        string up3code = string.Empty;
                                        string up4code = string.Empty;
                                        if (zipcode.Length == 7)
                                        {
                                            up3code = zipcode.Substring(0, 3);
                                            up4code = zipcode.Substring(3);
                                        }
                                        else
                                        {
                                            string numStr = string.Empty;
                                            foreach (char c in zipcode)
                                            {
                                                if ("0123456789０１２３４５６７８９".Contains(c))
                                                {
                                                    numStr += c;
                                                }
                                            }
                                            if (numStr.Length > 3)
                                            {
                                                up3code = numStr.Substring(0, 3);
                                                up4code = numStr.Substring(3);
                                            }
                                            else
                                            {
                                                up3code = numStr;
                                                up4code = string.Empty;
                                            }
                                        }
                                        element.Element("郵便番号").Element("上三桁").Value = up3code;
                                        element.Element("郵便番号").Element("下四桁").Value = up4code;
                                        element.Element("住所").Value = initvm.ShishobakoCtx.SouhuJuusho_Address;
                                        break;
                                    }

                                    element.Element("住所").Value = initvm.Juusho;
                                    break;
                                }
                            }
                        }
                        catch { }
                    }

                    // The office is resolved by looking up the dialog's name in the list chosen by
                    // Kubun. Only the first 宛先登記所 element is processed, and no match leaves every
                    // office element unchanged.
                    if (!string.IsNullOrEmpty(initvm.ToukishoMei))
                    {
                        foreach (XElement element in doc.Descendants("宛先登記所"))
                        {
                            //　登記所名
                            string toukisyoName = initvm.ToukishoMei;
                            //　登記所コード
                            string toukisyoCode = initvm.ToukishoCode;
                            //　区分
                            TokishoSiteSetKubun kubun = initvm.Kubun;

                            var toukisyo = ToukishoToolUtility.Instance.GetToukishoCode(kubun, toukisyoName);
                            if (toukisyo == null)
                            {
                                break;
                            }

                            element.Element("宛先登記所名").Value = toukisyo.ToukisyoName;
                            element.Element("登記所コード").Value = toukisyo.ToukisyoCode;

                            // The submission code and name come from the same lookup as the office
                            // elements. If either element is absent, XPathSelectElement returns
                            // null, the assignment throws, and the outer catch skips the
                            // conversion and the save.
                            var e = doc.XPathSelectElement("//提出先コード");
                            e.Value = toukisyo.ToukisyoCode;

                            var e2 = doc.XPathSelectElement("//提出先名称");
                            e2.Value = toukisyo.ToukisyoName;

                            break;
                        }
                    }

                    {
                        //　全角変換
                        string val = string.Empty;

                        //　申請人
                        val = GetXPathValue(doc, "//申請人情報/氏名");
                        // Final pass: the applicant name, shipping address, shipping name and both
                        // zip parts are converted to full width. The address and name are first
                        // wrapped at 16 characters per line by convLineStr.
                        SetXPathValue(doc, "//申請人情報/氏名", ToZenkaku(val));


                        //　発送先
                        val = GetXPathValue(doc, "//発送先/住所");
                        SetXPathValue(doc, "//発送先/住所", ToZenkaku(convLineStr(val, 16)));

                        val = GetXPathValue(doc, "//発送先/氏名");
                        SetXPathValue(doc, "//発送先/氏名", ToZenkaku(convLineStr(val, 16)));

                        val = GetXPathValue(doc, "//発送先/郵便番号/上三桁");
                        SetXPathValue(doc, "//発送先/郵便番号/上三桁", ToZenkaku(val));

                        val = GetXPathValue(doc, "//発送先/郵便番号/下四桁");
                        SetXPathValue(doc, "//発送先/郵便番号/下四桁", ToZenkaku(val));


                        // This is the only save in the method, so reaching it requires everything
                        // outside the inner try blocks to succeed.
                        doc.Save(workfile);
                    }
                }


            }
            catch { }


        }

        /// <summary>
        /// The existing name is wrapped at 16 characters, and its last line is tested together with
        /// the suffix. If that combination would need wrapping, the suffix goes on its own new
        /// line; otherwise it is appended directly. With a 10-character last line, an 8-character
        /// suffix gives 18 characters, so it becomes v + "\n" + suffix, while a 5-character suffix
        /// gives 15 characters and is appended. The suffix itself is never wrapped.
        /// </summary>
        private string createHassousakiShimei(string v, string addStr)
        {
            v = convLineStr(v, 16);
            string[] tmps = v.Split('\n');
            string tmp = tmps.ElementAt(tmps.Count()-1);
            //折り返し後かどうか判定:折り返している場合はそのままいれる
            string val = convLineStr(tmp + addStr, 16);
            if (val.Contains('\n'))
            {
                return v + "\n" + addStr;
            }
            else 
            {
                return v + addStr;
            }
        }
        //改行処理
        private string convLineStr(string val, int count) 
        {
            // Each line is cut at most once at count, and the remainder is not wrapped again. With
            // count 16, a 20-character line becomes 16 + "\n" + 4, and a 40-character line becomes
            // 16 + "\n" + 24. The separator is added only after non-empty output, so leading empty
            // lines are dropped while inner empty lines survive. A null value throws.
            string retVal = string.Empty;
            foreach (string tmp in val.Split('\n'))
            {
                if (!string.IsNullOrEmpty(retVal))
                {
                    retVal += "\n";
                }
                if (tmp.Length <= count)
                {
                    retVal += tmp;
                }
                else
                {
                    retVal += tmp.Substring(0, count);
                    retVal += "\n";
                    retVal += tmp.Substring(count);
                }
            }
            return retVal;
        }

        /// <summary>
        /// 供託書式の初期表示フォームで保存するデータ
        /// </summary>
        /// <param name="workfile"></param>
        /// <param name="initvm"></param>
        private void SaveKyoutakuInitData(string workfile, KyoutakuInitKohoVM initvm)
        {
            try
            {
                // Load or save failures are swallowed, and the file then keeps its template
                // content.
                var doc = XDocument.Load(workfile);
                {
                    string name = "供託者";
                    // The party element is 供託者 by default and 請求者 when the procedure ID starts
                    // with "HM091"; the agent block below uses the same name in "<party>の住所氏名".
                    if (!string.IsNullOrEmpty(initvm.TetsudukiId) && initvm.TetsudukiId.StartsWith("HM091"))
                    {
                        name = "請求者";
                    }

                    string kyoutakuShimei = initvm.KyoutakuShimei;

                    //　供託者の氏名
                    SetXPathValue(doc, "//" + name + "/氏名_自動反映", ToZenkaku(kyoutakuShimei));

                    //　提出先コード
                    SetXPathValue(doc, "//供託所の表示/提出先コード", initvm.ToukishoCode);

                    //　提出先名称
                    SetXPathValue(doc, "//供託所の表示/提出先名称", initvm.ToukishoMei);

                    //　供託者の代表者又は代理人
                    if (initvm.DairininVM != null)
                    {
                        DairininVM selectDairininInfo = initvm.DairininVM;

                        string j_name = GetXPathValue(selectDairininInfo.LglData, ".//j_name");
                        string j_katagaki = GetXPathValue(selectDairininInfo.LglData, ".//j_katagaki");

                        if (string.IsNullOrEmpty(j_name))
                        {
                            string DaireishaInfo = "（代理人）\n" + GetXPathValue(selectDairininInfo.LglData, ".//add_y") + "\n司法書士　"
                                + selectDairininInfo.Name;

                            SetXPathValue(doc, "//" + name + "の住所氏名/代表者等又は代理人住所氏名", ToZenkaku(DaireishaInfo));

                            DaireishaInfo = "司法書士　" + selectDairininInfo.Name;
                            //　申請者
                            SetXPathValue(doc, "//申請者情報/氏名", ToZenkaku(DaireishaInfo));

                            SetXPathValue(doc, "//申請者情報/電話番号", ToHankaku(GetXPathValue(selectDairininInfo.LglData, ".//tel")));

                        }
                        else
                        {
                            string DaireishaInfo = "（代理人）\n" + GetXPathValue(selectDairininInfo.LglData, ".//add_y") + "\n" + j_name + "　" + j_katagaki
                                + "　" + selectDairininInfo.Name;

                            SetXPathValue(doc, "//" + name + "の住所氏名/代表者等又は代理人住所氏名", ToZenkaku(DaireishaInfo));

                            DaireishaInfo = j_name + "　" + j_katagaki + "　" + selectDairininInfo.Name;
                            //　申請者
                            SetXPathValue(doc, "//申請者情報/氏名", ToZenkaku(DaireishaInfo));

                            SetXPathValue(doc, "//申請者情報/電話番号", ToHankaku(GetXPathValue(selectDairininInfo.LglData, ".//tel")));
                        }
                    }

                    // The file is saved even when no agent was chosen; in that case only the party
                    // name and office values were written.
                    doc.Save(workfile);
                }
            }
            catch { }
        }

        private string ToHankaku(string value)
        {
            // The text is converted to half width by the ZenkakuToHankaku extension, and any
            // remaining "‐" is then replaced with ASCII "-".
            string retStr = value.ZenkakuToHankaku().Replace("‐", "-");

            return retStr;
        }

        private string ToZenkaku(string value)
        {
            // This wraps the HankakuToZenkaku extension; callers convert to full width through
            // this one method.
            string retStr = value.HankakuToZenkaku();

            return retStr;
        }

        /// <summary>
        /// 成年後見書式の初期表示フォームで保存するデータ
        /// </summary>
        /// <param name="workfile"></param>
        /// <param name="initvm"></param>
        private void SaveSKoukenInitData(string workfile, SkoukenInitKohoVM initvm)
        {
            try
            {
                // When DairininVM is null, the file is only reloaded and saved without changes.
                // Any exception skips the save silently.
                var doc = XDocument.Load(workfile);
                {
                    //　申請者か、代理人か
                    if (initvm.DairininVM != null)
                    {

                        DairininVM selectPersonInfo = initvm.DairininVM;

                        // These fields hold what is taken from the person's LglData: the reading
                        // in katakana, the display name, the prefecture and the rest of the city,
                        // the town and block, the zip in two parts, and the phone in three parts.
                        string youmi = string.Empty;
                        string youmi2 = string.Empty;
                        string name = string.Empty;
                        string addr = string.Empty;
                        string addr2 = string.Empty;
                        string zipcode = string.Empty;
                        string zipcode2 = string.Empty;
                        string tel = string.Empty;
                        string tel_g = string.Empty;
                        string tel_k = string.Empty;
                        string tel_ko = string.Empty;

                        //　氏名のカナ
                        youmi = GetXPathValue(selectPersonInfo.LglData, ".//yomi").ToKatakana();

                        //　表示用氏名
                        name = GetXPathValue(selectPersonInfo.LglData, ".//name");

                        //　表示用住所
                        // 市
                        addr = GetXPathValue(selectPersonInfo.LglData, ".//add_y_shi");
                        addr2 = string.Empty;
                        string ken = string.Empty;
                        try
                        {
                            // When the city field is non-empty, SplitTodouhuken separates the
                            // prefecture. A found prefecture of at least three characters is kept
                            // in ken and the rest goes to addr2; otherwise the whole text goes to
                            // addr2 and ken stays empty.
                            if (!string.IsNullOrEmpty(addr))
                            {
                                ken = string.Empty;
                                string shi = string.Empty;
                                if (SplitTodouhuken(addr, out ken, out shi))
                                {
                                    if (!string.IsNullOrEmpty(ken) && ken.Length >= 3)
                                    {
                                        // A three-or-more-character prefecture that starts with 愛
                                        // and has 県 as its third character, but a middle character
                                        // that is neither 知 nor 媛, is set to 愛媛県. The following
                                        // check for a specific escaped middle character does the
                                        // same.
                                        if (ken.Substring(0, 1) == "愛" && ken.Substring(2, 1) == "県" && ken.Substring(1, 1) != "知" && ken.Substring(1, 1) != "媛")
                                        {
                                            ken = "愛媛県";
                                        }
                                        if (ken == "愛\uE4A8県")
                                        {
                                            ken = "愛媛県";
                                        }
                                        addr = ken;
                                        addr2 = shi;
                                    }
                                    else
                                    {
                                        addr2 = addr;
                                    }
                                }
                                else
                                {
                                    addr2 = addr;
                                }
                            }
                        }
                        catch
                        {
                    
                        }
                        // 町
                        youmi2 = GetXPathValue(selectPersonInfo.LglData, ".//add_y_aza") + GetXPathValue(selectPersonInfo.LglData, ".//add_y_ban");

                        // 郵便番号
                        zipcode = GetXPathValue(selectPersonInfo.LglData, ".//zip").ZenkakuToHankaku().Replace("-", "");
                        // The zip is converted to half width and "-" is removed. Exactly seven
                        // characters are split three plus four, as "123-4567" gives "123" and
                        // "4567"; any other length stays whole in the first part, and the second
                        // part is empty.
                        zipcode2 = string.Empty;
                        if (zipcode.Length == 7)
                        {
                            zipcode2 = zipcode.Substring(3);
                            zipcode = zipcode.Substring(0, 3);
                        }

                        // 電話番号
                        tel = GetXPathValue(selectPersonInfo.LglData, ".//tel").ZenkakuToHankaku();
                        // "‐" becomes "-", "(" is removed and ")" becomes "-", so "(03)1234-5678"
                        // becomes "03-1234-5678" and splits into three parts. Two parts leave the
                        // area code empty. Any other part count puts the whole string in the
                        // area-code field. A number with no hyphen leaves all three parts empty.
                        tel = tel.Replace("‐", "-");
                        tel = tel.Replace("(", "");
                        if (tel.Contains(")"))
                        {
                            tel = tel.Replace(")", "-");
                        }
                        tel_ko = string.Empty;
                        if (tel.Contains("-"))
                        {
                            string[] tels = tel.Split('-');
                            if (tels.Count() == 3)
                            {
                                tel_g = tels.ElementAt(0);
                                tel_k = tels.ElementAt(1);
                                tel_ko = tels.ElementAt(2);

                            }
                            else if (tels.Count() == 2)
                            {
                                tel_g = string.Empty;
                                tel_k = tels.ElementAt(0);
                                tel_ko = tels.ElementAt(1);
                            }
                            else
                            {
                                tel_g = tel;
                            }
                        }

                        string element = string.Empty;
                        // For the applicant role, the kana name is written as well; for the agent
                        // role the target is 代理人 and no kana is written.
                        if (initvm.IsShinseisha)
                        {
                            element = "申請者";
                            // カナ氏名
                            SetXPathValue(doc, "//" + element + "/カナ氏名", ToZenkaku(youmi));
                        }
                        else
                        {
                            element = "代理人";
                        }

                        if (!string.IsNullOrEmpty(element))
                        {

                            //　名前
                            SetXPathValue(doc, "//" + element + "/氏名", ToZenkaku(name));

                            // Address, zip and phone are written only when IsJuushoNoHanei is
                            // false. The prefecture is stored unconverted, the other address parts
                            // in full width, and zip and phone in half width.
                            if (!initvm.IsJuushoNoHanei)

                            {
                                SetXPathValue(doc, "//" + element + "/住所/都道府県", ken);
                                SetXPathValue(doc, "//" + element + "/住所/市区郡町村", ToZenkaku(addr2));
                                SetXPathValue(doc, "//" + element + "/住所/番地", ToZenkaku(youmi2));
                                SetXPathValue(doc, "//" + element + "/郵便番号/配達局番号", ToHankaku(zipcode));
                                SetXPathValue(doc, "//" + element + "/郵便番号/町域番号", ToHankaku(zipcode2));
                                SetXPathValue(doc, "//" + element + "/電話番号/市外局番", ToHankaku(tel_g));
                                SetXPathValue(doc, "//" + element + "/電話番号/市内局番", ToHankaku(tel_k));
                                SetXPathValue(doc, "//" + element + "/電話番号/加入者番号", ToHankaku(tel_ko));
                            }
                        }
                    }

                    // The file is saved whether or not a person was chosen.
                    doc.Save(workfile);
                }
            }
            catch { }
        }

        /// <summary>
        /// A text containing 県 with at least three characters is checked on its first three
        /// characters. Three four-character names are recognized from their first three characters;
        /// any other value is used only when its third character is 県. Otherwise 大阪府, 京都府, 東京都 and
        /// 北海道 are matched anywhere in the text. For example, "埼玉県X市" gives ken "埼玉県" and shi "X市".
        /// </summary>
        private bool SplitTodouhuken(string addr, out string ken, out string shi)
        {
            ken = string.Empty;
            shi = string.Empty;
            try
            {
                if (addr.Contains("県") && addr.Length >= 3)
                {
                    string todoufuken = addr.Substring(0, 3);
                    if (todoufuken == "神奈川")
                    {
                        ken = "神奈川県";
                    }
                    else if (todoufuken == "和歌山")
                    {
                        ken = "和歌山県";
                    }
                    else if (todoufuken == "鹿児島")
                    {
                        ken = "鹿児島県";
                    }
                    else if (todoufuken.Substring(2, 1) == "県")
                    {
                        ken = todoufuken;
                    }
                }
                else if (addr.Contains("府"))
                {
                    if (addr.Contains("大阪府"))
                    {
                        ken = "大阪府";
                    }
                    else if (addr.Contains("京都府"))
                    {
                        ken = "京都府";
                    }
                }
                else if (addr.Contains("東京都"))
                {
                    ken = "東京都";
                }
                else if (addr.Contains("北海道"))
                {
                    ken = "北海道";
                }

                if (!string.IsNullOrEmpty(ken))
                {
                    // Every occurrence of the prefecture is removed, not only the leading one, and
                    // when nothing was found shi is the whole text. The method returns true unless
                    // an exception occurs, such as a null addr.
                    shi = addr.Replace(ken, string.Empty);
                }
                else
                {
                    shi = addr;
                }

                return true;
            }
            catch { }

            return false;
        }

		public string GetAttributeValue(XElement element, string attrName)
		{
			try
			{
				// A null element or a missing attribute throws here, and the catch turns that into
				// an empty string.
				return element.Attribute(attrName).Value;
			}
			catch
			{ }

			return string.Empty;
		}

		/// <summary>
		/// XPathで、指定したノード上の値を取得する
		/// </summary>
		/// <param name="node">対象のノード</param>
		/// <param name="xpath">XPath文字列</param>
		/// <returns></returns>
		private string GetXPathValue(XNode node, string xpath)
		{
			// The result is the first match's Value, which concatenates all descendant text. An
			// empty string is returned when nothing matches or on any exception, such as a null
			// node or an invalid XPath, so callers cannot tell a missing node from an empty one.
			try
			{
				var ele = node.XPathSelectElement(xpath);

				if (ele != null)
				{
					return ele.Value;
				}
			}
			catch
			{ }

			return string.Empty;
		}

        private bool SetXPathValue(XNode node, string xpath, string value)
        {
            // Only the first matching element is set, and assigning Value replaces all of its
            // child nodes with one text node. False means nothing matched or an exception
            // occurred; the callers in this class ignore the result.
            try
            {
                var ele = node.XPathSelectElement(xpath);

                if (ele != null)
                {
                    ele.Value = value;
                    return true;
                }
            }
            catch
            { }

            return false;
        }

        public bool CreateHoseiTorisage(YoshikiSelectCtx ctx, HoseiTorisageCtx htCtx, out AnkenCtx resultCtx)
        {
            // The correction (補正) or withdrawal (取下) filing is built from the filing referenced by
            // htCtx. The method returns true only when a catalog entry supplies a non-empty ID for
            // the requested kind; otherwise it returns false before the work folder is touched.
            resultCtx = new AnkenCtx();

            //手続ID
            string tetsudukiID = string.Empty;
            // 書式名称
            string yoshikiMei = string.Empty;

            string resPackageName = string.Empty;


            string titlePrefix = string.Empty;

            // Other kinds leave the prefix empty, so the name and title below carry no kind
            // marker.
            switch (htCtx.Shubetsu)
            {
                case ShinseiYoshikiShubetsu.Hosei:
                    titlePrefix = "補正";
                    break;

                case ShinseiYoshikiShubetsu.Torisage:
                    titlePrefix = "取下";
                    break;
            }

            //　物件名
            string ankenMei = string.Empty;

            // TetsudukiMei becomes the category label plus the prefix, for example "請求補正"; types
            // not listed give just the prefix.
            switch (ctx.ShinseiType)
            {
                case ShinseiType.Otsugou:
                    ankenMei = "請求";
                    break;
                case ShinseiType.Kyoutaku:
                    ankenMei = "供託";
                    break;
                case ShinseiType.SKouken:
                    ankenMei = "後見";
                    break;
            }

            // 書式一覧を取得
            YoshikiInfoCollection yoshikiInfos = new YoshikiInfoCollection(ShinseiType.NoSelect);

            // The whole catalog is searched, and the first entry whose procedure, correction or
            // withdrawal ID equals the referenced ID is used. A reference to an earlier correction
            // therefore resolves to the same base form.
            YoshikiPackage package = null;
            foreach (YoshikiInfo yoshikiInfo in yoshikiInfos)
            {
                //　補正情報、取下げ情報であれば
                if (htCtx.TetsudukiId == yoshikiInfo.TetsudukiId || htCtx.TetsudukiId == yoshikiInfo.HoseiId || htCtx.TetsudukiId == yoshikiInfo.TorisageId)
                {
                    if (htCtx.Shubetsu == ShinseiYoshikiShubetsu.Hosei)
                    {
                        tetsudukiID = yoshikiInfo.HoseiId;

                        resultCtx.TetsudukiMei = ankenMei + titlePrefix;
                        resultCtx.RefferId = htCtx.RefferID.ID;
                        resultCtx.RefferHash = htCtx.RefferID.Hash;
                        resultCtx.RefferType = htCtx.RefferID.ShinseiType;
                    }
                    else if (htCtx.Shubetsu == ShinseiYoshikiShubetsu.Torisage)
                    {
                        // As the method stands, resPackageName is still empty here, so the catalog
                        // entry's withdrawal ID is the one used.
                        if (!string.IsNullOrEmpty(resPackageName))
                        {
                            tetsudukiID = resPackageName;
                        }
                        else
                        {
                            tetsudukiID = yoshikiInfo.TorisageId;
                        }
                        resultCtx.TetsudukiMei = ankenMei + titlePrefix;
                        resultCtx.RefferId = htCtx.RefferID.ID;
                        resultCtx.RefferHash = htCtx.RefferID.Hash;
                        resultCtx.RefferType = htCtx.RefferID.ShinseiType;
                    }
                    package = yoshikiInfo.Package;

                    break;
                }
            }

            if (!string.IsNullOrEmpty(tetsudukiID))
            {
                string TetsudukiID = tetsudukiID;

                //　参照が指定されてない場合には処理を抜け出す
                if (string.IsNullOrEmpty(TetsudukiID))
                {
                    return false;
                }

                //　最新の書式フォルダを取得
                string resPath = ResourceUpdateManager.Instance.GetLastestYoshikiFolder(TetsudukiID);

                //　作成し、フォルダをクリアし、フォルダをコピー
                string workFolder = ctx.LglShinseiFolder;

                // The work folder is wiped and recreated before copying, so earlier content is
                // lost.
                if (Directory.Exists(workFolder))
                {
                    Directory.Delete(workFolder, true);
                }
                Directory.CreateDirectory(workFolder);

                // 書式フォルダの内容をワークフォルダにコピー
                foreach (string resFile in Directory.GetFiles(resPath))
                {
                    string resFileName = Path.GetFileName(resFile);
                    string resFilePath = Path.Combine(resPath, resFileName);
                    string workFilePath = Path.Combine(workFolder, resFileName);

                    File.Copy(resFilePath, workFilePath);
                }

                // 被補正申請情報
                string hohoseiFolderPath = Path.Combine(htCtx.RefferID.GetShinseiDataRootPath(), "Shinsei");
                string hohoseiFilesFolder = string.Empty;
                // For a correction, the referenced filing's own files overwrite the template
                // copies, so the new form starts from the data entered before. For a withdrawal,
                // the template folder is copied again, which changes nothing except locating
                // workfile.
                if (htCtx.Shubetsu == ShinseiYoshikiShubetsu.Hosei)
                {
                    // 被補正申請のデータをコピー元とする
                    hohoseiFilesFolder = Path.Combine(htCtx.RefferID.GetShinseiDataRootPath(), "Shinsei");
                }
                else
                {
                    hohoseiFilesFolder = resPath;
                }


                // ワークフォルダにデータを上書きコピー、XMLファイルパスを記録
                string workfile = string.Empty;
                // workfile is searched first in this overlay folder, then in the work folder when
                // no overlay file starts with the correction or withdrawal id.
                foreach (string resFile in Directory.GetFiles(hohoseiFilesFolder))
                {
                    string resFileName = Path.GetFileName(resFile);
                    string resFilePath = Path.Combine(hohoseiFilesFolder, resFileName);
                    string workFilePath = Path.Combine(workFolder, resFileName);

                    // Overwrite is needed because the template copy has already placed files with
                    // the same names.
                    File.Copy(resFilePath, workFilePath, true);

                    if (resFileName.StartsWith(TetsudukiID, StringComparison.OrdinalIgnoreCase)
                        && Path.GetExtension(resFileName).StartsWith(".xml", StringComparison.OrdinalIgnoreCase))
                    {
                        workfile = workFilePath;
                    }
                }

                if (string.IsNullOrEmpty(workfile))
                {
                    // LastOrDefault picks the last matching work-folder file, and "??
                    // string.Empty" keeps workfile non-null when none matches.
                    workfile = Directory.GetFiles(workFolder).LastOrDefault(f => Path.GetFileName(f).StartsWith(TetsudukiID, StringComparison.OrdinalIgnoreCase)
                        && Path.GetExtension(f).StartsWith(".xml", StringComparison.OrdinalIgnoreCase)) ?? string.Empty;
                }

                //　添付ファイルのコピー
                try
                {
                    // Attachments listed in the referenced filing's index are copied.
                    // External-font resources go both to ExtFonts and to the work folder root,
                    // while annexes go to TenpuShorui only for corrections, so a withdrawal
                    // carries no annexes. The first failure stops the remaining copies silently.
                    SdsShinseiFolder originalfolder = SdsShinseiFolder.Open(hohoseiFolderPath);
                    if (originalfolder != null)
                    {
                        foreach (ISdsAttachmentResource resource in originalfolder.IndexRdf.GetAttachmentResources())
                        {
                            string safile = Path.Combine(hohoseiFolderPath, resource.FileName);

                            // 作成データ取得用をワーク領域にコピー　B1T：86　※ファイル名が重複している場合の対応
                            if (resource.IsExFont)
                            {
                                string exFontsFolder = Path.Combine(workFolder, "ExtFonts");
                                if (!Directory.Exists(exFontsFolder))
                                {
                                    Directory.CreateDirectory(exFontsFolder);
                                }

                                File.Copy(safile, Path.Combine(exFontsFolder, resource.FileName), true);
                                // #B3376対応
                                File.Copy(safile, Path.Combine(workFolder, resource.FileName), true);
                            }
                            else if (resource.IsAnnex)
                            {
                                if (htCtx.Shubetsu == ShinseiYoshikiShubetsu.Hosei)
                                {
                                    string tenpuShoruiFolder = Path.Combine(workFolder, "TenpuShorui");
                                    if (!Directory.Exists(tenpuShoruiFolder))
                                    {
                                        Directory.CreateDirectory(tenpuShoruiFolder);
                                    }

                                    File.Copy(safile, Path.Combine(tenpuShoruiFolder, resource.FileName), true);
                                }
                            }
                        }
                    }
                }
                catch { }

                //　初期化XSLを適用する
                if (!string.IsNullOrEmpty(workfile) && File.Exists(workfile) && package != null)
                {
                    //　初期データ
                    string init = string.Empty;
                    // The init file is chosen by kind from the catalog entry's package and
                    // resolved under AppResourcePath\Yoshiki\Init. It is applied only when the
                    // work file exists and the entry had a package.
                    switch (htCtx.Shubetsu)
                    {
                        case ShinseiYoshikiShubetsu.Hosei:
                            init = package.HoseiInit;
                            break;
                        case ShinseiYoshikiShubetsu.Torisage:
                            init = package.TorisageInit;
                            break;
                    }

                    if (!string.IsNullOrEmpty(init))
                    {
                        init = Path.Combine(Path.Combine(AnkenUtility.Instance.AppResourcePath, @"Yoshiki\Init"), init);

                        if (File.Exists(init))
                        {
                            XslConvert(TetsudukiID, workfile, init);

                            // After the transform, 【…】 placeholders are filled from the referenced
                            // folder's index.rdf and from its "<TetsudukiId>.xml". When that XML
                            // is absent, msDoc stays null and o: tags resolve to empty text. No
                            // try surrounds this step, so load failures propagate to the caller.
                            XDocument doc = XDocument.Load(workfile);
                            if (doc != null)
                            {
                                string shinseiDataFolderPath = Path.Combine(htCtx.RefferID.GetShinseiDataRootPath(), "Shinsei");
                                string msFilePath = Path.Combine(shinseiDataFolderPath, htCtx.TetsudukiId + ".xml");
                                XDocument msDoc = null;
                                if (File.Exists(msFilePath))
                                {
                                    msDoc = XDocument.Load(msFilePath);
                                }
                                ConvLglInitValue(doc.Root, shinseiDataFolderPath, htCtx.TetsudukiId, msDoc);
                                doc.Save(workfile);
                            }
                        }
                    }
                }


                AnkenCtx tmpAnkenInfo = AnkenCtxManager.Instance.LoadAnkenInfoXml(htCtx.RefferID.GetShinseiDataRootPath());
                if (tmpAnkenInfo != null)
                {
                    // The case name is the bracketed prefix before the referenced case's name, for
                    // example "【補正】" plus that name. Furigana, parties and memo are copied from
                    // it. The form name is read from the new folder only inside this branch, so
                    // without referenced case info yoshikiMei stays empty.
                    resultCtx.AnkenMei = "【" + titlePrefix + "】" + tmpAnkenInfo.AnkenMei;
                    resultCtx.NofuFurigana = tmpAnkenInfo.NofuFurigana;
                    resultCtx.Kanyosha = tmpAnkenInfo.Kanyosha;
                    resultCtx.Memo = tmpAnkenInfo.Memo;

                    try
                    {
                        SdsShinseiFolder atarashiFolder = SdsShinseiFolder.Open(workFolder);
                        if (atarashiFolder != null)
                        {
                            yoshikiMei = atarashiFolder.IndexRdf.KanriJoho.TetsuzukiYoshikiMeisho;
                        }
                    }
                    catch { }
                }

                resultCtx.Status = AnkenStatus.SakuseiChuu;
                resultCtx.YoshikiMei = yoshikiMei;
                resultCtx.TetsudukiId = tetsudukiID;
                resultCtx.PackageName = resPackageName;

                // The new case info is written under ctx.AnkenID's data root before true is
                // returned.
                AnkenCtxManager.Instance.CreateAnkenInfoXml(ctx.AnkenID.GetShinseiDataRootPath(), resultCtx);

                return true;
            }
            return false;
        }

        /// <summary>
        /// XSLで変換し、スタイルシートの指定を付加する
        /// </summary>
        /// <param name="tetsudukiId"></param>
        /// <param name="xmlPath"></param>
        /// <param name="xslPath"></param>
        private void XslConvert(string tetsudukiId, string xmlPath, string xslPath)
        {
            // The XML is transformed into a temp file, the temp file is copied over the original,
            // and a stylesheet instruction is added at the top. XsltSettings(false, true) disables
            // the document() function and enables embedded script, and the URL resolver lets the
            // stylesheet load includes. Every error is swallowed: if the transform fails before
            // the copy, the original XML stays unchanged.
            string tmpFile = Path.GetTempFileName();
            try
            {
                #region XsltTransform

                using (TextWriter output = new StreamWriter(tmpFile))
                {
                    XPathDocument doc = new XPathDocument(xmlPath);
                    XslCompiledTransform transformer = new XslCompiledTransform();
                    XsltSettings setting = new XsltSettings(false, true);
                    transformer.Load(xslPath, setting, new XmlUrlResolver());

                    transformer.Transform(doc, null, output);
                    // The writer is closed before the copy so the temp file is fully written and
                    // released; the using block disposes it again afterwards.
                    output.Close();
                    #endregion

                    try
                    {
                        File.Copy(tmpFile, xmlPath, true);

                        //出力後ファイルにxslを反映する
                        if (!string.IsNullOrEmpty(tetsudukiId))
                        {
                            // The instruction becomes the document's first node and names
                            // "<tetsudukiId>.xsl" relative to the XML. It is skipped for an empty
                            // ID.
                            XDocument doc2 = XDocument.Load(xmlPath);
                            doc2.AddFirst(
                                new XProcessingInstruction(
                                        "xml-stylesheet",
                                        "type='text/xsl' href='" + tetsudukiId + ".xsl'")
                                     );
                            doc2.Save(xmlPath);
                        }
                    }
                    catch { }
                }
            }
            catch { }
            finally
            {
                // The temp file is removed in every outcome, and a failed delete is ignored.
                if (File.Exists(tmpFile))
                {
                    try
                    {
                        File.Delete(tmpFile);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// 【】で囲まれたタグを最新値で置き換える
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="shinseiFolder"></param>
        /// <param name="tetsudukiId"></param>
        /// <param name="xdoc"></param>
        private void ConvLglInitValue(XElement parent, string shinseiFolder, string tetsudukiId, XDocument xdoc)
        {
            if (parent.Elements().Count() == 0)
            {
                // 終端節の場合

                string old = parent.Value;
                string rest = old;
                string value = string.Empty;

                while ((!string.IsNullOrEmpty(rest)
                    && rest.Contains("【")
                    && rest.Contains("】")
                    ))
                {
                    // The tag is the text after the first 【 up to the next 】; text before it is
                    // kept literally when the replacement is assembled.
                    string tag = string.Empty;
                    bool start = false;
                    foreach (char c in rest)
                    {
                        if (c == '】' && start)
                        {
                            break;
                        }
                        if (start)
                        {
                            tag += c;
                        }
                        if (c == '【')
                        {
                            start = true;
                        }
                    }

                    string retValue = string.Empty;

                    //　index.rdf
                    XDocument mddoc = null;

                    //　特殊処理
                    switch (tag)
                    {
                        case "被取下手続番号":
                            #region
                            {
                                if (!Directory.Exists(shinseiFolder))
                                {
                                    break;
                                }

                                // index.rdf is loaded again for each such tag, and an existing
                                // folder without it throws out of this method. A missing folder
                                // leaves the tag's value empty.
                                mddoc = XDocument.Load(Path.Combine(shinseiFolder, "index.rdf"));
                                if (mddoc != null)
                                {
                                    retValue = GetXPathValue(mddoc, "//手続ID");
                                }
                            }
                            #endregion
                            break;

                        case "被取下申請番号":
                            #region
                            {
                                if (!Directory.Exists(shinseiFolder))
                                {
                                    break;
                                }

                                mddoc = XDocument.Load(Path.Combine(shinseiFolder, "index.rdf"));
                                if (mddoc != null)
                                {
                                    retValue = GetXPathValue(mddoc, "//初回申請番号");
                                    if (!string.IsNullOrEmpty(retValue))
                                    {
                                        break;
                                    }
                                    retValue = GetXPathValue(mddoc, "//申請番号");
                                }
                            }
                            #endregion
                            break;
                    }

                    // "o:" is removed wherever it appears, and the rest is used as an XPath into
                    // the referenced XML; a null document or no match gives an empty value.
                    if (tag.Contains("o:"))
                    {
                        string path = tag.Replace("o:", string.Empty);
                        if (xdoc != null)
                        {
                            retValue = this.GetXPathValue(xdoc, path);
                        }
                    }

                    // The exact "【tag】" text is located, and the scan resumes after it by skipping
                    // the tag length plus the two brackets. When a 】 comes before any 【, the tag
                    // has no closing bracket and is not found, so the loop stops and the remaining
                    // text is kept unchanged.
                    int pos = rest.IndexOf("【" + tag + "】");
                    if (pos < 0)
                    {
                        break;
                    }
                    value += rest.Substring(0, pos) + retValue;
                    rest = rest.Substring(pos + tag.Length + 2);
                }
                value += rest;

                // The leaf is rewritten only when a replacement changed its text, so leaves
                // without placeholders keep their existing nodes.
                if (value != old)
                {
                    parent.Value = value;
                }
            }
            else
            {
                // 非終端節
                foreach (XElement child in parent.Elements())
                {
                    // Each child is processed with the same folder, ID and referenced document, so
                    // every leaf in the tree is handled against the same sources.
                    this.ConvLglInitValue(child, shinseiFolder, tetsudukiId, xdoc);
                }
            }
        }
    }
}
