/*
 * Holds one calendar schedule entry and converts it to and from an XML node, an XML file rooted at
 * "/schedule", and a key/value bag with its own key names, on top of the common fields handled by
 * EntityBase. Status and the all-day flag share state. Making the status Tentative forces the
 * stored flag to true, and the getter reports true while Tentative, so Status must be assigned
 * before XAllday wherever both are set. CompareTo orders schedules by time, summary and attendee
 * count, while Equals checks a wider set of fields.
 */
using System;
using System.Linq;
using System.Xml;
using JalsaLia.Util;
using JalsaLia.Util.Xml;

namespace JalsaLia.Model.Calendar
{
	/// <summary>
	/// Uid, LastModified, Created and XDisposed are used here without being declared, so they come
	/// from EntityBase, whose FromXml, ToXml, Equals and CopyFrom are called first in the matching
	/// methods here.
	/// </summary>
	public class Schedule : EntityBase, ISchedule
	{
		#region File
		/// <summary>
		/// ファイルからScheduleBoxインスタンスを生成する
		/// </summary>
		/// <param name="filename">ファイル名</param>
		/// <returns>ScheduleBoxインスタンス。エラーの場合はnullを返す</returns>
		public static Schedule LoadXmlFile(string filename)
		{
			return XmlCvtUtility.EntityFromXmlFile<Schedule>(filename, "/schedule");
		}

		/// <summary>
		/// ファイルにアイテムを保存
		/// </summary>
		/// <param name="filename">ファイル名</param>
		/// <param name="list">ScheduleBoxインスタンスの参照を返す</param>
		/// <returns>true=エラーなく保存完了、false=エラー発生</returns>
		public static bool SaveXmlFile(string filename, ISchedule list)
		{
			return XmlCvtUtility.EntityToXmlFile<ISchedule>(filename, "/schedule", list);
		}
		#endregion

		#region Schedule内容
		public string Summary
		{
			get;
			set;
		}
		public string Location
		{
			get;
			set;
		}
		public string Description
		{
			get;
			set;
		}
		/// <summary>
		/// 開始日時
		/// </summary>
		public DateTime DtStart
		{
			get;
			set;
		}
		/// <summary>
		/// 終了日時
		/// </summary>
		public DateTime DtEnd
		{
			get;
			set;
		}
		/// <summary>
		/// A new schedule starts Confirmed and, with _xallday false, not all-day.
		/// </summary>
		private ScheduleStatus _status = ScheduleStatus.Confirmed;
		/// <summary>
		/// ステータス
		/// </summary>
		/// <remarks>
		/// Tentativeをセットすると、XAllDayがTrueになる
		/// （仮押さえには時間は無いから）
		/// </remarks>
		public ScheduleStatus Status
		{
			get { return _status; }
			set
			{
				// Only a change to Tentative touches _xallday, and leaving Tentative does not
				// reset it, so Status = Tentative followed by Status = Confirmed leaves XAllday
				// true.
				_status = value;
				if (value == ScheduleStatus.Tentative) {
					_xallday = true;
				}
			}
		}
		private bool _xallday = false;
		/// <summary>
		/// 終日フラグ
		/// </summary>
		/// <remarks>
		/// Tentativeをセットすると、XAllDayがTrueになる
		/// （仮押さえには時間は無いから）
		/// </remarks>
		public bool XAllday
		{
			// While the status is Tentative this reports true whatever _xallday holds.
			get { return (_status == ScheduleStatus.Tentative) ? true : _xallday; }
			set
			{
				// Tentativeのときは、XAllDayは常にTrue
				if (_status == ScheduleStatus.Tentative) {
					_xallday = true;
					return;
				}
				_xallday = value;
			}
		}
		/// <summary>
		/// The list is created once and has no setter, so FromXml and CopyFrom refill this same
		/// list in place instead of replacing it.
		/// </summary>
		private IAttendLinkList _attendee = new AttendLinkList();
		/// <summary>
		/// 出席者
		/// </summary>
		public IAttendLinkList Attendee
		{
			get { return _attendee; }
		}

		/// <summary>
		/// 関連プロダクト名
		/// </summary>
		/// <remarks>
		/// 日程予定の場合は"Calendar"
		/// </remarks>
		public string RelatedProductName
		{
			get;
			set;
		}
		/// <summary>
		/// 関連サマリ
		/// </summary>
		public string RelatedSummary
		{
			get;
			set;
		}
		/// <summary>
		/// 関連詳細
		/// </summary>
		public string RelatedDescription
		{
			get;
			set;
		}
		/// <summary>
		/// スケジュール色
		/// </summary>
		public string XColorBackground
		{
			get;
			set;
		}
		/// <summary>
		/// スケジュールの種類
		/// </summary>
		public string XScheduleType
		{
			get;
			set;
		}
		/// <summary>
		/// 親ID
		/// </summary>
		public string XParentId
		{
			get;
			set;
		}
		/// <summary>
		/// HAS へ格納する ID
		/// HLS 固有のため通信には使用しない
		/// </summary>
		public string XEntityID
		{
			// Only CopyFrom carries this value; it is not compared in Equals and not written to
			// XML or to the key/value bag.
			get;
			set;
		}
		#endregion

		#region IXmlConvert
		/// <summary>
		/// Reads each field from a named child element of nd after the base fields; the x-related
		/// block supplies the related product name and the keyed properties.
		/// </summary>
		public override void FromXml(XmlNode nd)
		{
			base.FromXml(nd);

			// 簡易スケジュール
			this.Summary = XmlCvtUtility.GetElementValue(nd, "summary");
			this.Location = XmlCvtUtility.GetElementValue(nd, "location");
			this.Description = XmlCvtUtility.GetElementValue(nd, "description");
			this.DtStart = DateTimeUtility.FromIso8601Short(XmlCvtUtility.GetElementValue(nd, "dtstart"));
			this.DtEnd = DateTimeUtility.FromIso8601Short(XmlCvtUtility.GetElementValue(nd, "dtend"));

			// 出席者
			XmlNode chnd = XmlCvtUtility.GetElement(nd, "attendee");
			// Without an attendee element the list is emptied, so attendees left from an earlier
			// load or copy do not survive.
			if (chnd == null) {
				Attendee.Clear();
			}
			else {
				Attendee.FromXml(chnd);
			}

			// ステータス
			ScheduleStatus st = ScheduleStatus.Confirmed;
			string s = XmlCvtUtility.GetElementValue(nd, "status");
			switch (s.ToLower()) {
				case "confirmed":	st = ScheduleStatus.Confirmed; break;
				case "tentative":	st = ScheduleStatus.Tentative; break;
				case "cancelled":	st = ScheduleStatus.Cancelled; break;
			}
			// Status must be set before XAllday. Setting Tentative forces the stored all-day flag to
			// true, and the next line otherwise takes the value read from the file.
			this.Status = st;

			this.XAllday = CastUtility.ToBool(XmlCvtUtility.GetElementValue(nd, "x-allday"));
			this.XColorBackground = XmlCvtUtility.GetElementValue(nd, "x-color-background");

			// LTNext固有プロパティ
			XmlNode l_nd = XmlCvtUtility.GetElement(nd, "x-related");
			this.RelatedProductName = XmlCvtUtility.GetElementValue(l_nd, "product-name");

			// 関連情報
			XmlNode props = XmlCvtUtility.GetElement(l_nd, "properties");
			if (props != null) {
				// The lowercased key attribute of each prop child picks the target field; unknown
				// keys are skipped, and a key absent from the file leaves its field unchanged.
				foreach (XmlNode ch in props.ChildNodes) {
					string key = XmlCvtUtility.GetAttributeValue(ch, "key");
					switch (key.ToLower()) {
						case "summary":			this.RelatedSummary = ch.InnerText; break;
						case "description":		this.RelatedDescription = ch.InnerText; break;
						case "scheduletype":	this.XScheduleType = ch.InnerText; break;
						case "parent-id":		this.XParentId = ch.InnerText; break;
					}
				}
			}
		}

		/// <summary>
		/// Writes the base fields first, then elements named exactly as FromXml looks them up.
		/// </summary>
		public override void ToXml(XmlNode nd)
		{
			if (nd == null) { throw new ArgumentNullException("XmlNode nd"); }
			base.ToXml(nd);

			// 簡易スケジュール
			XmlCvtUtility.AddElementValue(nd, "summary", Summary);
			XmlCvtUtility.AddElementValue(nd, "location", Location);
			XmlCvtUtility.AddElementValue(nd, "description", Description);
			XmlCvtUtility.AddElementValue(nd, "dtstart", DateTimeUtility.ToIso8601Short(DtStart));
			XmlCvtUtility.AddElementValue(nd, "dtend", DateTimeUtility.ToIso8601Short(DtEnd));

			// These are the lowercase forms FromXml accepts; the initial "confirmed" covers any
			// enum value outside the three cases.
			string s = "confirmed";
			switch (Status) {
				case ScheduleStatus.Confirmed:	s = "confirmed"; break;
				case ScheduleStatus.Tentative:	s = "tentative"; break;
				case ScheduleStatus.Cancelled:	s = "cancelled"; break;
			}
			XmlCvtUtility.AddElementValue(nd, "status", s);

			// 出席者
			XmlNode chnd = XmlCvtUtility.AddElement(nd, "attendee");
			Attendee.ToXml(chnd);

			// 終日と色
			XmlCvtUtility.AddElementValue(nd, "x-allday", XAllday.ToString().ToLower());
			XmlCvtUtility.AddElementValue(nd, "x-color-background", XColorBackground);

			// LTNext固有プロパティ
			XmlNode l_nd = XmlCvtUtility.AddElement(nd, "x-related");

			XmlCvtUtility.AddElementValue(l_nd, "product-name", RelatedProductName);
			XmlNode props = XmlCvtUtility.AddElement(l_nd, "properties");
			XmlNode prop = null;

			// 関連Summary
			prop = XmlCvtUtility.AddElement(props, "prop");
			XmlCvtUtility.AddAttributeValue(prop, "key", "summary");
			prop.InnerText = RelatedSummary;

			// 関連Description
			prop = XmlCvtUtility.AddElement(props, "prop");
			XmlCvtUtility.AddAttributeValue(prop, "key", "description");
			prop.InnerText = RelatedDescription;

			// 関連ScheduleType
			prop = XmlCvtUtility.AddElement(props, "prop");
			XmlCvtUtility.AddAttributeValue(prop, "key", "scheduletype");
			prop.InnerText = XScheduleType;

			// 関連親ID
			prop = XmlCvtUtility.AddElement(props, "prop");
			XmlCvtUtility.AddAttributeValue(prop, "key", "parent-id");
			prop.InnerText = XParentId;
		}
		#endregion

		#region IComparable<Schedule>
		/// <summary>
		/// Compares DtStart, then DtEnd, then Summary with string.Compare, then attendee count, and
		/// stops at the first difference. A null other gives -1, so this schedule sorts before it.
		/// For example, two schedules starting at 9:00 and ending at 10:00 and at 11:00 compare
		/// negative. Schedules that differ only in Location or Description compare as 0.
		/// </summary>
		public int CompareTo(ISchedule other)
		{
			if (other == null) { return (-1); }
			if (!DtStart.Equals(other.DtStart)) { return (DtStart.CompareTo(other.DtStart)); }
			if (!DtEnd.Equals(other.DtEnd)) { return (DtEnd.CompareTo(other.DtEnd)); }
			if (!string.Equals(Summary, other.Summary)) { return (string.Compare(Summary, other.Summary)); }
			if (!Attendee.Count.Equals(other.Attendee.Count)) { return (Attendee.Count.CompareTo(other.Attendee.Count)); }
			return (0);
		}
		#endregion

		#region IEquatable<Schedule>
		/// <summary>
		/// Calls base.Equals first, then compares the listed fields in turn and stops at the first
		/// mismatch. Status counts only through XAllday, and XScheduleType, XParentId and XEntityID
		/// are not compared.
		/// </summary>
		public bool Equals(ISchedule other)
		{
			if (!base.Equals(other)) { return (false); }
			if (!StringUtility.IsEqual(this.Summary, other.Summary)) { return (false); }
			if (!StringUtility.IsEqual(this.Location, other.Location)) { return (false); }
			if (!StringUtility.IsEqual(this.Description, other.Description)) { return (false); }
			if (!DateTimeUtility.IsEqual(this.DtStart, other.DtStart)) { return (false); }
			if (!DateTimeUtility.IsEqual(this.DtEnd, other.DtEnd)) { return (false); }
			if (!this.Attendee.Equals(other.Attendee)) { return (false); }
			if (this.XAllday != other.XAllday) { return (false); }
			if (!StringUtility.IsEqual(this.RelatedProductName, other.RelatedProductName)) { return (false); }
			if (!StringUtility.IsEqual(this.RelatedSummary, other.RelatedSummary)) { return (false); }
			if (!StringUtility.IsEqual(this.RelatedDescription, other.RelatedDescription)) { return (false); }
			if (!StringUtility.IsEqual(this.XColorBackground, other.XColorBackground)) { return (false); }
			return (true);
		}
		#endregion

		#region ICloneable<Schedule> メンバ
		public void CopyFrom(ISchedule other)
		{
			if (other == null) { throw new ArgumentNullException(); }
			base.CopyFrom(other);

			// 簡易スケジュール
			this.Summary = other.Summary;
			this.Location = other.Location;
			this.Description = other.Description;
			this.DtStart = other.DtStart;
			this.DtEnd = other.DtEnd;
			// This schedule keeps its own list object; the entries of other are copied into it.
			this.Attendee.CopyFrom(other.Attendee);
			// Status must come before XAllday. Suppose this schedule was Tentative and other is
			// Confirmed with XAllday false: assigning XAllday first would be ignored by the
			// setter, and the flag would stay true.
			this.Status = other.Status;
			// Assigned through the XAllday setter, so it is forced true when the copied status is
			// Tentative.
			this.XAllday = other.XAllday;
			this.RelatedProductName = other.RelatedProductName;
			this.RelatedSummary = other.RelatedSummary;
			this.RelatedDescription = other.RelatedDescription;
			this.XColorBackground = other.XColorBackground;
			this.XScheduleType = other.XScheduleType;
			this.XParentId = other.XParentId;
			this.XEntityID = other.XEntityID;
		}
		#endregion

		#region IKVBagConvert
		/// <summary>
		/// These are the key names used in the bag. FromKVBag lowercases incoming keys before
		/// matching, so these constants must stay lowercase to be found.
		/// </summary>
		private static class KEY
		{
			public const string UID = "schedule_id";
			public const string SUMMARY = "title";
			public const string LOCATION = "place";
			public const string DESCRIPTION = "description";
			public const string X_COLOR_BACKGROUND = "display_color";
			public const string MODIFIED = "update_date";
			public const string CREATED = "create_date";
			public const string X_DISPOSED = "delete_flag";
			public const string DTSTART = "start_time";
			public const string DTEND = "end_time";
			public const string STATUS = "status";
			public const string X_ALLDAY = "all_day";
			public const string X_PRODUCT_NAME = "related_product_name";
			public const string X_RELATED_SUMMARY = "related_summary";
			public const string X_RELATED_DESCRIPTION = "related_description";
			public const string X_SCHEDULE_TYPE = "schedule_type";
			public const string X_PARENT_ID = "parent_id";
		}

		/// <summary>
		/// Applies each pair to its matching field and ignores unknown keys; fields whose keys are
		/// absent keep their values, and attendees are not part of the bag.
		/// </summary>
		public void FromKVBag(IKVBag kvb)
		{
			if (kvb == null) { throw new ArgumentNullException("IKVBag kvb"); }

			foreach (var kvp in kvb) {
				switch (kvp.Key.ToLower()) {
					// The Guid constructor accepts the 32-digit "N" form that ToKVBag writes, and
					// it throws on text that is not a Guid.
					case KEY.UID: this.Uid = new Guid(kvp.Value); break;
					case KEY.SUMMARY: this.Summary = kvp.Value; break;
					case KEY.LOCATION: this.Location = kvp.Value; break;
					case KEY.DESCRIPTION: this.Description = kvp.Value; break;
					case KEY.X_COLOR_BACKGROUND: this.XColorBackground = kvp.Value; break;
					// Times travel as digit strings, parsed to long and turned into a DateTime by
					// CastUtility, paired with TimeToDigit in ToKVBag.
					case KEY.MODIFIED: this.LastModified = CastUtility.TimeFromDigit(CastUtility.ToLong(kvp.Value)); break;
					case KEY.CREATED: this.Created = CastUtility.TimeFromDigit(CastUtility.ToLong(kvp.Value)); break;
					// Only the exact string "1" means true; "true" or "01" read as false.
					case KEY.X_DISPOSED: this.XDisposed = (kvp.Value == "1") ? true : false; break;
					case KEY.DTSTART: this.DtStart = CastUtility.TimeFromDigit(CastUtility.ToLong(kvp.Value)); break;
					case KEY.DTEND: this.DtEnd = CastUtility.TimeFromDigit(CastUtility.ToLong(kvp.Value)); break;

					case KEY.STATUS:
						switch (kvp.Value.ToLower()) {
							case "confirmed": this.Status = ScheduleStatus.Confirmed; break;
							case "tentative": this.Status = ScheduleStatus.Tentative; break;
							case "cancelled": this.Status = ScheduleStatus.Cancelled; break;
							default: this.Status = ScheduleStatus.Confirmed; break;
						}
						break;

					case KEY.X_ALLDAY: this.XAllday = (kvp.Value == "1") ? true : false; break;
					case KEY.X_PRODUCT_NAME: this.RelatedProductName = kvp.Value; break;
					case KEY.X_RELATED_SUMMARY: this.RelatedSummary = kvp.Value; break;
					case KEY.X_RELATED_DESCRIPTION: this.RelatedDescription = kvp.Value; break;
					case KEY.X_SCHEDULE_TYPE: this.XScheduleType = kvp.Value; break;
					case KEY.X_PARENT_ID: this.XParentId = kvp.Value; break;
				}
			}
		}

		/// <summary>
		/// Builds a new bag holding every key FromKVBag reads, with flags as "1"/"0" and times as
		/// digit strings; attendees are not included.
		/// </summary>
		public IKVBag ToKVBag()
		{
			IKVBag kvb = new KVBag();

			kvb.SetValue(KEY.UID, this.Uid.ToString("N"));
			kvb.SetValue(KEY.SUMMARY, this.Summary);
			kvb.SetValue(KEY.LOCATION, this.Location);
			kvb.SetValue(KEY.DESCRIPTION, this.Description);
			kvb.SetValue(KEY.X_COLOR_BACKGROUND, this.XColorBackground);
			kvb.SetValue(KEY.MODIFIED, CastUtility.TimeToDigit(this.LastModified).ToString());
			kvb.SetValue(KEY.CREATED, CastUtility.TimeToDigit(this.Created).ToString());

			switch (this.Status) {
				case ScheduleStatus.Confirmed: kvb.SetValue(KEY.STATUS, "confirmed"); break;
				case ScheduleStatus.Tentative: kvb.SetValue(KEY.STATUS, "tentative"); break;
				case ScheduleStatus.Cancelled: kvb.SetValue(KEY.STATUS, "cancelled"); break;
				default: kvb.SetValue(KEY.STATUS, "confirmed"); break;
			}

			kvb.SetValue(KEY.X_DISPOSED, this.XDisposed ? "1" : "0");
			kvb.SetValue(KEY.DTSTART, CastUtility.TimeToDigit(this.DtStart).ToString());
			kvb.SetValue(KEY.DTEND, CastUtility.TimeToDigit(this.DtEnd).ToString());
			kvb.SetValue(KEY.X_ALLDAY, this.XAllday ? "1" : "0");
			kvb.SetValue(KEY.X_PRODUCT_NAME, this.RelatedProductName);
			kvb.SetValue(KEY.X_RELATED_SUMMARY, this.RelatedSummary);
			kvb.SetValue(KEY.X_RELATED_DESCRIPTION, this.RelatedDescription);
			kvb.SetValue(KEY.X_SCHEDULE_TYPE, this.XScheduleType);
			kvb.SetValue(KEY.X_PARENT_ID, this.XParentId);

			return (kvb);
		}
		#endregion
	}
}
