/*
 * Holds one involved party as the key/value bag inherited from EntityBase. Each property is a
 * typed view over a fixed key, many of them Japanese column names, so every read goes back to the
 * bag, and missing keys read as empty strings or fallback values. ToKanyosyaAccessor and
 * FromKanyosyaAccessor translate between this bag and the KanyosyaAccessor model, mapping kind,
 * contact slots, gender words and the client role in both directions. The contact titles written
 * on import are the ones recognised on export, so phone, fax, mobile and e-mail survive a round
 * trip.
 */
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using JalsaLia.Util;

using System;

namespace JalsaLia.JALBEVIK.Attend.Model {
    /// <summary>
    /// 関与者ドメインで使用する関与者ドメインモデル
    /// ※　エンティティのフィールドは必ずgetter,setterで呼び出すこと。
    /// </summary>
    public class AttendEntity : EntityBase {
        
        //=============================================================================================================
        //内部プロパティ
        #region 内部プロパティ履行
        public AttendEntity() { 

        }

        /// <summary>
        /// A null bag leaves the entity empty, since the base constructor copies only a non-null
        /// bag.
        /// </summary>
        public AttendEntity(IKVBag kvb) : base(kvb) {

        }

        /// <summary>
        /// 関与者ID
        /// </summary>
        public int AttendID {
            // AttendDA.Get filters on this key, and AttendDA.Set copies it into SaimusyaID or
            // SaikensyaID when saving types 101 and 102.
            get { return getValueInt("AttendID"); }
            set { setValueInt("AttendID", value); }
        }

        /// <summary>
        /// 登録日
        /// </summary>
        public DateTime AttendDate {
            // Stored as yyyyMMdd text, so only the day survives; a value that does not form a
            // valid date reads back as DateTime.MinValue.
            get { return getValueDate("AttendDate"); }
            set { setValueDate("AttendDate", value); }
        }

        /// <summary>
        /// 更新日
        /// </summary>
        public DateTime AttendUpdate {
            get { return getValueDate("AttendUpdate"); }
            set { setValueDate("AttendUpdate", value); }
        }

        /// <summary>
        /// 削除フラグ
        /// </summary>
        public bool DelFlag {
            // Uses the key AttendDelFlag, the same key AttendDA.GetNotDeletedOption filters on,
            // and is stored as "1" or "0".
            get { return GetValueBool("AttendDelFlag"); }
            set { SetValueBool("AttendDelFlag", value); }
        }
        
        /// <summary>
        /// 背景色
        /// </summary>
        public string AttendColor {
            get { return getValueString("AttendColor"); }
            set { setValueString("AttendColor", value); }
        }
        
        /// <summary>
        /// 種別ID
        /// </summary>
        public int AttendTypeID {
            // AttendDA.Set compares this with 101 and 102 to decide whether an extension table is
            // written as well; any other value writes only the Attend row.
            get { return getValueInt("AttendTypeID"); }
            set { setValueInt("AttendTypeID", value); }
        }
        
        /// <summary>
        /// 事件ID
        /// </summary>
        public int BaseID {
            // AttendDA.GetJikenBaseOption filters on this key when listing the parties of one
            // case.
            get { return getValueInt("BaseID"); }
            set { setValueInt("BaseID", value); }
        }

        /// <summary>
        /// 個人法人ID
        /// </summary>
        public int AddressID {
            get { return getValueInt("AddressID"); }
            set { setValueInt("AddressID", value); }
        }

        //=============================================================================================================
        #region JalsaLia.ExternalAccessと同じプロパティ(上から順番)
        
        /// <summary>
        /// 関連
        /// </summary>
        public string Relation {
            // ToKanyosyaAccessor adds a role only when this equals 依頼者 exactly.
            // FromKanyosyaAccessor sets it to that text when the accessor carries such a role.
            get { return getValueString("関連"); }
            set { setValueString("関連", value); }
        }

        /// <summary>
        /// 名簿区分
        /// </summary>
        public string Kubun {
            // ToKanyosyaAccessor reads this to pick the accessor type: 法人 and 他団体 give Hojin, and
            // every other value, including empty, gives Kojin.
            get { return getValueString("名簿区分"); }
            set { setValueString("名簿区分", value); }
        }
        
        /// <summary>
        /// よみ
        /// </summary>
        public string Reading {
            get { return getValueString("よみ"); }
            set { setValueString("よみ", value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name {
            get { return getValueString("名称"); }
            set { setValueString("名称", value); }
        }

        /// <summary>
        /// 郵便番号
        /// </summary>
        public string Zip {
            get { return getValueString("Zip"); }
            set { setValueString("Zip", value); }
        }
        
        /// <summary>
        /// 住所１
        /// </summary>
        public string AddressPrehalf {
            get { return getValueString("住所１"); }
            set { setValueString("住所１", value); }
        }
        
        /// <summary>
        /// 住所２
        /// </summary>
        public string AddressTrailer {
            get { return getValueString("住所２"); }
            set { setValueString("住所２", value); }
        }

        /// <summary>
        /// 連絡先名称１
        /// </summary>
        public string ContactName1 {
            // On export each of the four title/number pairs goes through setContactNo, which
            // places the number by its title. On import FromKanyosyaAccessor always writes the
            // titles 電話, FAX, 携帯電話 and E-Mail into slots one to four.
            get { return getValueString("連絡先１"); }
            set { setValueString("連絡先１", value); }
        }

        /// <summary>
        /// 連絡先番号１
        /// </summary>
        public string ContactNo1 {
            get { return getValueString("連絡番号１"); }
            set { setValueString("連絡番号１", value); }
        }

        /// <summary>
        /// 連絡先名称２
        /// </summary>
        public string ContactName2 {
            get { return getValueString("連絡先２"); }
            set { setValueString("連絡先２", value); }
        }

        /// <summary>
        /// 連絡先番号２
        /// </summary>
        public string ContactNo2 {
            get { return getValueString("連絡番号２"); }
            set { setValueString("連絡番号２", value); }
        }

        /// <summary>
        /// 連絡先名称３
        /// </summary>
        public string ContactName3 {
            get { return getValueString("連絡先３"); }
            set { setValueString("連絡先３", value); }
        }

        /// <summary>
        /// 連絡先番号３
        /// </summary>
        public string ContactNo3 {
            get { return getValueString("連絡番号３"); }
            set { setValueString("連絡番号３", value); }
        }

        /// <summary>
        /// 連絡先名称４
        /// </summary>
        public string ContactName4 {
            get { return getValueString("連絡先４"); }
            set { setValueString("連絡先４", value); }
        }

        /// <summary>
        /// 連絡先番号４
        /// </summary>
        public string ContactNo4 {
            get { return getValueString("連絡番号４"); }
            set { setValueString("連絡番号４", value); }
        }

        /// <summary>
        /// 送付先名称
        /// </summary>
        public string SendTarget {
            // The send-to, honorific and receiver fields from here on are plain bag entries that
            // neither accessor method reads or writes.
            get { return getValueString("送付先名"); }
            set { setValueString("送付先名", value); }
        }

        /// <summary>
        /// 送付先宛名
        /// </summary>
        public string SendtargetName {
            get { return getValueString("送付先宛名"); }
            set { setValueString("送付先宛名", value); }
        }
        
        /// <summary>
        /// 送付先郵便番号
        /// </summary>
        public string SendtargetZip {
            get { return getValueString("送付先Zip"); }
            set { setValueString("送付先Zip", value); }
        }

        /// <summary>
        /// 送付先住所１
        /// </summary>
        public string SendTargetAddressPrehalf {
            get { return getValueString("送付先住所１"); }
            set { setValueString("送付先住所１", value); }
        }

        /// <summary>
        /// 送付先住所２
        /// </summary>
        public string SendTargetAddressTrailer {
            get { return getValueString("送付先住所２"); }
            set { setValueString("送付先住所２", value); }
        }

        /// <summary>
        /// 敬称
        /// </summary>
        public string Suffix {
            get { return getValueString("敬称"); }
            set { setValueString("敬称", value); }
        }

        /// <summary>
        /// 受取人氏名
        /// </summary>
        public string ReceiverName {
            get { return getValueString("受取人氏名"); }
            set { setValueString("受取人氏名", value); }
        }

        /// <summary>
        /// 受取人部署
        /// </summary>
        public string ReceiverDepartment {
            get { return getValueString("受取人部署"); }
            set { setValueString("受取人部署", value); }
        }
        
        /// <summary>
        /// 受取人肩書
        /// </summary>
        public string ReceiverTitle {
            get { return getValueString("受取人肩書"); }
            set { setValueString("受取人肩書", value); }
        }

        /// <summary>
        /// メモ
        /// </summary>
        public string Memo {
            // Stored under the key 関与者メモ, not under a key named Memo.
            get { return getValueString("関与者メモ"); }
            set { setValueString("関与者メモ", value); }
        }

        //=============================================================================================================
        #region 関与者側個人　不使用(XML検索)部分

        /// <summary>
        /// 金融機関名
        /// </summary>
        public string BankName {
            // Kept in the bag under 金融機関名, like the other bank fields, but neither accessor method
            // reads or writes it.
            get { return getValueString("金融機関名"); }
            set { setValueString("金融機関名", value); }
        }

        /// <summary>
        /// 口座番号
        /// </summary>
        public string BankAccount {
            get { return getValueString("口座番号"); }
            set { setValueString("口座番号", value); }
        }

        /// <summary>
        /// 口座名義人
        /// </summary>
        public string BankOwner {
            get { return getValueString("口座名義人"); }
            set { setValueString("口座名義人", value); }
        }

        /// <summary>
        /// 本籍地
        /// </summary>
        public string Honseki {
            get { return getValueString("本籍住所１"); }
            set { setValueString("本籍住所１", value); }
        }

        /// <summary>
        /// 誕生日
        /// </summary>
        public DateTime Birth {
            // ToKanyosyaAccessor treats MinValue and MaxValue as "no birthday". This covers the
            // MinValue that getValueDate returns for a missing or invalid entry.
            get { return getValueDate("生年月日"); }
            set { setValueDate("生年月日", value); }
        }

        /// <summary>
        /// 年齢
        /// </summary>
        public int Old {
            // FromKanyosyaAccessor sets this from the birthday as whole years up to today. Setting
            // Birth through its own setter does not recalculate it.
            get { return getValueInt("年齢"); }
            set { setValueInt("年齢", value); }
        }

        /// <summary>
        /// 性別
        /// </summary>
        /// 個人　列挙連動
        public string Gender {
            // Holds 男性 or 女性 after an import; on export, 男 and 女 are accepted as well.
            get { return getValueString("性別"); }
            set { setValueString("性別", value); }
        }

        /// <summary>
        /// 勤務先郵便番号
        /// </summary>
        public string OfficeZip {
            get { return getValueString("勤務先Zip"); }
            set { setValueString("勤務先Zip", value); }
        }

        /// <summary>
        /// 勤務先住所１
        /// </summary>
        public string OfficeAddressPrehalf {
            get { return getValueString("勤務先住所１"); }
            set { setValueString("勤務先住所１", value); }
        }

        /// <summary>
        /// 勤務先住所２
        /// </summary>
        public string OfficeAddressTrailer {
            get { return getValueString("勤務先住所２"); }
            set { setValueString("勤務先住所２", value); }
        }

        /// <summary>
        /// 勤務先名称
        /// </summary>
        public string OfficeName {
            get { return getValueString("勤務先名称"); }
            set { setValueString("勤務先名称", value); }
        }

        /// <summary>
        /// 勤務先部署
        /// なし
        /// </summary>
        public string OfficeDepartment {
            get { return getValueString("勤務先部署"); }
            set { setValueString("勤務先部署", value); }
        }

        /// <summary>
        /// 勤務先役職
        /// なし
        /// </summary>
        public string OfficeTitle {
            get { return getValueString("勤務先役職"); }
            set { setValueString("勤務先役職", value); }
        }
        #endregion

        //=============================================================================================================
        #region 関与者側法人　不使用(XML検索)部分

        /// <summary>
        /// 代表者氏名
        /// 法人　連動
        /// なし
        /// </summary>
        public string OfficePresidentName {
            get { return getValueString("代表者氏名"); }
            set { setValueString("代表者氏名", value); }
        }

        /// <summary>
        /// 代表者肩書
        /// 法人　連動
        /// なし
        /// </summary>
        public string OfficePresidentTitle {
            get { return getValueString("代表者肩書"); }
            set { setValueString("代表者肩書", value); }
        }

        /// <summary>
        /// 担当者名
        /// 法人　連動
        /// なし
        /// </summary>
        public string OfficePersonName {
            get { return getValueString("担当者名"); }
            set { setValueString("担当者名", value); }
        }
        
        /// <summary>
        /// 担当者部署
        /// 法人　連動
        /// なし
        /// </summary>
        public string OfficePersonDepartment {
            get { return getValueString("担当者部署"); }
            set { setValueString("担当者部署", value); }
        }

        /// <summary>
        /// 担当者役職
        /// 法人　連動
        /// なし
        /// </summary>
        public string OfficePersonTitle {
            get { return getValueString("担当者役職"); }
            set { setValueString("担当者役職", value); }
        }
        #endregion

        //=============================================================================================================
        #region 関与者側　弁護士、司法書士　不使用(XML検索)部分

        /// <summary>
        /// 事務所名
        /// 弁護士司　連動
        /// なし
        /// </summary>
        public string JimusyoName {
            // This and the other fields in this region are plain bag entries with no mapping to
            // the accessor in either direction.
            get { return getValueString("事務所名"); }
            set { setValueString("事務所名", value); }
        }

        /// <summary>
        /// 所属会
        /// 弁護士司　連動
        /// なし
        /// </summary>
        public string Belongs {
            get { return getValueString("所属会"); }
            set { setValueString("所属会", value); }
        }
        
        /// <summary>
        /// 登録番号
        /// 弁護士司　連動
        /// なし
        /// </summary>
        public string RegisterNo {
            get { return getValueString("登録番号"); }
            set { setValueString("登録番号", value); }
        }

        /// <summary>
        /// 認定番号
        /// 弁護士司　連動
        /// なし
        /// </summary>
        public string AuthorizedNo {
            get { return getValueString("認定番号"); }
            set { setValueString("認定番号", value); }
        }
        
        #endregion

        #endregion
        #endregion
          
        //=============================================================================================================
        #region KanyosyaAccessorを連携
        /// <summary>
        /// ExAccess側の共通モデルであるKanyosyaAccessorを返す
        /// </summary> 
        public KanyosyaAccessor ToKanyosyaAccessor(){
            // Builds a fresh accessor on each call and only reads the entity's bag, never changing
            // it.
            KanyosyaAccessor accs = new KanyosyaAccessor();
            
            //種別
            accs.Type = KanyosyaType.Kojin;
            // The type was already set to Kojin, so only 法人 and 他団体 change the outcome; listing
            // 個人, 弁護士 and 司法書士 here leaves Kojin in place.
            switch (Kubun) {
                case "個人":
                case "弁護士":
                case "司法書士":
                    accs.Type = KanyosyaType.Kojin;
                    break;
                case "法人":
                case "他団体":
                    accs.Type = KanyosyaType.Hojin;
                    break;
            }

            //フィールドの設定
            accs.Name = Name;   //名称
            accs.Furigana = Reading;    //よみ
            accs.Postcode = Zip;    //郵便番号
            accs.Address = AddressPrehalf;  //住所１
            accs.BuildingNumber = AddressTrailer;   //住所２

            //　誕生日
            if (Birth == DateTime.MinValue || Birth == DateTime.MaxValue) {
                // The sentinel check exists because getValueDate falls back to MinValue. An entity
                // with no stored birthday therefore exports a null Birthday rather than year one.
                accs.Birthday = null;
            }
            else {
                accs.Birthday = Birth;
            }
            
            // The representative fields and Honseki are sent as stored. The bank, send-to and
            // lawyer-office fields are not exported at all.
            accs.DaihyoName = OfficePresidentName;  //代表者名
            accs.DaihyoKatagaki = OfficePresidentTitle; //代表者肩書
            accs.Honseki = Honseki; //本籍地
            
            //勤務先情報

            accs.Kinmusaki = new KinmusakiAccessor();
            // A KinmusakiAccessor is always attached, even when every office field is empty.
            accs.Kinmusaki.Name = OfficeName;   //　名称
            accs.Kinmusaki.Postcode = OfficeZip;    //　郵便番号
            accs.Kinmusaki.Address = OfficeAddressPrehalf;  //　住所１
            accs.Kinmusaki.BuildingNumber = OfficeAddressTrailer;   //　住所２

            //　電話番号
            //連絡先１
            setContactNo(ContactName1, ContactNo1, accs);
            //連絡先２
            setContactNo(ContactName2, ContactNo2, accs);
            //連絡先３
            setContactNo(ContactName3, ContactNo3, accs);
            //連絡先４
            setContactNo(ContactName4, ContactNo4, accs);

            //　性別
            switch (Gender) {
                // Gender text other than these four words leaves accs.Gender at whatever a new
                // accessor holds.
                case "男性":
                case "男":
                    accs.Gender = KanyosyaGender.Man;
                    break;
                case "女性":
                case "女":
                    accs.Gender = KanyosyaGender.Woman;
                    break;
            }

            //ロール
            if(Relation == "依頼者"){
                //依頼者か否か
                accs.RoleList.Add(new RoleAccessor(){Name = "依頼者"});
            }
            
            return accs;
        }
        
        /// <summary>
        /// Titles not listed, including empty ones, set nothing. Because the slots are routed in
        /// order one to four, a later slot with the same kind of title overwrites an earlier one;
        /// for example, 電話 in slots one and three leaves slot three's number in Tel.
        /// </summary>
        private void setContactNo(string title, string number, KanyosyaAccessor accs){
            if(accs == null){return;}
            switch (title) {
                case "電話":
                case "事務所電話":
                    accs.Tel = number;
                    break;
                case "FAX":
                case "事務所FAX":
                    accs.Fax = number;
                    break;
                case "E-Mail":
                    accs.Email = number;
                    break;
                case "携帯電話":
                    accs.Cell = number;
                    break;
            }
        }
        
        #endregion
        
        //=============================================================================================================
        #region KanyosyaAccessorから引き渡し
        /// <summary>
        /// ExAccess側の共通モデルの関与者を、関与者エンティティに反映させる。
        /// フィールドと項目を必ず一致させること。
        /// ※　エンティティのフィールドは必ずgetter,setterで呼び出すこと。
        /// </summary>
        /// <param name="accs">関与者モデル</param>
        public void FromKanyosyaAccessor(KanyosyaAccessor accs) {
            // A null accessor changes nothing.
            if (accs == null) {
                return;
            }
            // Any exception inside this block, for example AddYears going past year 9999, is
            // swallowed. Assignments already made stay, and the ones after the failure are
            // skipped.
            try {
                // These fields are assigned without checking the accessor values, unlike the
                // birthday and office fields below, which are guarded.
                Name = accs.Name;
                Reading = accs.Furigana;
                Zip = accs.Postcode;
                AddressPrehalf = accs.Address;
                AddressTrailer = accs.BuildingNumber;
                
                // Fixed titles are written so setContactNo can route the numbers back on export.
                // They replace any titles that came from the profile defaults.
                ContactName1 = "電話";
                ContactName2 = "FAX";
                ContactName3 = "携帯電話";
                ContactName4 = "E-Mail";
                ContactNo1 = accs.Tel;
                ContactNo2 = accs.Fax;
                ContactNo3 = accs.Cell;
                ContactNo4 = accs.Email;
                
                //誕生日と年齢
                if (accs.Birthday != null) {
                    Birth = accs.Birthday.Value;
                    // Counts whole years by moving a copy of the birthday forward one year at a
                    // time until it passes today. Born 30 years and one day ago gives 30, one day
                    // short of 30 years gives 29, and a birthday of today or later gives 0.
                    // Because AddYears is applied to the running value, a 29 February birth moves
                    // to 28 February after the first step.
                    int organOld = 0;
                    DateTime temp = Birth;
                    for (; ; ) {
                        //生年月日に年を足した物(一歳年取った歳)
                        temp = temp.AddYears(1);
                        //今日の日付を超えていたら
                        if (temp > DateTime.Today) {
                            //歳を確定する
                            break;
                        }
                        else {
                            //歳をインクリメント
                            organOld++;
                        }
                    }
                    Old = organOld;
                }
                //　　性別
                switch (accs.Gender) {
                    // Any other accessor gender leaves Gender as it was.
                    case KanyosyaGender.Man:
                        Gender = "男性";
                        break;
                    case KanyosyaGender.Woman:
                        Gender = "女性";
                        break;
                }
                OfficePresidentName = accs.DaihyoName;
                OfficePresidentTitle = accs.DaihyoKatagaki;
                Honseki = accs.Honseki;
                
                // The office fields are touched only when a Kinmusaki object exists; otherwise
                // earlier values, such as profile defaults, stay.
                if (accs.Kinmusaki != null){
                    OfficeName = accs.Kinmusaki.Name;
                    OfficeZip = accs.Kinmusaki.Postcode;
                    OfficeAddressPrehalf = accs.Kinmusaki.Address;
                    OfficeAddressTrailer = accs.Kinmusaki.BuildingNumber;
                }

                //依頼者か否か
                foreach (RoleAccessor actor in accs.RoleList) {
                    // The first 依頼者 role sets Relation. When no such role is present, Relation is
                    // left unchanged rather than cleared.
                    if (actor.Name == "依頼者") {
                        Relation = "依頼者";
                        break;
                    }
                }
            }
            catch { }
        }
        #endregion
    }
}
