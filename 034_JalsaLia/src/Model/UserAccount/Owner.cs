/*
 * Holds an owner's result flag, a list of licences and a user-info record, and converts them to
 * and from XML. Static helpers wrap the instance methods: LoadXmlDocument reads a file and hands
 * its root element to FromXml, while SaveXmlDocument builds a document with a "user" root through
 * ToXml and writes it, reporting any failure as false instead of throwing. FromXml rebuilds the
 * licence list and replaces the user-info object, whereas the UserInfo setter copies fields into
 * the existing object. Licence lookups keep only entries whose status is Active.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using JalsaLia.Util;
using JalsaLia.Util.Xml;

using JalsaLia.SecuredStorage.Auth;

namespace JalsaLia.Model.UserAccount
{
	public class Owner : IOwner, IXmlConvert
	{
		private List<ILicense> _licenseList = new List<ILicense>();

		private UserInfo _userInfo = new UserInfo();

		public bool Result
		{
			get;
			set;
		}

		public IUserInfo UserInfo
		{
			get
			{
				return _userInfo;
			}
			set
			{
				// The value's fields are copied into the held object instead of storing the
				// reference, so later edits to the caller's object do not reach this owner; a null
				// value makes CopyFrom throw ArgumentNullException.
				_userInfo.CopyFrom(value);
			}
		}

		public IList<ILicense> LicenseList
		{
			get
			{
				return _licenseList;
			}
		}
		
		/// <summary>
		/// Builds a new list on each call, so adding to or removing from the result leaves
		/// LicenseList unchanged.
		/// </summary>
		public IList<ILicense> GetActiveLicenseList()
		{
			// 現在有効であるライセンスのリストの生成
			List<ILicense> licenseList = new List<ILicense>();
			foreach (ILicense license in _licenseList)
			{
				if (license.Status == LicenseStatus.Active)
				{
					licenseList.Add(license);
				}
			}
			
			return licenseList;
		}
		
		public ILicense GetActiveLicense(LicenseCategory category)
		{
			if (_licenseList == null)
			{
				return null;
			}
			
			// Returns the first licence in list order that is both Active and of the given
			// category, or null when none matches.
			foreach (ILicense license in _licenseList)
			{
					if (license.Status == LicenseStatus.Active)
					{
						if (license.Category == category)
						{
							return license;
						}
					}
			}
			
			return null;
		}
		
		/// <summary>
		/// XmlDocumentから、Ownerを生成して返す。
		/// </summary>
		/// <param name="doc"></param>
		/// <returns></returns>
		public static Owner FromXmlDocument(XmlDocument doc)
		{
			if (doc == null)
			{
				throw new ArgumentNullException("XmlDocument doc");
			}
			
			XmlNode nd = doc.DocumentElement;
			if (nd == null)
			{
				// A document without a root element gives null, not an empty Owner.
				return null;
			}

			Owner owner = new Owner();
			owner.FromXml(nd);

			return owner;
		}
		
		/// <summary>
		/// IOwnerから、XmlDocumentを生成して返す。
		/// </summary>
		/// <param name="owner">変換対象のIOwner</param>
		/// <returns>生成したXmlDocument</returns>
		public static XmlDocument ToXmlDocument(IOwner owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("Owner owner");
			}
			
			XmlDocument doc = XmlCvtUtility.CreateDocument();
			XmlNode nd = XmlCvtUtility.AddElement(doc, "user");
			owner.ToXml(nd);

			return doc;
		}
		
		/// <summary>
		/// ファイルからXmlDocumentを読み込んでOwnerを生成する
		/// </summary>
		/// <param name="filename">読み込むファイル名</param>
		/// <returns>設定したOwner</returns>
		public static Owner LoadXmlDocument(string filename)
		{
			// XmlDocumentの生成
			XmlDocument doc = new XmlDocument();
			// Load throws on a missing file or malformed XML; unlike SaveXmlDocument, this method
			// does not catch it.
			doc.Load(filename);

			// Dataに
			Owner ownerData = FromXmlDocument(doc);

			return ownerData;
		}

		/// <summary>
		/// XmlDocument型に変換
		/// </summary>
		public static bool SaveXmlDocument(IOwner owner, string fileName)
		{
			XmlDocument doc;

			try
			{
				// A null owner throws ArgumentNullException here, which the catch below turns into
				// a false result like any other error.
				doc = ToXmlDocument(owner);
				if (doc == null)
				{
					return false;
				}

				doc.Save(fileName);
			}
			catch
			{
				return false;
			}

			return true;
		}

		public void ToXml(XmlNode nd)
		{
			if (nd == null)
			{
				throw new ArgumentNullException("XmlNode nd");
			}

			// Written as lower-case "true" or "false".
			XmlCvtUtility.AddElementValue(nd, "result", this.Result.ToString().ToLower());

			// Each licence writes its fields into its own "license" element under "licenses",
			// where FromXml reads them.
			XmlNode licensesNd = XmlCvtUtility.AddElement(nd, "licenses");
			foreach (ILicense license in _licenseList)
			{
				XmlNode licenseNd = XmlCvtUtility.AddElement(licensesNd, "license");
				license.ToXml(licenseNd);
			}


			XmlNode usernd = XmlCvtUtility.AddElement(nd, "userinfo");
			this._userInfo.ToXml(usernd);
		}



		public void FromXml(XmlNode nd)
		{
			if (nd == null)
			{
				throw new ArgumentNullException("XmlNode nd");
			}

			// "//result" is an absolute XPath, so it searches the whole document from its root
			// rather than only below nd and takes the first match in document order; the
			// "//licenses/license" and "//userinfo" queries below behave the same way.
			XmlNode result = nd.SelectSingleNode("//result");
			if (result == null)
			{
				this.Result = false;
			}
			else
			{
				this.Result = CastUtility.ToBool(result.InnerText);
			}
			
			//　licenseの情報を取得
			this._licenseList.Clear();
			XmlNodeList licenseNodes = nd.SelectNodes("//licenses/license");
			foreach (XmlNode ndl in licenseNodes)
			{
				ILicense license = new License();
				license.FromXml(ndl);

				this._licenseList.Add(license);
			}

			// userinfoの情報を取得
			UserInfo userinfo = new UserInfo();
			XmlNode userinfoNode = nd.SelectSingleNode("//userinfo");
			if (userinfoNode != null)
			{
				userinfo.FromXml(userinfoNode);
			}

			// A new object replaces the old one, so a reference obtained earlier from the UserInfo
			// getter no longer reflects this owner after a read.
			this._userInfo = userinfo;
		}
	}
}
