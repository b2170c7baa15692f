/*
 * Wraps one case record held in a key-value bag and exposes its columns as typed properties. It
 * also builds text and accessor outputs from that record. The list methods look up related sheets,
 * attendees and documents by BaseID. Each call creates a new data access object, so every summary
 * or conversion reads storage again. GetSummary and ToSummaryAccessor both draw on the sheet list,
 * which SheetDA returns as SheetEntity objects that also carry these base columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JalsaLia.Util;
using JalsaLia.Database;
using JalsaLia.Database.Provider;
using Legal.G2Bridge.G2Storage;
using Legal.G2Bridge.G2Storage.G2Serv;
using Legal.G2Bridge.G2ENV;
using JalsaLia.Util.Logging;
using JalsaLia.JALBEVIK.Attend.Model;
using JalsaLia.JALBEVIK.Document.Model;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;

namespace JalsaLia.JALBEVIK.Jiken.Model
{
	public class JikenEntity : JALBEVIK.EntityBase
	{
		private List<SheetEntity> _sheetList = new List<SheetEntity>();

		public JikenEntity()
		{
		}

		/// <summary>
		/// Passes the bag to the base class, and the typed accessors below then read and write it
		/// through the getValue and setValue helpers.
		/// </summary>
		public JikenEntity(IKVBag kvb)
			: base(kvb)
		{
		}

		public int BaseID
		{
			get { return getValueInt("baseid"); }
			set { setValueInt("baseid", value); }
		}

		public DateTime CreateDate
		{
			get { return getValueDate("BaseDate"); }
			set { setValueDate("BaseDate", value); }
		}

		public DateTime Update
		{
			get { return getValueDate("BaseUpdate"); }
			set { setValueDate("BaseUpdate", value); }
		}

		public bool Deleted
		{
			get { return GetValueBool("BaseDelFlag"); }
			set { SetValueBool("BaseDelFlag", value); }
		}

		public int BaseTypeID
		{
			get { return getValueInt("BaseTypeID"); }
			set { setValueInt("BaseTypeID", value); }
		}

		public string FolderNo
		{
			get { return getValueString("ファイル番号"); }
			set { setValueString("ファイル番号", value); }
		}

		public string Kubun
		{
			get { return getValueString("事件区分"); }
			set { setValueString("事件区分", value); }
		}

		public string Category
		{
			get { return getValueString("事件分類"); }
			set { setValueString("事件分類", value); }
		}

		public string Title
		{
			get { return getValueString("事件タイトル"); }
			set { setValueString("事件タイトル", value); }
		}

		public int LawyerID
		{
			get { return getValueInt("担当弁護士ID"); }
			set { setValueInt("担当弁護士ID", value); }
		}
		public string LawyerName
		{
			get { return getValueString("担当弁護士名"); }
			set { setValueString("担当弁護士名", value); }
		}
		public int StaffID
		{
			get { return getValueInt("担当事務員ID"); }
			set { setValueInt("担当事務員ID", value); }
		}
		public string StaffName
		{
			get { return getValueString("担当事務員名"); }
			set { setValueString("担当事務員名", value); }
		}
		/// <summary>
		/// A party column can hold several lines, and only the first line is returned, so a value
		/// with two names on separate lines yields just the first name.
		/// </summary>
		public string IraisyaName
		{
			get { return getFirstRow(getValueString("依頼者")); }
		}
		public string AitegataName
		{
			get { return getFirstRow(getValueString("相手方")); }
		}

		/// <summary>
		/// The text is cut with LeftBefore only when it contains Environment.NewLine; text without
		/// a break is returned unchanged.
		/// </summary>
		private string getFirstRow(string source)
		{
			if (source.Contains(Environment.NewLine))
			{
				return source.LeftBefore(Environment.NewLine);
			}
			return source;
		}

		/// <summary>
		/// Queries by the BaseID rendered as text, through GetBaseSheetList and the deleted-flag
		/// condition it adds; every call builds a new SheetDA and goes back to storage.
		/// </summary>
		public IList<SheetEntity> GetSheetList()
		{
			var provider = new SheetDA();
			return provider.GetBaseSheetList(BaseID.ToString());
		}
		public IList<AttendEntity> GetAttendList()
		{
			var provider = new AttendDA();
			return provider.GetBaseAttendList(BaseID.ToString());
		}

		public IList<Document.Model.DocumentEntity> GetDocumentList()
		{
			var provider = new DocumentDA();
			return provider.GetBaseDocumentList(BaseID.ToString());
		}

		public string GetSummary()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("案件タイトル：" + this.Title + Environment.NewLine);
			sb.Append("フォルダ番号：" + this.FolderNo + Environment.NewLine);
			sb.Append("区分　　　　：" + this.Kubun + Environment.NewLine);
			sb.Append("分類　　　　：" + this.Category + Environment.NewLine);
			sb.Append("主担当　　　：" + this.LawyerName + Environment.NewLine);
			sb.Append("副担当　　　：" + this.StaffName + Environment.NewLine);
			sb.Append(Environment.NewLine);
			// A consultation case (区分 相談) gets only the header block; every other 区分 appends each
			// sheet's three-line summary followed by a blank line.
			if (this.Kubun != "相談")
			{
				sb.Append("事件" + Environment.NewLine);
				foreach (SheetEntity sheet in GetSheetList())
				{
					sb.Append(sheet.GetSheetSummary());
					sb.Append(Environment.NewLine);
				}
				sb.Append(Environment.NewLine);
			}

			return sb.ToString();
		}

		public SummaryAccessor ToSummaryAccessor()
		{
			SummaryAccessor acc = new SummaryAccessor();
			acc.Title = "裁判事務案件　" + this.Title + " " + this.FolderNo;
			// Starting at DateTime.MaxValue lets the first sheet always replace the value, and the
			// loop keeps the earliest StartDate, so sheets starting on day 10 and day 3 of one
			// month leave day 3.
			DateTime dt = DateTime.MaxValue;
			foreach (SheetEntity sheet in GetSheetList())
			{
				if (dt > sheet.StartDate)
				{
					dt = sheet.StartDate;
				}
			}
			// A value still at MaxValue means no sheet lowered it, for example when the list is
			// empty, so the base CreateDate is used instead.
			if (dt == DateTime.MaxValue)
			{
				dt = CreateDate;
			}
			acc.CreateDate = dt;
			// GetSummary fetches the sheet list again, so this method reads the sheets from
			// storage twice.
			acc.Content = GetSummary();
			return acc;
		}

		public IList<BukkenAccessor> ToBukkenAccessorList()
		{
			List<BukkenAccessor> source = new List<BukkenAccessor>();

			return source;
		}

		/// <summary>
		/// Produces one accessor for each attendee AttendDA returns; an empty attendee list gives
		/// an empty result.
		/// </summary>
		public IList<KanyosyaAccessor> ToKanyosyaAccessorList()
		{
			List<KanyosyaAccessor> source = new List<KanyosyaAccessor>();
			foreach (AttendEntity att in GetAttendList())
			{
				source.Add(att.ToKanyosyaAccessor());
			}
			return source;
		}

		public IList<SyoruiAccessor> ToSyoruiAccessorList()
		{
			List<SyoruiAccessor> source = new List<SyoruiAccessor>();
			foreach (DocumentEntity doc in GetDocumentList())
			{
				source.Add(doc.ToSyoruiAccessor());
			}
			return source;
		}
	}
}
