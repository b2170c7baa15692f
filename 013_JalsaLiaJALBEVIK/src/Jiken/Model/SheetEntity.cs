/*
 * Represents one case sheet. It extends JikenEntity, so a single bag carries both the base columns
 * and the sheet columns such as case number, court details, dates and result. SheetDA.Create fills
 * new instances, and SheetDA.GetList wraps each QryJiken row in one. GetJikenBase goes back to the
 * base record through JikenDA. GetSheetSummary supplies the per-sheet block that
 * JikenEntity.GetSummary concatenates.
 */
using System;
using System.Linq;
using System.Text;
using JalsaLia.Util;

namespace JalsaLia.JALBEVIK.Jiken.Model
{
	public class SheetEntity : JikenEntity
	{
		public SheetEntity() : base() { }
		public SheetEntity(IKVBag kvb) : base(kvb) { }

		/// <summary>
		/// SheetDA.Create assigns this from the JikenSheet counter, alongside a separate BaseID
		/// taken from the JikenBase counter.
		/// </summary>
		public int SheetID
		{
			get { return getValueInt("sheetid"); }
			set { setValueInt("sheetid", value); }
		}

		public DateTime SheetDate
		{
			get { return getValueDate("SheetDate"); }
			set { setValueDate("SheetDate", value); }
		}

		/// <summary>
		/// SheetDA.Set overwrites this with today before writing, so a value set by the caller is
		/// not kept.
		/// </summary>
		public DateTime SheetUpdate
		{
			get { return getValueDate("SheetUpdate"); }
			set { setValueDate("SheetUpdate", value); }
		}

		/// <summary>
		/// NotDeletedCondition filters sheet queries on this column.
		/// </summary>
		public bool SheetDelFlag
		{
			get { return GetValueBool("SheetDelFlag"); }
			set { this.SetValueBool("SheetDelFlag", value); }
		}

		public string SheetColor
		{
			get { return getValueString("SheetColor"); }
			set { this.setValueString("SheetColor", value); }
		}

		/// <summary>
		/// Stored under SheetActive, which GetActiveCondition and GetClosedCondition match against
		/// 1 and 0.
		/// </summary>
		public bool SheetActive
		{
			get
			{
				return GetValueBool("SheetActive");
			}
			set
			{
				SetValueBool("SheetActive", value);
			}
		}

		public string SinseiKubun
		{
			get { return getValueString("申請区分"); }
			set { setValueString("申請区分", value); }
		}

		public string JikenNo
		{
			get { return getValueString("事件番号"); }
			set { setValueString("事件番号", value); }
		}

		public string JikenTitle
		{
			get { return getValueString("事件名"); }
			set { setValueString("事件名", value); }
		}

		public string Role
		{
			get { return getValueString("立場"); }
			set { setValueString("立場", value); }
		}

		/// <summary>
		/// GetJikenKubunCondition matches its type text anywhere inside this column using
		/// StringContains.
		/// </summary>
		public string JikenCategory
		{
			get { return getValueString("事件詳細区分"); }
			set { setValueString("事件詳細区分", value); }
		}

		public string Tetsuzuki
		{
			get { return getValueString("手続の種類"); }
			set { setValueString("手続の種類", value); }
		}

		public int CourtID
		{
			get { return getValueInt("CourtID"); }
			set { setValueInt("CourtID", value); }
		}
		/// <summary>
		/// GetSheetSummary prints this value as the jurisdiction line.
		/// </summary>
		public string CourtName
		{
			get { return getValueString("裁判所名"); }
			set { setValueString("裁判所名", value); }
		}

		public string CourtShortName
		{
			get { return getValueString("裁判所略称"); }
			set { setValueString("裁判所略称", value); }
		}

		public string CourtZip
		{
			get { return getValueString("裁判所Zip"); }
			set { setValueString("裁判所Zip", value); }
		}

		public string CourtAddressPrehalf
		{
			get { return getValueString("裁判所住所１"); }
			set { setValueString("裁判所住所１", value); }
		}

		public string CourtAddressTrailer
		{
			get { return getValueString("裁判所住所２"); }
			set { setValueString("裁判所住所２", value); }
		}

		public string CourtTel
		{
			get { return getValueString("裁判所TEL"); }
			set { setValueString("裁判所TEL", value); }
		}

		public string CourtTelExtension
		{
			get { return getValueString("裁判所内線"); }
			set { setValueString("裁判所内線", value); }
		}

		public string CourtFax
		{
			get { return getValueString("裁判所FAX"); }
			set { setValueString("裁判所FAX", value); }
		}

		public string CourtEMail
		{
			get { return getValueString("裁判所EMail"); }
			set { setValueString("裁判所EMail", value); }
		}

		public string CourtDepartment
		{
			get { return getValueString("担当部係"); }
			set { setValueString("担当部係", value); }
		}
		public string CourtRoom
		{
			get { return getValueString("法廷"); }
			set { setValueString("法廷", value); }
		}

		public string CourtSecretary
		{
			get { return getValueString("書記官"); }
			set { setValueString("書記官", value); }
		}

		/// <summary>
		/// ToSummaryAccessor takes the earliest of these across a base's sheets, and SheetDA.Create
		/// sets it to today.
		/// </summary>
		public DateTime StartDate
		{
			get { return getValueDate("開始日"); }
			set { setValueDate("開始日", value); }
		}

		/// <summary>
		/// GetDateRangedCondition compares this column with a yyyymmdd number and also tests it
		/// against 0.
		/// </summary>
		public DateTime ClosedDate
		{
			get { return getValueDate("終結日"); }
			set { setValueDate("終結日", value); }
		}

		public string ResultString
		{
			get { return getValueString("結果"); }
			set { setValueString("結果", value); }
		}

		public string Memo
		{
			get { return getValueString("事件詳細メモ"); }
			set { setValueString("事件詳細メモ", value); }
		}

		public string SinkokuSyubetsu
		{
			get { return getValueString("白色申告種別"); }
			set { setValueString("白色申告種別", value); }
		}

		public string SinkokuKubun
		{
			get { return getValueString("白色申告区分"); }
			set { setValueString("白色申告区分", value); }
		}
		public int JikenProgress
		{
			get { return getValueInt("事件進捗"); }
			set { setValueInt("事件進捗", value); }
		}
		public string JikenStatus
		{
			get { return getValueString("事件状態"); }
			set { setValueString("事件状態", value); }
		}

		public JikenEntity GetJikenBase()
		{
			// A BaseID of 0 returns null without a query; any other value reloads the base by ID
			// through JikenDA.
			if (this.BaseID == 0) return null;
			JikenDA jikenDa = new JikenDA();
			JikenEntity jiken = jikenDa.Get(BaseID.ToString());
			return jiken;
		}


		/// <summary>
		/// 情報ビューワへのサマリ
		/// </summary>
		public string GetSheetSummary()
		{
			// Each line starts with a full-width space so it sits indented under the 事件 heading
			// that JikenEntity.GetSummary writes before it.
			var sb = new StringBuilder();

			sb.Append("　事件名　　：" + this.JikenTitle + Environment.NewLine);
			sb.Append("　事件番号　：" + this.JikenNo + Environment.NewLine);
			sb.Append("　管轄裁判所：" + this.CourtName + Environment.NewLine);

			return sb.ToString();
		}
	}
}
