/*
 * Holds one license record (status, type, category, count, dates, day counts and price) and
 * converts it to and from child elements of an XML node. Enum values are written lowercased and
 * read back by case-insensitive matching, and any unknown text becomes None. GetRemain derives the
 * time left from EndDate for an active license.
 */
using System;
using System.Xml;
using JalsaLia.Util;
using JalsaLia.Util.Xml;

namespace JalsaLia.Model.UserAccount
{
	public class License : ILicense
	{
		public License()
		{
		}

		/// <summary>
		/// ステータス
		/// </summary>
		public LicenseStatus Status
		{
			get;
			set;
		}

		/// <summary>
		/// 形式
		/// </summary>
		public LicenseType LicenseType
		{
			get;
			set;
		}

		/// <summary>
		/// カテゴリ
		/// </summary>
		public LicenseCategory Category
		{
			get;
			set;
		}

		/// <summary>
		/// ライセンス数
		/// </summary>
		public int Count
		{
			get;
			set;
		}

		/// <summary>
		/// シリアル識別日
		/// </summary>
		public DateTime RegistDate
		{
			get;
			set;
		}

		/// <summary>
		/// シリアル適用日
		/// </summary>
		public DateTime ActivateDate
		{
			get;
			set;
		}

		/// <summary>
		/// 利用開始日
		/// </summary>
		public DateTime StartDate
		{
			get;
			set;
		}

		/// <summary>
		/// 利用終了日
		/// </summary>
		public DateTime EndDate
		{
			get;
			set;
		}

		/// <summary>
		/// 使用期限
		/// </summary>
		public DateTime CancelDate
		{
			get;
			set;
		}

		/// <summary>
		/// ライセンス日数
		/// </summary>
		public int LicensedDay
		{
			get;
			set;
		}

		/// <summary>
		/// 利用日数
		/// </summary>
		public int UsedDay
		{
			get;
			set;
		}

		/// <summary>
		/// シリアルの金額
		/// </summary>
		public decimal Price
		{
			get;
			set;
		}

		/// <summary>
		/// 残り日数を返します
		/// </summary>
		public TimeSpan GetRemain()
		{
			// Uses local time. Only an Active license gets EndDate minus now, and any other status
			// gives a zero span. For example, an active license ending 36 hours from now returns
			// about 1.5 days, and one whose EndDate has passed returns a negative span.
			DateTime now = DateTime.Now;
			TimeSpan day = new TimeSpan(0);
			if (this.Status == LicenseStatus.Active) {
				day = this.EndDate - now;
			}
			return day;
		}

		#region IXmlConvert
		/// <summary>
		/// The element names are all lowercase because FromXml lowercases each child's name before
		/// matching.
		/// </summary>
		private class PROPKEY
		{
			public const string STATUS = "status";
			public const string CATEGOTY = "category";
			public const string LICENSE_TYPE = "type";
			public const string COUNT = "count";
			public const string REGIST_DATE = "registdate";
			public const string ACTIVATE_DATE = "activatedate";
			public const string START_DATE = "startdate";
			public const string END_DATE = "enddate";
			public const string CANCEL_DATE = "canceldate";
			public const string LICENSED_DAY = "licensedday";
			public const string USED_DAY = "usedday";
			public const string PRICE = "price";
		}

		/// <summary>
		/// Writes one element per property except CancelDate, so reading this output back leaves
		/// CancelDate unchanged.
		/// </summary>
		public void ToXml(XmlNode nd)
		{
			if (nd == null) { throw new ArgumentNullException("XmlNode nd"); } 
			XmlCvtUtility.AddElementValue(nd, PROPKEY.ACTIVATE_DATE, DateTimeUtility.FormatString(ActivateDate));
			// Enum names are lowered, so Schedule becomes "schedule", which is the string FromXml
			// expects.
			XmlCvtUtility.AddElementValue(nd, PROPKEY.CATEGOTY, this.Category.ToString().ToLower());
			XmlCvtUtility.AddElementValue(nd, PROPKEY.COUNT, this.Count.ToString());
			XmlCvtUtility.AddElementValue(nd, PROPKEY.END_DATE, DateTimeUtility.FormatString(EndDate));
			XmlCvtUtility.AddElementValue(nd, PROPKEY.LICENSED_DAY, this.LicensedDay.ToString());
			XmlCvtUtility.AddElementValue(nd, PROPKEY.PRICE, Price.ToString());
			XmlCvtUtility.AddElementValue(nd, PROPKEY.REGIST_DATE, DateTimeUtility.FormatString(RegistDate));
			XmlCvtUtility.AddElementValue(nd, PROPKEY.START_DATE, DateTimeUtility.FormatString(StartDate));
			XmlCvtUtility.AddElementValue(nd, PROPKEY.STATUS, this.Status.ToString().ToLower());
			XmlCvtUtility.AddElementValue(nd, PROPKEY.LICENSE_TYPE, this.LicenseType.ToString().ToLower());
			XmlCvtUtility.AddElementValue(nd, PROPKEY.USED_DAY, this.UsedDay.ToString());
		}

		/// <summary>
		/// Visits every child element and sets the property its lowercased name selects; unknown
		/// names are ignored, and properties without an element keep their current values.
		/// </summary>
		public void FromXml(XmlNode nd)
		{
			if (nd == null) { throw new ArgumentNullException("XmlNode nd"); }
			string value;
			foreach (XmlNode nd2 in nd.ChildNodes) {
				// A null InnerText is treated as empty, so the ToLower calls below never see null.
				if (nd2.InnerText == null) {
					value = string.Empty;
				}
				else {
					value = nd2.InnerText;
				}
				switch (nd2.Name.ToLower()) {
					case PROPKEY.STATUS:
						switch (value.ToLower()) {
							case "active":
								this.Status = LicenseStatus.Active;
								break;

							case "finished":
								this.Status = LicenseStatus.Finished;
								break;

							// Any other text, such as "expired" or an empty value, sets None.
							default:
								this.Status = LicenseStatus.None;
								break;
						}
						break;

					case PROPKEY.CATEGOTY:
						switch (value.ToLower()) {
							case "schedule":
								this.Category = LicenseCategory.Schedule;
								break;
							default:
								this.Category = LicenseCategory.None;
								break;
						}
						break;

					case PROPKEY.LICENSE_TYPE:
						switch (value.ToLower()) {
							case "trial":
								this.LicenseType = LicenseType.Trial;
								break;
							case "product":
								this.LicenseType = LicenseType.Product;
								break;
							default:
								this.LicenseType = LicenseType.None;
								break;
						}
						break;

					case PROPKEY.COUNT:
						// CastUtility parses the numbers and dates from the element text.
						Count = CastUtility.ToInt(value);
						break;

					case PROPKEY.REGIST_DATE:
						RegistDate = CastUtility.ToDateTime(value);
						break;

					case PROPKEY.ACTIVATE_DATE:
						ActivateDate = CastUtility.ToDateTime(value);
						break;

					case PROPKEY.START_DATE:
						StartDate = CastUtility.ToDateTime(value);
						break;

					case PROPKEY.END_DATE:
						EndDate = CastUtility.ToDateTime(value);
						break;

					case PROPKEY.CANCEL_DATE:
						CancelDate = CastUtility.ToDateTime(value);
						break;

					case PROPKEY.LICENSED_DAY:
						LicensedDay = CastUtility.ToInt(value);
						break;

					case PROPKEY.USED_DAY:
						UsedDay = CastUtility.ToInt(value);
						break;

					case PROPKEY.PRICE:
						this.Price = CastUtility.ToDecimal(value);
						break;
				}
			}
		}
		#endregion
	}
}
