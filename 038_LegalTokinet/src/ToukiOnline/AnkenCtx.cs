/*
 * Holds the settings of one filing case and loads or saves them through AnkenCtxManager.Instance.
 * The settings include office, procedure ID, payer, references to a source filing and the XML
 * payload. Two derived properties classify the case from the prefix of TetsudukiId. ToPropString
 * flattens every non-empty string property into one line of text by reflection.
 */
using System;
using Legal.Tokinet.ToukiOnline;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using System.Reflection;

namespace Legal.Tokinet.ToukiOnline
{
    public class AnkenCtx
    {
        /// <summary>
        /// Starts with TetsudukiMei set to 申請 and an empty ShinseiXmlData, so both are non-null on
        /// a new case.
        /// </summary>
        public AnkenCtx()
        {
            this.TetsudukiMei = "申請";
            this.ShinseiXmlData = new ShinseiXmlData();
        }

        public AnkenStatus Status
        {
            get;
            set;
        }

        /// <summary>
        /// 登記書式上の”事件名”
        /// </summary>
        public string YoshikiMei
        {
            get;
            set;
        }

        public string AnkenMei
        {
            get;
            set;
        }

        public string NofuFurigana
        {
            get;
            set;
        }

        /// <summary>
        /// 納付元
        /// </summary>
        public string Kanyosha
        {
            get;
            set;
        }

        public string Memo
        {
            get;
            set;
        }

        public string ToukishoMei
        {
            get;
            set;
        }

        /// <summary>
        /// 申請対象登記所コード
        /// </summary>
        public string ToukishoCode
        {
            get;
            set;
        }

        /// <summary>
        /// 申請書などの、手続選択を特定するID
        /// </summary>
        public string TetsudukiId
        {
            get;
            set;
        }

        /// <summary>
        /// 申請種別１／申請
        /// </summary>
        public string TetsudukiMei
        {
            get;
            set;
        }

        public string RefferId
        {
            get;
            set;
        }

        public string RefferHash
        {
            get;
            set;
        }

        public OLShinseiType RefferType
        {
            get;
            set;
        }

        public ShinseiXmlData ShinseiXmlData
        {
            get;
            set;
        }

        /// <summary>
        /// Chooses a category label from the first characters of TetsudukiId, ignoring case; the
        /// first match wins. Example: HM0600000100001 starts with HM06 and gives 商業・法人, while an ID
        /// starting with HM11 matches none and gives an empty string. A null TetsudukiId throws
        /// NullReferenceException.
        /// </summary>
        public string TetsudukiShurui
        {
            get
            {
                string result = String.Empty;
                string IdTetsudukiShurui = this.TetsudukiId;
                if (IdTetsudukiShurui.StartsWith("HM05", StringComparison.OrdinalIgnoreCase))
                {
                    result = "不動産";
                }
                else if (IdTetsudukiShurui.StartsWith("HM06", StringComparison.OrdinalIgnoreCase))
                {
                    result = "商業・法人";
                }
                else if (IdTetsudukiShurui.StartsWith("HM07", StringComparison.OrdinalIgnoreCase))
                {
                    result = "成年後見";
                }
                else if (IdTetsudukiShurui.StartsWith("HM08", StringComparison.OrdinalIgnoreCase))
                {
                    result = "債権";
                }
                else if (IdTetsudukiShurui.StartsWith("HM09", StringComparison.OrdinalIgnoreCase))
                {
                    result = "供託";
                }
                else if (IdTetsudukiShurui.StartsWith("HM10", StringComparison.OrdinalIgnoreCase))
                {
                    result = "電子公証";
                }
                else if (IdTetsudukiShurui.StartsWith("HM12", StringComparison.OrdinalIgnoreCase))
                {
                    result = "動産";
                }
                else if (IdTetsudukiShurui.StartsWith("信託目録", StringComparison.OrdinalIgnoreCase))
                {
                    result = "目録";
                }
                else
                {
                    result = String.Empty;
                }
                return result;
            }
        }

        /// <summary>
        /// True only for IDs that begin with one of three fixed codes, compared without regard to
        /// case. For example, HM0500000100001X is true but HM0500000100002 is false. A null
        /// TetsudukiId throws here too.
        /// </summary>
        public bool IsOtsugou
        {
            get
            {
                string IdTetsudukiShurui = this.TetsudukiId;
                if (IdTetsudukiShurui.StartsWith("HM0500000100001", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                else if (IdTetsudukiShurui.StartsWith("HM0600000100001", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                else if (IdTetsudukiShurui.StartsWith("HM0600000200001", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                return false;
            }
        }


        public string PackageName
        {
            get;
            set;
        }

        /// <summary>
        /// Fills this object in place from the case folder through the shared manager.
        /// </summary>
        public void Load(string ankenFolder)
        {
            AnkenCtxManager.Instance.LoadAnkenCtx(this, ankenFolder);
        }
        
        /// <summary>
        /// Writes the case's info XML into the folder through the same manager.
        /// </summary>
        public void Save(string ankenFolder)
        {
            AnkenCtxManager.Instance.CreateAnkenInfoXml(ankenFolder, this);
        }

        public string ToPropString()
        {
            return this.getAllPropertyValue();
        }

        /// <summary>
        /// Lists the members declared on AnkenCtx itself and keeps the properties, including
        /// computed ones such as TetsudukiShurui. Only non-empty string values are added, each as
        /// Name:value;. For example, a new case holding only the defaults yields TetsudukiMei:申請;.
        /// </summary>
        private string getAllPropertyValue()
        {
            Type t = typeof(AnkenCtx);
            MemberInfo[] meminfos = t.GetMembers(BindingFlags.DeclaredOnly |
                BindingFlags.Public | BindingFlags.NonPublic |
                BindingFlags.Static | BindingFlags.Instance);
            string vals = string.Empty;
            foreach (MemberInfo meminfo in meminfos)
            {
                if (meminfo.MemberType == MemberTypes.Property)
                {
                    string v = this.GetPropertyValue(meminfo.Name) as string;
                    if (!string.IsNullOrEmpty(v))
                    {
                        vals += meminfo.Name + ":" + v + ";";
                    }
                }
            }
            return vals;
        }

        /// <summary>
        /// Returns the value only for string-typed properties. Other types, a name that GetProperty
        /// cannot find, and any exception thrown by a getter all give an empty string. Example:
        /// with TetsudukiId null, reading TetsudukiShurui throws inside the getter, and the catch
        /// here turns that into an empty string.
        /// </summary>
        private string GetPropertyValue(string name)
        {
            try
            {
                object a = this;
                Type mytype = a.GetType();
                PropertyInfo pinfo = mytype.GetProperty(name);
                if (pinfo.PropertyType == typeof(string))
                {
                    return (string)pinfo.GetValue(a, null);
                }
            }
            catch
            {
            }
            return string.Empty;
        }
    }
}
