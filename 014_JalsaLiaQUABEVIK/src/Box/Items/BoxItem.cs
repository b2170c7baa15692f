/*
 * Represents a case box and the people involved in it as records in two databases, with both kinds
 * of record held as string key/value data in an inherited data package. BoxItem loads a box by ID
 * or wraps given data, fills defaults from the register for a new box, and formats summaries and
 * navigation strings from its fields. Its Save draws a new ID, number and revision when the ID is
 * zero and then writes the row. KanyosyaItem converts rows for a box into accessor objects and
 * back. Its Save writes the row and, when an accessor's XML was attached, stores that XML in a
 * hashed file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JalsaLia.QUABEVIK.Box.BoxSelect;
using JalsaLia.Util;
using JalsaLia.Database;
using Legal.G2Bridge.G2Storage;
using JalsaLia.QUABEVIK.Driver;
using JalsaLia.ExternalAccess.XmlAccessor;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using Legal.G2Bridge.G2ENV;

namespace JalsaLia.QUABEVIK.Box.Items
{
	public class BoxItem : BaseItem
	{
		/// <summary>
		/// Tab identifiers; ToNaviStr uses each member's enum name as the text after '#' in the
		/// navigation string.
		/// </summary>
		public enum BoxEditTab : byte
		{
			Unknown = 0,
			TabBox = 1,
			TabJLst = 2,
			TabEvent = 3,
			TabHudou = 4,
			TabKaikei = 5
		}

		#region static メソッド

		public static IKVBagList SelectBox()
		{
			// Passing Unknown leaves the dialog's own default category in place.
			return SelectBox(BoxSelectVM.ToukiKubunValue.Unknown);
		}

		public static IKVBagList SelectBox(string kubun)
		{
			// Unknown is kept when Enum.Parse throws, for example on a null or unmatched string,
			// so a bad value opens the dialog with no preset category.
			BoxSelectVM.ToukiKubunValue tk = BoxSelectVM.ToukiKubunValue.Unknown;
			try
			{
				// The match is case-insensitive, so "saiban" and "Saiban" give the same value.
				tk = (BoxSelectVM.ToukiKubunValue)Enum.Parse(typeof(BoxSelectVM.ToukiKubunValue), kubun, true);
			}
			catch { }

			return SelectBox(tk);
		}

		/// <summary>
		/// Shows the box picker modally and returns a list holding at most one entry: the selected
		/// box's content. Cancel, a null dialog result or no selection all give an empty list.
		/// </summary>
		public static IKVBagList SelectBox(BoxSelectVM.ToukiKubunValue toukiKubun)
		{
			BoxSelectVM m = new BoxSelectVM();
			if (!toukiKubun.Equals(BoxSelectVM.ToukiKubunValue.Unknown))
			{
				m.ToukiKubun = toukiKubun;
			}

			BoxSelect.BoxSelectDialog d = new BoxSelect.BoxSelectDialog();
			d.DataContext = m;

			bool? dResult = d.ShowDialog();

			IKVBagList bList = new KVBagList();
			// ShowDialog returns a nullable bool, and a null result counts as cancelled.
			if (dResult.GetValueOrDefault(false))
			{
				IBoxSummary item = m.SelectedItem;
				if (item != null)
				{
					bList.Add(item.Content);
				}
			}

			return bList;
		}

		/// <summary>
		/// Maps free text to a box type by substring, and the order of checks matters. "不動産" is
		/// tested before "動産", so "不動産登記" becomes Hudousan while "動産登記" falls through to ETC. Null,
		/// empty or unmatched text gives Unknown.
		/// </summary>
		public static BoxTypes ToBoxType(string strBType)
		{
			BoxTypes bType = BoxTypes.Unknown;
			if (!String.IsNullOrEmpty(strBType))
			{
				if (strBType.IndexOf("不動産") >= 0 || strBType.IndexOf("表示") >= 0)
				{
					bType = BoxTypes.Hudousan;
				}
				else if (strBType.IndexOf("商業") >= 0)
				{
					bType = BoxTypes.Syougyou;
				}
				else if (strBType.IndexOf("法人") >= 0)
				{
					bType = BoxTypes.Houzin;
				}
				else if (strBType.IndexOf("裁判") >= 0)
				{
					bType = BoxTypes.Saiban;
				}
				else if (strBType.IndexOf("債権") >= 0 || strBType.IndexOf("動産") >= 0 || strBType.IndexOf("乙") >= 0 || strBType.IndexOf("他") >= 0)
				{
					bType = BoxTypes.ETC;
				}
			}

			return bType;
		}

		/// <summary>
		/// Returns the display name for a box type; Unknown and any value outside the enum give
		/// "？？".
		/// </summary>
		public static string BoxTypeToJStr(BoxTypes boxtype)
		{
			switch (boxtype)
			{
				case BoxTypes.Hudousan:
					return "不動産登記";
				case BoxTypes.Syougyou:
					return "商業登記";
				case BoxTypes.Houzin:
					return "法人登記";
				case BoxTypes.Saiban:
					return "裁判事務";
				case BoxTypes.ETC:
					return "その他の登記";
				default:
					return "？？";
			}
		}

		/// <summary>
		/// Builds a navigation string for an existing box, or returns null. For example, boxid "12"
		/// on a Syougyou box with TabEvent gives "AppObjID=事件・商業,B12,#TabEvent".
		/// </summary>
		public static string ToNaviStr(Dictionary<string, string> paramList, BoxEditTab boxedittab)
		{
			string strBoxID = string.Empty;
			// When the key is missing, TryGetValue sets strBoxID to null; int.TryParse then fails
			// and the method returns null.
			paramList.TryGetValue("boxid", out strBoxID);
			int boxid;
			if (!int.TryParse(strBoxID, out boxid))
			{
				return null;
			}
			else
			{
				// Loading a box ID with no row leaves the ID at 0, which fails the comparison
				// below, so missing and deleted boxes both return null.
				BoxItem currBoxItem = new BoxItem(strBoxID);
				if (currBoxItem.ID != boxid || currBoxItem.Deleted)
				{
					return null;
				}
				else
				{
					BoxTypes boxtype = BoxTypes.Unknown;
					boxtype = currBoxItem.BoxType;

					string boxtypestr;
					switch (boxtype)
					{
						case BoxTypes.Syougyou:
							boxtypestr = "商業";
							break;
						case BoxTypes.Houzin:
							boxtypestr = "法人";
							break;
						case BoxTypes.Saiban:
							boxtypestr = "裁判事務";
							break;
						case BoxTypes.ETC:
							boxtypestr = "その他";
							break;
						// Hudousan, Unknown and any undefined value all share the "不動産" prefix.
						default:
							boxtypestr = "不動産";
							break;
					}

					string tabstr;
					switch (boxedittab)
					{
						case BoxEditTab.TabBox:
						case BoxEditTab.TabJLst:
						case BoxEditTab.TabEvent:
						case BoxEditTab.TabHudou:
						case BoxEditTab.TabKaikei:
							tabstr = boxedittab.ToString();
							break;
						// Unknown and undefined tab values fall back to TabBox.
						default:
							tabstr = BoxEditTab.TabBox.ToString();
							break;
					}

					return string.Format("AppObjID=事件・{0},B{1},#{2}", boxtypestr, strBoxID, tabstr);
				}
			}
		}
		#endregion

		#region public プロパティ定義
		/// <summary>
		/// The numeric values are stored as bytToukiKubun; ETC is 99, not 5.
		/// </summary>
		public enum BoxTypes : byte
		{
			Unknown = 0,
			Hudousan = 1,
			Syougyou = 2,
			Houzin = 3,
			Saiban = 4,
			ETC = 99
		}

		/// <summary>
		/// Defaults for a new, unsaved box. The ID is left empty so that Save assigns one, and the
		/// update date starts equal to the creation date.
		/// </summary>
		public BoxItem()
		{
			this["bytSyoruiStatus"] = "10";
			this["bytKaikeiStatus"] = "1";
			this["lngColor"] = "0";
			DateTime now = DateTime.Now;
			this["lngCreateDate"] = CastUtility.DateToDigit(now).ToString();
			// The time is stored as HHmmss digits, which CreateDate parses back after left-padding
			// to six characters.
			this["lngCreateTime"] = now.ToString("HHmmss");
			this["lngUpDate"] = this["lngCreateDate"];
			this["bytVersion"] = "2";
		}

		/// <summary>
		/// Loads the Box row whose lngBoxID equals idstr. When no row matches, the data package
		/// stays empty and ID reads as 0, which callers test for.
		/// </summary>
		public BoxItem(string idstr)
		{
			IDBProvider prov = G2ConnectionPool.Instance.GetProvider("TkrDB");
			QueryCondition qc = new QueryCondition();
			qc.TableName = "Box";
			qc.AddExpression("lngBoxID", QueryOperator.NumEqual, idstr, false);
			using (var rdr = prov.ExecuteQuery(qc))
			{
				if (!rdr.IsEnd)
				{
					this.DataPackage.CopyFrom(rdr.GetContent());
				}
			}
		}

		/// <summary>
		/// Copies the given data into this item's own data package.
		/// </summary>
		public BoxItem(IKVBag initdata)
		{
			this.DataPackage.CopyFrom(initdata);
		}

        public Dictionary<string, string> GetDataDictionary()
        {
            // The keys are case-insensitive. ToDictionary throws if two keys differ only in case.
            return this.DataPackage.ToDictionary(kv => kv.Key, kv => kv.Value, StringComparer.OrdinalIgnoreCase);
        }

		private string tag_lngBoxID = "lngBoxID";

		public string IDStr
		{
			get { return this.DataPackage[tag_lngBoxID]; }
			set { this.DataPackage[tag_lngBoxID] = value; }
		}

		/// <summary>
		/// Reads 0 when the ID string is missing or not an integer; Save treats 0 as "not yet
		/// stored".
		/// </summary>
		public int ID
		{
			get
			{
				int i = 0;
				int.TryParse(this.IDStr, out i);
				return i;
			}
			set { this.IDStr = value.ToString(); }
		}

		private string tag_lngBoxNo = "lngBoxNo";

		public string NoStr
		{
			get { return this.DataPackage[tag_lngBoxNo]; }
			set { this.DataPackage[tag_lngBoxNo] = value; }
		}

		public int No
		{
			get
			{
				int i = 0;
				int.TryParse(this.NoStr, out i);
				return i;
			}
			set { this.NoStr = value.ToString(); }
		}

		private string tag_intRevision = "intRevision";

		public string RevisionStr
		{
			get { return this.DataPackage[tag_intRevision]; }
			set { this.DataPackage[tag_intRevision] = value; }
		}

		/// <summary>
		/// Int16 parse; a failed or out-of-range parse gives 0.
		/// </summary>
		public Int16 Revision
		{
			get
			{
				Int16 s = 0;
				Int16.TryParse(this.RevisionStr, out s);
				return s;
			}
			set { this.RevisionStr = value.ToString(); }
		}

		private string tag_bytDelFlag = "bytDelFlag";

		private string DelFlag
		{
			get { return this.DataPackage[tag_bytDelFlag]; }
			set { this.DataPackage[tag_bytDelFlag] = value; }
		}

		/// <summary>
		/// Any nonzero byte counts as deleted, while text that is not a byte, or no value, reads as
		/// not deleted. Setting it writes "1" or "0".
		/// </summary>
		public bool Deleted
		{
			get
			{
				byte b = 0;
				byte.TryParse(this.DelFlag, out b);
				if (b != 0)
				{
					return true;
				}

				return false;
			}
			set { this.DelFlag = value ? "1" : "0"; }
		}

		/// <summary>
		/// Caches the parsed creation time; MinValue means "not parsed yet" and also "unparsable".
		/// </summary>
		private DateTime _CreateDate = DateTime.MinValue;
		private string tag_lngCreateDate = "lngCreateDate";
		private string tag_lngCreateTime = "lngCreateTime";

		/// <summary>
		/// Parses lngCreateDate as yyyyMMdd digits and lngCreateTime as HHmmss digits. A time
		/// stored as "93005" pads to "093005", which gives 9:30:05. Any failure, such as a missing
		/// or short date, returns MinValue, and parsing is tried again on the next read.
		/// </summary>
		public DateTime CreateDate
		{
			get
			{
				if (this._CreateDate == DateTime.MinValue)
				{
					try
					{
						string sCreDate = this.DataPackage[tag_lngCreateDate];
						string sCreTime = (this.DataPackage[tag_lngCreateTime] ?? string.Empty).PadLeft(6, '0');

						int yyyy = int.Parse(sCreDate.Substring(0, 4));
						int MM = int.Parse(sCreDate.Substring(4, 2));
						int dd = int.Parse(sCreDate.Substring(6, 2));
						int hh = int.Parse(sCreTime.Substring(0, 2));
						int mm = int.Parse(sCreTime.Substring(2, 2));
						int ss = int.Parse(sCreTime.Substring(4, 2));

						this._CreateDate = new DateTime(yyyy, MM, dd, hh, mm, ss);
					}
					catch
					{
						this._CreateDate = DateTime.MinValue;
					}
				}

				return this._CreateDate;
			}
		}

		private string tag_strTitle = "strTitle";

		public string Title
		{
			get { return this.DataPackage[tag_strTitle]; }
			set { this.DataPackage[tag_strTitle] = value; }
		}

		private string tag_strHoumukyoku = "strHoumukyoku";

		public string Houmukyoku
		{
			get { return this.DataPackage[tag_strHoumukyoku]; }
			set { this.DataPackage[tag_strHoumukyoku] = value; }
		}

		private string tag_strDairininName = "strDairininName";

		public string DairininName
		{
			get { return this.DataPackage[tag_strDairininName]; }
			set { this.DataPackage[tag_strDairininName] = value; }
		}

		private string tag_s_dais_s = "s_dais_s";

		public string TyousasiName
		{
			get { return this.DataPackage[tag_s_dais_s]; }
			set { this.DataPackage[tag_s_dais_s] = value; }
		}

		private string tag_strMemo = "strMemo";

		public string Memo
		{
			get { return this.DataPackage[tag_strMemo]; }
			set { this.DataPackage[tag_strMemo] = value; }
		}

		private string tag_bytToukiKubun = "bytToukiKubun";

		/// <summary>
		/// Text that will not parse as a byte reads as 0, which is Unknown. A byte outside the enum
		/// casts to an undefined BoxTypes value.
		/// </summary>
		public BoxTypes BoxType
		{
			get
			{
				string strbtype = this.DataPackage[tag_bytToukiKubun];
				byte bytv = 0;
				byte.TryParse(strbtype, out bytv);
				BoxTypes v = (BoxTypes)bytv;
				return v;
			}
			set { this.DataPackage[tag_bytToukiKubun] = ((byte)value).ToString(); }
		}

		public string BoxTypeJStr
		{
			get { return BoxItem.BoxTypeToJStr(BoxType); }
		}

		/// <summary>
		/// Builds a multi-line text summary: header fields, then one line per active case, then the
		/// memo. The investigator line is left out for Syougyou and Houzin boxes.
		/// </summary>
		public string GetKarteSummary()
		{
			StringBuilder retstr = new StringBuilder();

			retstr.Append("ＢＯＸ見出し    ：" + this.Title + Environment.NewLine);
			retstr.Append("登記区分        ：" + this.BoxTypeJStr + Environment.NewLine);
			retstr.Append("ＢＯＸ番号      ：" + this.NoStr + Environment.NewLine);
			retstr.Append("法務局          ：" + this.Houmukyoku + Environment.NewLine);
			retstr.Append("代理人・司法書士：" + this.DairininName + Environment.NewLine);

			if (this.BoxType != BoxTypes.Syougyou && this.BoxType != BoxTypes.Houzin)
			{
				retstr.Append("代理人・調査士  ：" + this.TyousasiName + Environment.NewLine);
			}

			retstr.Append("事件            ：");
			int j = 0;
			foreach (var bStr in this.GetJikenSummary())
			{
				// The first case follows the label on the same line; later cases are indented by
				// 18 spaces so they line up under it.
				retstr.Append((j == 0 ? string.Empty : "                  ") + bStr + Environment.NewLine);
				j++;
			}

			retstr.Append(Environment.NewLine);
			retstr.Append("メモ" + Environment.NewLine + Memo);

			return retstr.ToString();
		}

		/// <summary>
		/// Queries the non-deleted Jiken rows of this box in ascending case-number order and
		/// formats one line per row. A missing column becomes an empty string.
		/// </summary>
		private List<string> GetJikenSummary()
		{
			List<string> retls = new List<string>();

			IDBProvider prov = G2ConnectionPool.Instance.GetProvider("TkrDB");
			QueryCondition qc = new QueryCondition();
			qc.TableName = "Jiken";
			qc.AddExpression("lngBoxID", QueryOperator.NumEqual, this.IDStr, false);
			qc.AddExpression("bytDelFlag", QueryOperator.NumEqual, "0", false);
			qc.AddOrder("lngJikenNo", SortDirection.Ascending);

			using (IDBRecordReader rdr = prov.ExecuteQuery(qc))
			{
				while (!rdr.IsEnd)
				{
					IKVBag bgJiken = rdr.GetContent();
					string noStr, title, kenrisya, gimusya, toukikbnstr;
					if (!bgJiken.GetValue("lngJikenNo", out noStr))
					{
						noStr = string.Empty;
					}
					if (!bgJiken.GetValue("strJikenboTitle", out title))
					{
						title = string.Empty;
					}
					if (!bgJiken.GetValue("strKenrisyaName", out kenrisya))
					{
						kenrisya = string.Empty;
					}
					if (!bgJiken.GetValue("strGimusyaName", out gimusya))
					{
						gimusya = string.Empty;
					}
					if (!bgJiken.GetValue("bytToukiKubun", out toukikbnstr))
					{
						toukikbnstr = string.Empty;
					}

					string bunshoStr;
					switch (toukikbnstr)
					{
						// Categories "2" and "3" show only the strKenrisyaName value, labelled as
						// the trade name or entity name, and ignore gimusya; {0,2} right-aligns
						// the number, so "3" prints as " 3".
						case "2":
							bunshoStr = "{0,2} {1}　（商号：{2}）";
							break;
						case "3":
							bunshoStr = "{0,2} {1}　（名称：{2}）";
							break;
						default:
							bunshoStr = "{0,2} {1}　（権利者：{2}　　義務者：{3}）";
							break;
					}

					retls.Add(string.Format(bunshoStr, noStr, title, kenrisya, gimusya));
					// Advances the reader; the loop ends when IsEnd turns true.
					rdr.NextRecord();

				}
			}

			return retls;
		}

		/// <summary>
		/// Stores the parsed type and returns it, so callers can see when the text mapped to
		/// Unknown.
		/// </summary>
		public BoxTypes SetBoxType(string strboxtype)
		{
			this.BoxType = BoxItem.ToBoxType(strboxtype);
			return this.BoxType;
		}

		/// <summary>
		/// Copies the contact details of the first involved party that has a role named "依頼者", and
		/// stops there. Returns false for a null list or when no party has that role.
		/// </summary>
		public bool SetIraisya(ElementListAccessor<KanyosyaAccessor> kanyosyaList)
		{
			if (kanyosyaList != null)
			{
				foreach (KanyosyaAccessor anc in kanyosyaList)
				{
					foreach (RoleAccessor role in anc.RoleList)
					{
						if ("依頼者".Equals(role.Name))
						{
							this["strIraisyaName"] = anc.Name;
							this["strIraisyaAdrs"] = anc.AddressLine;
							this["strIraisyaTel"] = anc.Tel;
							this["strIraisyaFax"] = anc.Fax;
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the text unchanged when it parses as a double, otherwise "0", so the fee fields
		/// never hold non-numeric text. Null also gives "0".
		/// </summary>
		private string checkNumericString(string numString)
		{
			double retD;
			if (double.TryParse(numString, out retD))
			{
				return numString;
			}
			return "0";
		}

		/// <summary>
		/// Fills the agent, investigator and legal affairs bureau fields from the default register
		/// entries of each kind. A missing entry leaves its fields unchanged. The method returns
		/// true whether or not any entry was found.
		/// </summary>
		public bool SetDefaultDairininHoumukyoku()
		{
			MeiboItem item = MeiboItem.GetDefaultMeiboItem(MeiboType.MEIBO_DAIRININ);
			if (item != null)
			{
				this["lngDairininID"] = item["lngMeiboID"];
				this["strDairininName"] = item["strName"];
				this["strDairininAdrs"] = item["strAdrsV"];
				this["strDairininTel"] = item["strTel"];
				this["strDairininFax"] = item["strFax"];
				this["strDairininJName"] = item["strJName"];
				this["strDairininJKatagaki"] = item["strJKatagaki"];
				this["lngDairininGensen"] = checkNumericString(item["lngDoGensen"]);
				this["lngDairininInshi"] = checkNumericString(item["lngDoInshi"]);
			}

			item = MeiboItem.GetDefaultMeiboItem(MeiboType.MEIBO_TYOUSASI);
			if (item != null)
			{
				// These s_dais_* keys hold the investigator's data; TyousasiName reads s_dais_s.
				this["l_dais_id"] = item["lngMeiboID"];
				this["s_dais_s"] = item["strName"];
				this["s_dais_j"] = item["strAdrsV"];
				this["s_dais_tel"] = item["strTel"];
				this["s_dais_fax"] = item["strFax"];
				this["strDairininJNameH"] = item["strJNameH"];
				this["strDairininJKatagakiH"] = item["strJKatagakiH"];
				this["lngDairininGensenH"] = checkNumericString(item["lngDoGensenH"]);
				this["lngDairininInshiH"] = checkNumericString(item["lngDoInshiH"]);
			}

			item = MeiboItem.GetDefaultMeiboItem(MeiboType.MEIBO_HOUMU);
			if (item != null)
			{
				this["lngHoumukyokuID"] = item["lngMeiboID"];
				this["strHoumukyoku"] = item["strName"];
			}

			return true;
		}

		public bool Save()
		{
			// The version check runs before any ID is drawn or any row is written.
			UpdateCheckerUtil.CheckDSVersion();
			
			#region BOX登録対応処理
			// 更新用PGでのBOX登録対応
			if (this.ID == 0)
			{
				// A new box draws its ID, then the current BOX revision, then the next number
				// within that revision. Save stops with false if the ID or number comes back
				// empty, and only then are all three values stored together.
				var idServ = Legal.G2Bridge.G2Storage.G2Serv.G2IdServ.Instance;
			
				string boxId = idServ.GetNextIDStr("BOX");
				if (string.IsNullOrEmpty(boxId))
				{
					return false;
				}

				Int16 revision = (short)Legal.G2Bridge.G2Storage.G2Serv.G2NoServ.Instance.GetCurRevision("BOX");
				string boxNo = Legal.G2Bridge.G2Storage.G2Serv.G2NoServ.Instance.GetNextNoStr("BOX", revision);
				if (String.IsNullOrEmpty(boxNo))
				{
					return false;
				}

				this.IDStr = boxId;
				this.NoStr = boxNo;
				this.Revision = revision;
			}
			#endregion

			// Also catches a preset ID string that parses to 0 or not at all, so no row is written
			// without a usable key.
			if (this.ID == 0)
			{
				return false;
			}

			IDBProvider prov = G2ConnectionPool.Instance.GetProvider("TkrDB");
			// Writes the whole data package to the Box table; the result depends on the provider's
			// Set.
			if (!prov.Set("Box", this.DataPackage))
			{
				return false;
			}

			return true;
		}
		#endregion
	}

	public class KanyosyaItem : BaseItem
	{
		#region public static メソッド
		/// <summary>
		/// Returns the involved parties of a box, in ascending id order, from non-deleted
		/// box_kanyosya rows whose objcategory is "JK_BOX_J" and whose objid equals boxid. Only
		/// type, name, address and representative fields are copied.
		/// </summary>
		public static KanyosyaAccessor[] GetKanyosyaAccessorBox(string boxid)
		{
			List<KanyosyaAccessor> retAccList = new List<KanyosyaAccessor>();
			IDBProvider prov = G2ConnectionPool.Instance.GetProvider("ToukiboDB");
			QueryCondition qc = new QueryCondition();
			qc.TableName = "box_kanyosya";
			qc.AddExpression(tag_objcategory, QueryOperator.StringEqual, "JK_BOX_J", false);
			qc.AddExpression(tag_objid, QueryOperator.StringEqual, boxid, false);
			qc.AddExpression(tag_delflag, QueryOperator.NumEqual, "0", false);
			qc.AddOrder("id", SortDirection.Ascending);

			using (IDBRecordReader rdr = prov.ExecuteQuery(qc))
			{
				while (!rdr.IsEnd)
				{
					KanyosyaAccessor anc = null;
					KanyosyaItem kanyo = new KanyosyaItem(rdr.GetContent());
					if (anc == null)
					{
						anc = new KanyosyaAccessor();
					}

					// Only the exact text "自然人" maps to Kojin; every other value, including an
					// empty one, maps to Hojin.
					anc.Type = (kanyo.Type == "自然人" ? KanyosyaType.Kojin : KanyosyaType.Hojin);
					anc.Name = kanyo.Name;
					anc.Address = TateyokoGAIJI.TateyokoToNormal(kanyo.Address);
					anc.DaihyoName = kanyo.DaihyouName;
					anc.DaihyoKatagaki = kanyo.DaihyouPos;

					retAccList.Add(anc);
					rdr.NextRecord();
				}
			}

			return retAccList.ToArray();
		}

		/// <summary>
		/// Builds a client accessor from the strIraisya* fields of the box. It returns null when
		/// the box does not load or has no client name.
		/// </summary>
		public static KanyosyaAccessor GetIraisya(string boxid)
		{
			KanyosyaAccessor anc = null;
			BoxItem item = new BoxItem(boxid);
			if (item.ID > 0)
			{
				string name = item["strIraisyaName"];
				if (!string.IsNullOrEmpty(name))
				{
					anc = new KanyosyaAccessor();
					anc.Name = name;
					anc.Address = TateyokoGAIJI.TateyokoToNormal(item["strIraisyaAdrs"] ?? string.Empty);
					anc.Tel = TateyokoGAIJI.TateyokoToNormal(item["strIraisyaTel"] ?? string.Empty);
					anc.Fax = TateyokoGAIJI.TateyokoToNormal(item["strIraisyaFax"] ?? string.Empty);
					// The type is guessed from the name, because the box row stores no type for
					// the client.
					anc.Type = resolveKanyosyaType(anc.Name);
					anc.RoleList.Add(new RoleAccessor() { Name = "依頼者" });
				}
			}

			return anc;
		}

		/// <summary>
		/// A name containing any of the listed corporate words, such as "株式" in "株式会社A", is Hojin,
		/// and any other non-empty name is Kojin. Null or empty gives UnKnown.
		/// </summary>
		private static KanyosyaType resolveKanyosyaType(string name)
		{
			if (!string.IsNullOrEmpty(name))
			{
				string[] hozinchar = new string[] { "株式", "有限", "合同", "合名", "合資", "法人", "財団", "組合", "会社", "支店", "銀行", "金庫", "事務所" };
				foreach (string hz in hozinchar)
				{
					if (name.IndexOf(hz) >= 0)
					{
						return KanyosyaType.Hojin;
					}
				}
				return KanyosyaType.Kojin;
			}
			return KanyosyaType.UnKnown;
		}
		#endregion

		#region public 変数

		private static string tag_id = "id";
		private static string tag_objcategory = "objcategory";
		private static string tag_objid = "objid";
		private static string tag_name = "name";
		private static string tag_add_t = "add_t";
		private static string tag_moti = "moti";
		private static string tag_type = "type";
		private static string tag_name_d = "name_d";
		private static string tag_post_d = "post_d";
		private static string tag_s_name = "s_name";
		private static string tag_delflag = "delflag";

		/// <summary>
		/// Holds the accessor XML set by SetKanyosyaAccessor; Save writes it to a file only when it
		/// is non-null.
		/// </summary>
		private System.Xml.Linq.XElement kanyosyaXEle = null;

		public KanyosyaItem()
		{
		}

		public KanyosyaItem(IKVBag initdata)
		{
			this.DataPackage.CopyFrom(initdata);
		}

		public string IDStr
		{
			get { return this[tag_id]; }
			set { this[tag_id] = value; }
		}

		public int ID
		{
			get
			{
				int i = 0;
				int.TryParse(this.IDStr, out i);
				return i;
			}
			set { this.IDStr = value.ToString(); }
		}

		public string ObjCategory
		{
			get { return this[tag_objcategory]; }
			set { this[tag_objcategory] = value; }
		}

		public string ObjID
		{
			get { return this[tag_objid]; }
			set { this[tag_objid] = value; }
		}

		public string Name
		{
			get { return this[tag_name]; }
			set { this[tag_name] = value; }
		}

		public string Address
		{
			get { return this[tag_add_t]; }
			set { this[tag_add_t] = value; }
		}

		public string Motibun
		{
			get { return this[tag_moti]; }
			set { this[tag_moti] = value; }
		}

		public string Type
		{
			get { return this[tag_type]; }
			set { this[tag_type] = value; }
		}

		public string DaihyouName
		{
			get { return this[tag_name_d]; }
			set { this[tag_name_d] = value; }
		}

		public string DaihyouPos
		{
			get { return this[tag_post_d]; }
			set { this[tag_post_d] = value; }
		}

		public string SitenName
		{
			get { return this[tag_s_name]; }
			set { this[tag_s_name] = value; }
		}

		public string Delflag
		{
			get { return this[tag_delflag]; }
		}
		#endregion

		/// <summary>
		/// Builds the storage path under $(UsrDataDir)\Toukibo from a hashed name of
		/// "kanyosya&lt;ID&gt;.xml". The path depends on IDStr, so it is only meaningful once an ID
		/// is set.
		/// </summary>
		public string GetXEleFileName()
		{
			string kanFName = "kanyosya" + this.IDStr + ".xml";
			Util.G2.HashFileName hashKan = new Util.G2.HashFileName(kanFName);
			string kanPath = System.IO.Path.Combine(System.IO.Path.Combine(SymbolMap.Instance.GetEvalString("$(UsrDataDir)"), "Toukibo"), hashKan.MakeHashFileName());
			return kanPath;
		}

		/// <summary>
		/// Copies an accessor into this row and links it to the given box under category
		/// "JK_BOX_J". Any type other than Hojin, including UnKnown, is stored as "自然人". Null text
		/// fields become empty strings. The accessor XML is kept for Save.
		/// </summary>
		public bool SetKanyosyaAccessor(KanyosyaAccessor anc, BoxItem box)
		{
			kanyosyaXEle = anc.XmlContent;

			KanyosyaType kType = anc.Type;
			if (kType == KanyosyaType.Hojin)
			{
				this.Type = "法人";
			}
			else
			{
				this.Type = "自然人";
			}
			this.Name = anc.Name ?? string.Empty;
			this.Address = anc.AddressLine ?? string.Empty;
			this.DaihyouName = anc.DaihyoName ?? string.Empty;
			this.DaihyouPos = anc.DaihyoKatagaki ?? string.Empty;
			this.ObjCategory = "JK_BOX_J";
			this.ObjID = box.IDStr;

			return true;
		}

		/// <summary>
		/// Draws a BOX_KANYOSYA ID when the ID is 0, then writes the row. The XML is saved only
		/// after the row write succeeds, so that it is stored under the final ID.
		/// </summary>
		public bool Save()
		{
			UpdateCheckerUtil.CheckDSVersion();

			if (this.ID == 0)
			{
				string kanyoId = Legal.G2Bridge.G2Storage.G2Serv.G2IdServ.Instance.GetNextIDStr("BOX_KANYOSYA");
				if (String.IsNullOrEmpty(kanyoId))
				{
					return false;
				}

				this.IDStr = kanyoId;
			}

			if (this.ID == 0)
			{
				return false;
			}

			IDBProvider prov = G2ConnectionPool.Instance.GetProvider("ToukiboDB");
			if (!prov.Set("box_kanyosya", this.DataPackage))
			{
				return false;
			}

			// The file is written only when it does not exist yet, so an existing XML file is
			// never overwritten. Any I/O exception is swallowed, and Save still returns true after
			// a successful row write.
			if (this.kanyosyaXEle != null)
			{
				#region 関与者XMLを既定の場所に保存
				try
				{
					string filePath = this.GetXEleFileName();
					string dirPath = System.IO.Path.GetDirectoryName(filePath);
					if (!System.IO.Directory.Exists(dirPath))
					{
						System.IO.Directory.CreateDirectory(dirPath);
					}
					if (!System.IO.File.Exists(filePath))
					{
						System.Xml.Linq.XDocument doc = new System.Xml.Linq.XDocument();
						doc.Add(kanyosyaXEle);

						doc.Save(filePath);
					}
				}
				catch { } 
				#endregion
			}

			return true;
		}
	}
}
