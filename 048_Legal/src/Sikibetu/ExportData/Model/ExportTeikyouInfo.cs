/*
 * Describes one offer-form XML file for the export. Load fills the info fields from the file name
 * and the parsed form, and Create and Import write and read them as info.xml through ExportUtil.
 * The relation kubun is fixed at "1", the status kubun at "4", and the key pair starts empty.
 */
using System;
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.ExportData.Model
{
    /// <summary>
    /// 提供様式向け
    /// </summary>
    public class ExportTeikyouInfo : IExportInfo
    {
        #region info要素
        /// <summary>公開鍵 </summary>
        public string KeyPairPublicKey { get; set; }
        /// <summary>秘密鍵 </summary>
        public string KeyPairPrivateKey { get; set; }
        /// <summary>関係様式区分 </summary>
        public string KankeiYoshikiKubun { get; set; } // 1固定
        /// <summary>処理状況区分 </summary>
        public string ShoriJokyoKubun { get; set; } // 4:処理済み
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
            // The keys start empty. CreateInfoXML writes an empty KeyPair element, so they are not
            // exported from here.
            this.KeyPairPublicKey = string.Empty;
            this.KeyPairPrivateKey = string.Empty;
            this.KankeiYoshikiKubun = "1";
            this.ShoriJokyoKubun = "4";
            
            this.SrcFilePath = filepath;
            this.SrcFileName = System.IO.Path.GetFileName(filepath);
            this.StyleSheetFilePath = sspath;
            this.StyleSheetFileName = System.IO.Path.GetFileName(sspath);

            // プリンタ向けでは番号が付与されている
            // 001offerform_20130409161312_0001.xml
            string filename = System.IO.Path.GetFileName(filepath).ToLower();
            // The timestamp is cut out of the name in three steps. With no underscore at all,
            // IndexOf returns -1 and Substring(0) keeps the whole name: offerform.xml becomes
            // offerform, which has 9 characters and falls back to the current time below.
            filename = filename.Substring(filename.IndexOf("_") + 1); // 20130409161312_0001.xml
            filename = filename.Replace(".xml", string.Empty); // 20130409161312_0001
            // When no second underscore is present, the name without the "_0001" suffix is kept
            // as it is.
            if (filename.IndexOf("_") >= 0)
                filename = filename.Substring(0, filename.IndexOf("_")); // 20130409161312

            // Only a 14-character stamp is kept. Any other length uses the current time string for
            // both dates instead.
            if (14 != filename.Length)
                filename = SikibetuUtil.GetDateTimeStrDateAndTime(DateTime.Now);

            Legal.Sikibetu.Teikyou.Model.TSJTeikyouData data = new Teikyou.Model.TSJTeikyouData();
            // The parsed form supplies IsSigned for the signature flag, and GimusyaSimei and
            // GimusyaJuusyo for the applicant name and address.
            data = SikibetuUtil.LoadOfferform(filepath);

            this.Kemmei = "登記識別情報提供様式";
            
            if (data.IsSigned == true)
                this.ShomeiUmuFlag = "1";
            else
                this.ShomeiUmuFlag = "0";

            // Creation and last-update dates come from the same stamp, so they are always equal.
            this.SakuseiNichiji = SikibetuUtil.DateStrToNormalDateFormat(filename);
            this.SaishuKoshinNichiji = SikibetuUtil.DateStrToNormalDateFormat(filename);
            this.ShinseishaShimei = data.GimusyaSimei;
            this.ShinseishaJusho = data.GimusyaJuusyo;
            this.BukkenKensu = "1";
        }

        public void Create(string filepath)
        {
            // ExportUtil reads and writes only IExportInfo members, so all info classes share one
            // info.xml layout.
            ExportUtil.CreateInfoXML(this, filepath);
        }

        public void Import(string filepath)
        {
            ExportUtil.ImportInfoXML(this, filepath);
        }
        #endregion
    }
}
