/*
 * Holds two more export info types built like ExportTeikyouInfo: ExportTodokedeInfo for claim-form
 * files and ExportTokuteiFileInfo for right-specific files. Each Load fixes the relation kubun at
 * "1", the status kubun at "0" and the signature flag at "0". It derives both dates from the
 * timestamp in the file name and copies the applicant name and address from the parsed form.
 * Create and Import go through ExportUtil's shared info.xml layout.
 */
using System;
using System.IO;
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.ExportData.Model
{
    /// <summary>
    /// 閲覧様式.zip向け
    /// </summary>
    public class ExportTodokedeInfo : IExportInfo
    {
        #region info要素
        /// <summary>公開鍵 </summary>
        public string KeyPairPublicKey { get; set; }
        /// <summary>秘密鍵 </summary>
        public string KeyPairPrivateKey { get; set; }
        /// <summary>関係様式区分 </summary>
        public string KankeiYoshikiKubun { get; set; } // 1固定
        /// <summary>処理状況区分 </summary>
        public string ShoriJokyoKubun { get; set; } // 0:未登録？
        /// <summary>様式名 </summary>
        public string Kemmei { get; set; }
        /// <summary>署名有無フラグ </summary>
        public string ShomeiUmuFlag { get; set; }
        /// <summary>作成年月日 </summary>
        public string SakuseiNichiji { get; set; }
        /// <summary>最終更新年月日 </summary>
        public string SaishuKoshinNichiji { get; set; }
        /// <summary>依頼者氏名 </summary>
        public string ShinseishaShimei { get; set; }
        /// <summary>依頼者住所 </summary>
        public string ShinseishaJusho { get; set; }
        /// <summary>請求情報件数 </summary>
        public string BukkenKensu { get; set; }
        #endregion

        #region ファイル・スタイルシート情報
        /// <summary>ファイル名</summary>
        public string SrcFileName { get; set; }
        /// <summary>ファイルパス</summary>
        public string SrcFilePath { get; set; }
        /// <summary>スタイルシートファイル名</summary>
        public string StyleSheetFileName { get; set; }
        /// <summary>スタイルシートパス</summary>
        public string StyleSheetFilePath { get; set; }
        #endregion

        #region メソッド
        public void Load(string filepath, string sspath)
        {
            this.KeyPairPublicKey = string.Empty;
            this.KeyPairPrivateKey = string.Empty;
            this.KankeiYoshikiKubun = "1";
            this.ShoriJokyoKubun = "0";

            this.SrcFilePath = filepath;
            this.SrcFileName = System.IO.Path.GetFileName(filepath);
            this.StyleSheetFilePath = sspath;
            this.StyleSheetFileName = System.IO.Path.GetFileName(sspath);

            // プリンタ向けでは番号が付与されている
            // 202changeSurveyform_20130409160059_0001.xml
            string filename = System.IO.Path.GetFileName(filepath).ToLower();
            // Trace for the lowercased 202changesurveyform_20130409160059_0001.xml: everything up
            // to the first underscore goes, then .xml, then the _0001 suffix. That leaves
            // 20130409160059, 14 characters, used for both dates.
            filename = filename.Substring(filename.IndexOf("_") + 1); // 20130409161312_0001.xml
            filename = filename.Replace(".xml", string.Empty); // 20130409161312_0001
            // Keeps the whole name when it lacks a second underscore after the timestamp.
            filename = filename.IndexOf("_") < 0 ? filename : filename.Substring(0, filename.IndexOf("_")); // 20130409161312

            // Any other length, such as a name without an underscore, falls back to the current
            // time string.
            if (14 != filename.Length)
                filename = SikibetuUtil.GetDateTimeStrDateAndTime();

            Legal.Sikibetu.Teikyou.Model.TSJTodokedeData data = new Teikyou.Model.TSJTodokedeData();
            data = SikibetuUtil.LoadClaimform(filepath);

            this.Kemmei = "登記済証等の滅失による届出書";
            this.ShomeiUmuFlag = "0"; // 署名有無フラグ// XMLファイルにも署名を含まないことを確認
            this.SakuseiNichiji = SikibetuUtil.DateStrToNormalDateFormat(filename);
            this.SaishuKoshinNichiji = SikibetuUtil.DateStrToNormalDateFormat(filename);
            // The name comes from the first ShimeiGaikokujinNameInfo entry, so the parsed form
            // must hold at least one. Otherwise the exception is not caught here and propagates
            // out of ExportCtx.Load.
            this.ShinseishaShimei = data.Form1310Type_0_20130406_Type.IraimotoInfocus.Iraisha.ShimeiGaikokujinNameInfo[0].Simei;
            this.ShinseishaJusho = data.Form1310Type_0_20130406_Type.IraimotoInfocus.Iraisha.JusyoTyoume;
            this.BukkenKensu = "1";
        }

        public void Create(string filepath)
        {
            ExportUtil.CreateInfoXML(this, filepath);
        }

        public void Import(string filepath)
        {
            ExportUtil.ImportInfoXML(this, filepath);
        }
        #endregion
    }

    /// <summary>
    /// 権利に関する識別情報
    /// </summary>
    public class ExportTokuteiFileInfo : IExportInfo
    {
        #region info要素
        /// <summary>公開鍵 </summary>
        public string KeyPairPublicKey { get; set; }
        /// <summary>秘密鍵 </summary>
        public string KeyPairPrivateKey { get; set; }
        /// <summary>関係様式区分 </summary>
        public string KankeiYoshikiKubun { get; set; } // 1固定
        /// <summary>処理状況区分 </summary>
        public string ShoriJokyoKubun { get; set; } // 0:未登録？
        /// <summary>様式名 </summary>
        public string Kemmei { get; set; }
        /// <summary>署名有無フラグ </summary>
        public string ShomeiUmuFlag { get; set; }
        /// <summary>作成年月日 </summary>
        public string SakuseiNichiji { get; set; }
        /// <summary>最終更新年月日 </summary>
        public string SaishuKoshinNichiji { get; set; }
        /// <summary>依頼者氏名 </summary>
        public string ShinseishaShimei { get; set; }
        /// <summary>依頼者住所 </summary>
        public string ShinseishaJusho { get; set; }
        /// <summary>請求情報件数 </summary>
        public string BukkenKensu { get; set; }
        #endregion

        #region ファイル・スタイルシート情報
        /// <summary>ファイル名</summary>
        public string SrcFileName { get; set; }
        /// <summary>ファイルパス</summary>
        public string SrcFilePath { get; set; }
        /// <summary>スタイルシートファイル名</summary>
        public string StyleSheetFileName { get; set; }
        /// <summary>スタイルシートパス</summary>
        public string StyleSheetFilePath { get; set; }
        #endregion

        #region メソッド
        /// <summary>
        /// Same steps as ExportTodokedeInfo.Load, differing only in the loader, the form title and
        /// where the applicant fields are read.
        /// </summary>
        public void Load(string filepath, string sspath)
        {
            this.KeyPairPublicKey = string.Empty;
            this.KeyPairPrivateKey = string.Empty;
            this.KankeiYoshikiKubun = "1";
            this.ShoriJokyoKubun = "0";

            this.SrcFilePath = filepath;
            this.SrcFileName = System.IO.Path.GetFileName(filepath);
            this.StyleSheetFilePath = sspath;
            this.StyleSheetFileName = System.IO.Path.GetFileName(sspath);

            // プリンタ向けでは番号が付与されている
            // 203changeSurveyform_20130409160731.xml
            string filename = System.IO.Path.GetFileName(filepath).ToLower();
            // 203changesurveyform_20130409160731.xml has one underscore, so after .xml is removed
            // no underscore is left. The conditional then keeps 20130409160731 whole, 14
            // characters.
            filename = filename.Substring(filename.IndexOf("_") + 1); // 20130409161312_0001.xml
            filename = filename.Replace(".xml", string.Empty); // 20130409161312_0001
            filename = filename.IndexOf("_") < 0 ? filename : filename.Substring(0, filename.IndexOf("_")); // 20130409161312

            if (14 != filename.Length)
                filename = SikibetuUtil.GetDateTimeStrDateAndTime();

            Legal.Sikibetu.Teikyou.Model.TSJTokuteiData data = new Teikyou.Model.TSJTokuteiData();
            data = SikibetuUtil.LoadRightspecific(filepath);

            this.Kemmei = "権利に関する識別情報";
            this.ShomeiUmuFlag = "0"; // 署名有無フラグ// XMLファイルにも署名を含まないことを確認
            this.SakuseiNichiji = SikibetuUtil.DateStrToNormalDateFormat(filename);
            this.SaishuKoshinNichiji = SikibetuUtil.DateStrToNormalDateFormat(filename);
            // Unlike the claim form, the name here is a single ShimeiInfo value rather than the
            // first of a list.
            this.ShinseishaShimei = data.Form2500Type_0_20130406_Type.Iraimoto.InfoMain.ShimeiInfo.Simei;
            this.ShinseishaJusho = data.Form2500Type_0_20130406_Type.Iraimoto.InfoMain.JusyoTyoume;
            this.BukkenKensu = "1";
        }

        public void Create(string filepath)
        {
            ExportUtil.CreateInfoXML(this, filepath);
        }

        public void Import(string filepath)
        {
            ExportUtil.ImportInfoXML(this, filepath);
        }
        #endregion
    }
}
