/*
 * Holds one identification-information record: property and receipt-number strings exposed through
 * ISikibetuTeikyou, plus public fields for the encrypted value, work paths, hash, dates and status
 * flags. The constructor runs InitData, so every record starts with empty strings and four fixed
 * classification defaults. CreateToukiSikibetuEncrypt encrypts a plain value through
 * FenrobexUtil.Instance and stores it in CryptSikibetu. DataSetSikibetuTeikyou pushes the
 * interface fields onto another ISikibetuTeikyou, and GetCloneObject makes a shallow copy without
 * the XML identifier.
 */
using Legal.Sikibetu.Util.Private;
using System.Windows;

namespace Legal.Sikibetu.Teikyou.Model
{
    /// <summary>
    /// 登記識別情報ファイル記録
    /// </summary>
    public class TSJTeikyouData : ISikibetuTeikyou
    {
        /// <summary>物件種別 </summary>
        public string BukkenSyubetu { get; set; }

        /// <summary>物件の種類</summary>
        public string BukkenKind{get; set;}

        /// <summary>所在</summary>
        public string Syozai{get; set;}

        /// <summary>地番</summary>
        public string Tiban{get; set;}

        /// <summary>原本登記所の番号</summary>
        public string HdoBangou { get; set; }

        /// <summary>受付区分</summary>
        public string UketukeKubun { get; set; }

        /// <summary>受付種別</summary>
        public string UketukeSyubetu { get; set; }

        /// <summary>受付番号本番</summary>
        public string UketukeHonban { get; set; }

        /// <summary>受付番号枝番</summary>
        public string UketukeEdaban { get; set; }

        /// <summary>受付番号同順位付加符号</summary>
        public string UketukeDoujuniHugou { get; set; }

        /// <summary>受付番号順位番号</summary>
        public string UketukeJuniBangou { get; set; }

        /// <summary>受付年月日</summary>
        public string UketukeDate { get; set; }

        /// <summary>作成年月日</summary>
        public string SakuseiDate { get; set; }

        /// <summary>目的</summary>
        public string Mokuteki{get; set;}

        /// <summary>権利者の概略</summary>
        public string KenrisyaSummaryStr{get; set;}

        /// <summary>義務者の氏名</summary>
        public string GimusyaSimei{get; set;}

        /// <summary>義務者の住所</summary>
        public string GimusyaJuusyo{get; set;}

        /// <summary>義務者の生年月日</summary>
        public string GimusyaBirthDate{get; set;}

        /// <summary>暗号化された登記識別情報</summary>
        public string CryptSikibetu = string.Empty;

        /// <summary>識別情報データ作成年月日</summary>
        public string SakuseiNengappi = string.Empty;

        /// <summary>作業ディレクトリ</summary>
        public string WorkPath = string.Empty;

        /// <summary>外部ファイルの作業ディレクトリ</summary>
        public string ExtWorkPath = string.Empty;

        /// <summary>XMLファイルを一意に識別するID</summary>
        public string LglIdentify = string.Empty;

        /// <summary>識別情報ファイルのハッシュ値</summary>
        public string TSJHashValue = string.Empty;

        /// <summary>ハッシュ値の計算に利用したアルゴリズム</summary>
        public string TSJHashAlgorizm = string.Empty;

        public string ExtCreateDate = string.Empty;

        public string SignedDate = string.Empty;

        public string ExtFile = string.Empty;

        public string ModDate=string.Empty;

        /// <summary>登記識別情報ファイルの添付ファイルの更新前のファイル名</summary>
        public string OldExtFile=string.Empty;

        /// <summary>登記識別情報ファイルの添付ファイルの更新後のファイル名</summary>
        public string NewExtFile = string.Empty;

        public bool IsCreated = false;
        public bool IsSigned = false;

        /// <summary>
        /// This property is not assigned in InitData, so it stays null until a caller sets it.
        /// </summary>
        public string InitializedTokiShikibetsuJoho { get; set; }

        public bool Disabled = false;

        /// <summary>名義人の氏名</summary>
        public string MeigininName { get; set; }

        /// <summary>名義人の住所</summary>
        public string MeigininAddr { get; set; }

        /// <summary>
        /// Only properties are reset here; the public fields already start empty through their
        /// initializers. MeigininName, MeigininAddr and InitializedTokiShikibetuJoho are not
        /// touched, so they start null rather than empty.
        /// </summary>
        private void InitData()
        {
            Mokuteki = string.Empty;
            GimusyaSimei = string.Empty;
            GimusyaJuusyo = string.Empty;
            GimusyaBirthDate = string.Empty;
            KenrisyaSummaryStr = string.Empty;
            Syozai = string.Empty;
            Tiban = string.Empty;
            HdoBangou = string.Empty;
            UketukeHonban = string.Empty;
            UketukeEdaban = string.Empty;
            UketukeDoujuniHugou = string.Empty;
            UketukeJuniBangou = string.Empty;
            UketukeDate = string.Empty;
            SakuseiDate = string.Empty;

            // These four are the defaults a new record shows: an empty BukkenSyubetu, "所在" for the
            // kind, "甲区" for the receipt section and "受付番号" for the receipt type.
            BukkenSyubetu = "";
            BukkenKind = "所在";
            UketukeKubun = "甲区";
            UketukeSyubetu = "受付番号";
        }

        /// <summary>
        /// MemberwiseClone copies every field and property reference, so the clone starts with the
        /// same paths, hash, flags and encrypted value as this instance.
        /// </summary>
        public TSJTeikyouData GetCloneObject()
        {
            TSJTeikyouData cloneddata = MemberwiseClone() as TSJTeikyouData;
            if(cloneddata != null)
            {
                // Clearing it means the copy does not reuse the ID of this instance's XML file.
                cloneddata.LglIdentify = string.Empty;
            }
            return cloneddata;
        }

        /// <summary>
        /// Runs InitData, so callers get the fixed defaults without setting anything.
        /// </summary>
        public TSJTeikyouData()
        {
            InitData();
        }

        /// <summary>登記識別情報の暗号化</summary>
        /// <param name="sikibetu">登記識別情報</param>
        public void CreateToukiSikibetuEncrypt(string sikibetu)
        {
            // The encryptor reports failure through this ref string, not through an exception or
            // return value; an empty string after the call means success.
            string comCryptErrMsg = string.Empty;
            string chkCrypt = FenrobexUtil.Instance.Encrypt(sikibetu, ref comCryptErrMsg);

            // On failure the message is shown with the caption "登記識別情報関連API" and CryptSikibetu
            // keeps its previous value, which is empty on a new record.
            if (!string.IsNullOrEmpty(comCryptErrMsg))
            {
                MessageBox.Show(comCryptErrMsg, "登記識別情報関連API");
                return;
            }

            CryptSikibetu = chkCrypt;
        }

        //登記識別情報ファイルにデータを設定
        public void DataSetSikibetuTeikyou(ISikibetuTeikyou st)
        {
            st.BukkenKind = this.BukkenKind;
            st.BukkenSyubetu = this.BukkenSyubetu;
            st.GimusyaBirthDate = this.GimusyaBirthDate;
            st.GimusyaJuusyo = this.GimusyaJuusyo;
            st.GimusyaSimei = this.GimusyaSimei;
            st.HdoBangou = this.HdoBangou;
            st.KenrisyaSummaryStr = this.KenrisyaSummaryStr;
            st.Mokuteki = this.Mokuteki;
            st.SakuseiDate = this.SakuseiDate;
            st.Syozai = this.Syozai;
            st.Tiban = this.Tiban;
            st.UketukeDate = this.UketukeDate;
            st.UketukeDoujuniHugou = this.UketukeDoujuniHugou;
            st.UketukeEdaban = this.UketukeEdaban;
            st.UketukeHonban = this.UketukeHonban;
            st.UketukeJuniBangou = this.UketukeJuniBangou;
            st.UketukeKubun = this.UketukeKubun;
            st.UketukeSyubetu = this.UketukeSyubetu;
        }
    }
}
