/*
 * Reads and writes one "kanyosya" XML element, mapping each property to a named child element
 * through the ElementAccessor helpers. Type and Gender store enum names as text and fall back to
 * UnKnown when that text cannot be parsed. Name, Furigana and AddressLine present two stored parts
 * as one string joined by a full-width space. GuessTypeByName classifies the combined name by
 * searching for a fixed set of substrings, without writing Type. The role list and the kinmusaki
 * child are wrapped by accessors that are cached in fields after first use.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using JalsaLia.ExternalAccess.XmlAccessor;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    public class KanyosyaAccessor : ElementAccessor
    {
        public const string Root_Element_Name = "kanyosya";

        /// <summary>
        /// Child element names; changing one changes the XML format that the matching property
        /// reads and writes.
        /// </summary>
        private const string Child_Element_Type = "type";
        private const string Child_Element_Shi = "shi";
        private const string Child_Element_Mei = "mei";
        private const string Child_Element_ShiFurigana = "shiFurigana";
        private const string Child_Element_MeiFurigana = "meiFurigana";
        private const string Child_Element_Postcode = "postcode";
        private const string Child_Element_Address = "address";
        private const string Child_Element_BuildingNumber = "buildingNumber";
        private const string Child_Element_Tel = "tel";
        private const string Child_Element_Fax = "fax";
        private const string Child_Element_Cell = "cell";
        private const string Child_Element_Email = "email";
        private const string Child_Element_RoleList = "roleList";
        private const string Child_Element_Gender = "gender";
        private const string Child_Element_Job = "job";
        private const string Child_Element_ToukiboAddress = "toukiboAddress";
        private const string Child_Element_Honseki = "honseki";
        private const string Child_Element_Birthday = "birthday";
        private const string Child_Element_Deathday = "deathday";
        private const string Child_Element_Zokugara = "zokugara";
        private const string Child_Element_SouzokuKankei = "souzokuKankei";
        private const string Child_Element_DaihyoKatagaki = "daihyoKatagaki";
        private const string Child_Element_DaihyoName = "daihyoName";

        public KanyosyaAccessor()
            : base()
        { }
        public KanyosyaAccessor(XElement element) : base(element)
        {
        }

        /// <summary>
        /// Only the type child is written; the other children are left for later setters.
        /// </summary>
        public KanyosyaAccessor(KanyosyaType type)
        {
            this.Type = type;
        }

        public override string GetRootElementName()
        {
            return Root_Element_Name;
        }

        #region 基本情報

        public KanyosyaType Type
        {
            get
            {
                try
                {
                    // Enum.Parse is case-sensitive and throws on null, empty or unknown text, and
                    // the catch turns all of these into UnKnown. For example, a stored "hojin"
                    // reads back as UnKnown.
                    return (KanyosyaType)Enum.Parse(typeof(KanyosyaType), GetElementStringValue(Child_Element_Type));
                }
                catch
                {
                    return KanyosyaType.UnKnown;
                }
            }
            set
            {
                SetElementValue(Child_Element_Type, value);
            }
        }

        public KanyosyaType GuessTypeByName()
        {
            // Classifies from Name, the Shi and Mei parts combined, and only returns the guess;
            // Type keeps its stored value.
            return resolveKanyosyaType(Name);
        }

        private static KanyosyaType resolveKanyosyaType(string name)
        {
            // A null or empty name gives UnKnown. Any other name is Hojin if it contains one of
            // the thirteen substrings below, and Kojin otherwise.
            if (!string.IsNullOrEmpty(name))
            {
                string[] hojinDef = new string[]
                {
                    "株式",
                    "有限",
                    "合同",
                    "合名",
                    "合資",
                    "法人",
                    "財団",
                    "組合",
                    "会社",
                    "支店",
                    "銀行",
                    "金庫",
                    "事務所"
                };
                foreach (string def in hojinDef)
                {
                    // IndexOf(string) is a culture-sensitive search anywhere in the name, so a
                    // listed substring in the middle or at the end also matches.
                    if (name.IndexOf(def) >= 0)
                    {
                        return KanyosyaType.Hojin;
                    }
                }
                return KanyosyaType.Kojin;
            }
            else
            {
                return KanyosyaType.UnKnown;
            }
        }

        public string Name
        {
            get
            {
                return string.IsNullOrEmpty(Mei)
                    ? Shi
                    : Shi + "　" + Mei;
            }
            set
            {
                // The whole value goes into Shi and Mei is set to empty, so a written name is
                // never split into two parts.
                Shi = value;
                Mei = String.Empty;
            }
        }

        public string Shi
        {
            get { return GetElementStringValue(Child_Element_Shi); }
            set { SetElementValue(Child_Element_Shi, value); }
        }

        public string Mei
        {
            get { return GetElementStringValue(Child_Element_Mei); }
            set { SetElementValue(Child_Element_Mei, value); }
        }

        public string Furigana
        {
            get
            {
                // Joined by the same rule as Name.
                return string.IsNullOrEmpty(MeiFurigana)
                    ? ShiFurigana
                    : ShiFurigana + "　" + MeiFurigana;
            }
            set
            {
                // As with Name, the whole value goes into ShiFurigana and MeiFurigana is emptied.
                ShiFurigana = value;
                MeiFurigana = string.Empty;
            }
        }

        public string ShiFurigana
        {
            get { return GetElementStringValue(Child_Element_ShiFurigana); }
            set { SetElementValue(Child_Element_ShiFurigana, value); }
        }

        public string MeiFurigana
        {
            get { return GetElementStringValue(Child_Element_MeiFurigana); }
            set { SetElementValue(Child_Element_MeiFurigana, value); }
        }

        public string Postcode
        {
            get { return GetElementStringValue(Child_Element_Postcode); }
            set { SetElementValue(Child_Element_Postcode, value); }
        }

        public string AddressLine
        {
            get
            {
                // Read-only: set Address and BuildingNumber separately. An empty BuildingNumber
                // gives Address alone.
                return string.IsNullOrEmpty(BuildingNumber)
                    ? Address
                    : Address + "　" + BuildingNumber;
            }
        }

        public string Address
        {
            get { return GetElementStringValue(Child_Element_Address); }
            set { SetElementValue(Child_Element_Address, value); }
        }

        public string BuildingNumber
        {
            get { return GetElementStringValue(Child_Element_BuildingNumber); }
            set { SetElementValue(Child_Element_BuildingNumber, value); }
        }

        public string Tel
        {
            get { return GetElementStringValue(Child_Element_Tel); }
            set { SetElementValue(Child_Element_Tel, value); }
        }

        public string Fax
        {
            get { return GetElementStringValue(Child_Element_Fax); }
            set { SetElementValue(Child_Element_Fax, value); }
        }

        public string Cell
        {
            get { return GetElementStringValue(Child_Element_Cell); }
            set { SetElementValue(Child_Element_Cell, value); }
        }

        public string Email
        {
            get { return GetElementStringValue(Child_Element_Email); }
            set { SetElementValue(Child_Element_Email, value); }
        }

        #endregion

        #region 個人用情報

        /// <summary>
        /// 性別を取得または設定します。
        /// </summary>
        public KanyosyaGender Gender
        {
            get
            {
                try
                {
                    // Same rule as Type: text that is not an exact KanyosyaGender name reads as
                    // UnKnown.
                    return (KanyosyaGender)Enum.Parse(typeof(KanyosyaGender), GetElementStringValue(Child_Element_Gender));
                }
                catch
                {
                    return KanyosyaGender.UnKnown;
                }
            }
            set
            {
                SetElementValue(Child_Element_Gender, value);
            }
        }

        /// <summary>職業を取得または設定します。
        /// </summary>
        public string Job
        {
            get { return GetElementStringValue(Child_Element_Job); }
            set { SetElementValue(Child_Element_Job, value); }
        }

        #endregion

        #region 役割リスト

        /// <summary>
        /// Cached wrapper over the roleList child, built on first access to RoleList.
        /// </summary>
        private ElementListAccessor<RoleAccessor> _roleList;

        /// <summary>
        /// 役割リストを取得します。
        /// </summary>
        public ElementListAccessor<RoleAccessor> RoleList
        {
            get
            {
                if (_roleList == null)
                {
                    // Built once over what CreateElement returns for roleList, so later reads
                    // reuse the same container.
                    _roleList = new ElementListAccessor<RoleAccessor>(CreateElement(Child_Element_RoleList));
                }
                return _roleList;
            }
        }

        /// <summary>
        /// Linear scan with an exact, case-sensitive comparison. An empty list returns false, and a
        /// null roleName throws NullReferenceException as soon as one role exists.
        /// </summary>
        public bool IsExistRole(string roleName)
        {
            foreach (RoleAccessor role in this.RoleList)
            {
                if (roleName.Equals(role.Name))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region 遺言書情報

        /// <summary>登記簿上の住所を取得または設定します。
        /// </summary>
        public string ToukiboAddress
        {
            get { return GetElementStringValue(Child_Element_ToukiboAddress); }
            set { SetElementValue(Child_Element_ToukiboAddress, value); }
        }
        /// <summary>
        /// 被相続人の本籍を取得または設定します。
        /// </summary>
        public string Honseki
        {
            get { return GetElementStringValue(Child_Element_Honseki); }
            set { SetElementValue(Child_Element_Honseki, value); }
        }
        /// <summary>
        /// 被相続人の生年月日を取得または設定します。
        /// </summary>
        public DateTime? Birthday
        {
            get { return GetElementDateTimeValue(Child_Element_Birthday); }
            set { SetElementValue(Child_Element_Birthday, value); }
        }
        /// <summary>
        /// 被相続人の死亡日を取得または設定します。
        /// </summary>
        public DateTime? Deathday
        {
            get { return GetElementDateTimeValue(Child_Element_Deathday); }
            set { SetElementValue(Child_Element_Deathday, value); }
        }
        /// <summary>
        /// 被相続人との続柄を取得または設定します。
        /// </summary>
        public string Zokugara
        {
            get { return GetElementStringValue(Child_Element_Zokugara); }
            set { SetElementValue(Child_Element_Zokugara, value); }
        }
        /// <summary>
        /// 被相続人との相続関係を取得または設定します。
        /// </summary>
        public string SouzokuKankei
        {
            get { return GetElementStringValue(Child_Element_SouzokuKankei); }
            set { SetElementValue(Child_Element_SouzokuKankei, value); }
        }
        /// <summary>
        /// 代表方書を取得または設定します。
        /// </summary>
        public string DaihyoKatagaki
        {
            get { return GetElementStringValue(Child_Element_DaihyoKatagaki); }
            set { SetElementValue(Child_Element_DaihyoKatagaki, value); }
        }
        /// <summary>
        /// 代表者氏名を取得または設定します。
        /// </summary>
        public string DaihyoName
        {
            get { return GetElementStringValue(Child_Element_DaihyoName); }
            set { SetElementValue(Child_Element_DaihyoName, value); }
        }

        #endregion

        #region 勤務先

        /// <summary>
        /// Cached kinmusaki wrapper; stays null until the child element is found or a value is
        /// assigned.
        /// </summary>
        private KinmusakiAccessor _kinmusaki;

        /// <summary>
        /// 勤務先を取得または設定します。
        /// </summary>
        public KinmusakiAccessor Kinmusaki
        {
            get
            {
                // When no kinmusaki element exists, the field stays null, so a later read looks
                // for the element again instead of caching its absence.
                if (_kinmusaki == null)
                {
                    XElement xe = GetElement("kinmusaki");
                    if (xe != null)
                    {
                        _kinmusaki = new KinmusakiAccessor(xe);
                    }
                }
                return _kinmusaki;
            }
            set
            {
                // Replaces any existing kinmusaki element; a null value leaves none.
                XElement xe = GetElement("kinmusaki");
                if (xe != null)
                {
                    xe.Remove();
                }
                if (value != null)
                {
                    // The new element is appended as the last child, so its position can differ
                    // from the one it replaced.
                    this.XmlContent.Add(value.XmlContent);
                }
                // The cache is updated together with the XML, so the getter returns the assigned
                // object rather than a fresh wrapper.
                _kinmusaki = value;
            }
        }

        #endregion

    }
}
