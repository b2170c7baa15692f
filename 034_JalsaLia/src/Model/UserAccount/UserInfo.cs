/*
 * Holds a user's contact fields and converts them to and from XML whose element names differ from
 * some property names: Name is "jname", Address is "jaddr" and ZipCode is "jzipcode". ToXml writes
 * all nine fields in a fixed order, each as a child element of the given node. FromXml walks the
 * node's direct children, matches each element name case-insensitively against the PROPKEY
 * constants and ignores unknown elements, so fields whose element is absent keep their previous
 * values. CopyFrom copies all nine fields from another IUserInfo. Owner uses this class for its
 * "userinfo" section.
 */
using System;
using System.Xml;

using JalsaLia.Util;
using JalsaLia.Util.Xml;

namespace JalsaLia.Model.UserAccount
{
    public class UserInfo : IUserInfo, ICloneable<IUserInfo>, IXmlConvert
    {
        /// <summary>
        /// ユーザーのID
        /// </summary>
        public string Id
        {
            get; set;
        }

        /// <summary>
        /// ユーザーの名前
        /// </summary>
        public string Name
        {
            get; set;
        }

        /// <summary>
        /// ユーザーの住所
        /// </summary>
        public string Address
        {
            get; set;
        }

        /// <summary>
        /// ユーザーの郵便番号
        /// 201010現在 空の項目が返ってくるので、返ってきたときはString.Empty
        /// </summary>
        public string ZipCode
        {
            get; set;
        }

        /// <summary>
        /// ユーザーの電話番号
        /// </summary>
        public string Tel
        {
            get;
            set;
        }

        /// <summary>
        /// 201010現在 空の項目が返ってくるので、返ってきたときはString.Empty
        /// </summary>
        public string DName
        {
            get;
            set;
        }

        /// <summary>
        /// 201010現在 空の項目が返ってくるので、返ってきたときはString.Empty
        /// </summary>
        public string MName
        {
            get;
            set;
        }

        /// <summary>
        /// メール
        /// </summary>
        public string Email
        {
            get;
            set;
        }

        /// <summary>
        /// メモ
        /// </summary>
        public string Memo
        {
            get;
            set;
        }

        /// <summary>
        /// FromXml lower-cases element names before comparing them, so these constants must be
        /// lower case; ToXml repeats the same names as literals, so renaming an element means
        /// changing both places.
        /// </summary>
        private class PROPKEY
        {
            public const string ID = "id";
            public const string JNAME = "jname";
            public const string JADDR = "jaddr";
            public const string JZIPCODE = "jzipcode";
            public const string TEL = "tel";
            public const string DNAME = "dname";
            public const string MNAME = "mname";
            public const string EMAIL = "email";
            public const string MEMO = "memo";
        }


        public void CopyFrom(IUserInfo other)
        {
            if (other == null)
            {
                // A null source throws before any field changes.
                throw new ArgumentNullException();
            }

            this.Id = other.Id;
            this.Name = other.Name;
            this.Address = other.Address;
            this.ZipCode = other.ZipCode;
            this.Tel = other.Tel;
            this.DName = other.DName;
            this.MName = other.MName;
            this.Email = other.Email;
            this.Memo = other.Memo;
        }

        public void ToXml(XmlNode nd)
        {
            if (nd == null)
            {
                throw new ArgumentNullException("XmlNode nd");
            }

            XmlCvtUtility.AddElementValue(nd, "id", this.Id);
            XmlCvtUtility.AddElementValue(nd, "jname", this.Name);
            XmlCvtUtility.AddElementValue(nd, "jaddr", this.Address);
            XmlCvtUtility.AddElementValue(nd, "jzipcode", this.ZipCode);
            XmlCvtUtility.AddElementValue(nd, "tel", this.Tel);
            XmlCvtUtility.AddElementValue(nd, "dname", this.DName);
            XmlCvtUtility.AddElementValue(nd, "mname", this.MName);
            XmlCvtUtility.AddElementValue(nd, "email", this.Email);
            XmlCvtUtility.AddElementValue(nd, "memo", this.Memo);
        }

        /// <summary>
        /// Fields are not reset first, so a read onto a used object keeps values for any element
        /// that is missing.
        /// </summary>
        public void FromXml(XmlNode nd)
        {
            if (nd == null)
            {
                throw new ArgumentNullException("XmlNode nd");
            }

            String innerText;
            // ChildNodes can also contain text or comment nodes; their names, such as "#text",
            // match no key and are skipped.
            foreach (XmlNode input in nd.ChildNodes)
            {
                // An empty element gives String.Empty rather than null.
                innerText = (input.InnerText == null) ? String.Empty : input.InnerText;
                // Lower-casing makes "JName" and "jname" both set Name; when an element appears
                // more than once, its last occurrence wins.
                switch (input.Name.ToLower())
                {
                    case PROPKEY.ID:
                        this.Id = innerText;
                        break;
                    case PROPKEY.JNAME:
                        this.Name = innerText;
                        break;
                    case PROPKEY.JADDR:
                        this.Address = innerText;
                        break;
                    case PROPKEY.JZIPCODE:
                        this.ZipCode = innerText;
                        break;
                    case PROPKEY.TEL:
                        this.Tel = innerText;
                        break;
                    case PROPKEY.DNAME:
                        this.DName = innerText;
                        break;
                    case PROPKEY.MNAME:
                        this.MName = innerText;
                        break;
                    case PROPKEY.MEMO:
                        this.Memo = innerText;
                        break;
                    case PROPKEY.EMAIL:
                        this.Email = innerText;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
