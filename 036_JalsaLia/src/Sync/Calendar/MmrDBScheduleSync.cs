/*
 * Converts schedule rows between an exported key-value XML form and schedule objects, and drives
 * the schedule side of a database sync through three overrides of DBSyncProviderBase. loadFile
 * reads the exported rows and turns each one into a schedule, resolving its Uid and attendees
 * through the shared ID map. applyDB writes those schedules to the database, logs each outcome and
 * replaces the ID map with the pairs that succeeded. syncLCloud runs LcScheduleSync and saves the
 * locally changed schedules twice: once as schedule XML and once converted back to key-value rows.
 * The static color table is used by the conversion in both directions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using JalsaLia.Sync.IDMap;
using JalsaLia.Util;
using JalsaLia.Model.Calendar;
using JalsaLia.Model.Contact;
using JalsaLia.Model;
using JalsaLia.DataAccess.Calendar;
using JalsaLia.DataAccess.Contact;

namespace JalsaLia.Sync.Calendar
{
	/// <summary>
	/// スケジュールデータの同期を司る
	/// </summary>
	public class MmrDBScheduleSync : DBSyncProviderBase<IScheduleList>
	{
		/// <summary>
		/// Data access used by applyDB for every Set and Delete; it is created once per instance in
		/// the constructor.
		/// </summary>
		private ScheduleDA _da = null;

		#region constructor

		public MmrDBScheduleSync(string basePath, IIDMap map) :
			base(basePath, map)
		{
			_da = new ScheduleDA();
			if (_da == null)
			{
				throw new IOException("ScheduleDataAccess");
			}
		}

		#endregion

		/// <summary>
		/// Uids and attendees are resolved against the ID map as it stands when this runs, so pairs
		/// stored by earlier runs are reused.
		/// </summary>
		protected override IScheduleList loadFile(string fileName)
		{
			KVBagList kvblist = KVBagList.LoadXmlFile(fileName);
			IScheduleList dblist = FromKVBagList(kvblist);
			return dblist;
		}

		protected override IScheduleList syncLCloud(string modifiedFile, string pushbackFile)
		{
			// The same list of locally changed schedules is saved as schedule XML, converted to
			// key-value rows for the pushback file, and then returned.
			LcScheduleSync sync = new LcScheduleSync();
			IScheduleList modified = null;

			modified = sync.SyncAndGetLocalUpdateList();

			ScheduleList.SaveXmlFile(modifiedFile, modified);

			IKVBagList push = this.ToKVBagList(modified);
			KVBagList.SaveXmlFile(pushbackFile, push);

			return modified;
		}

		protected override bool applyDB(IScheduleList dbList, string logFile, string idmapFile)
		{
			IDPairList idmap = new IDPairList();
			bool result = true;

			// The log is opened in append mode with Shift-JIS encoding, so lines from earlier runs
			// are kept.
			using (TextWriter logWriter = new StreamWriter(logFile, true, Encoding.GetEncoding("Shift-JIS")))
			{
				foreach (ISchedule item in dbList)
				{
					// Every item is written with Set first, even a disposed one. For a disposed
					// item the result of Set is then overwritten, and only Delete decides success.
					bool ret = _da.Set(item, item.LastModified);
					if (item.XDisposed)
					{
						ret = _da.Delete(item.Uid, item.LastModified);
					}
					// Only successful items get an ID pair, so a failed item drops out of the map
					// that replaces the shared one below.
					if (ret)
					{
						IIDPair pair = new IDPair();
						pair.EntityID = item.XEntityID;
						pair.TableName = "mmrschedule";
						pair.ProductName = "FENBERA";
						pair.Uid = item.Uid;
						idmap.Add(pair);

						logWriter.WriteLine(DateTime.Now.ToString() + "\t成功しました" + StringUtility.EnQuote(item.Uid.ToString("N"), "[", "]"));
					}
					else
					{

						logWriter.WriteLine(DateTime.Now.ToString() + "\t失敗しました" + StringUtility.EnQuote(item.Uid.ToString("N"), "[", "]"));
					}

					// One failure makes the whole call return false, but the loop still processes
					// the remaining items.
					result &= ret;
				}
				// The pair file is written before the in-memory map is replaced.
				IDPairList.SaveXmlFile(idmapFile, idmap);

				// ファイルにはすべてのIDマップが含まれているため、最初からidmapの内容で置き換える
				_idmap.Set(idmap);
			}
			return result;
		}

		#region methods

		/// <summary>
		/// Compares content fields only: title, description, start, end, all-day flag, color,
		/// location and disposal flag. Schedules that differ only in Uid, status or timestamps
		/// count as the same.
		/// </summary>
		private bool IsSame(ISchedule first, ISchedule second)
		{
			if (!first.Summary.IsEqual(second.Summary))
				return false;
			if (!first.Description.IsEqual(second.Description))
				return false;
			if (!first.DtStart.Equals(second.DtStart))
				return false;
			if (!first.DtEnd.Equals(second.DtEnd))
				return false;
			if (!first.XAllday.Equals(second.XAllday))
				return false;
			if (!first.XColorBackground.IsEqual(second.XColorBackground))
				return false;
			if (!first.Location.IsEqual(second.Location))
				return false;
			if (!first.XDisposed.Equals(second.XDisposed))
				return false;

			return true;
		}

		/// <summary>
		/// Throws for a null list, and an empty list yields an empty ScheduleList. An exception
		/// while converting any one row aborts the whole load.
		/// </summary>
		private IScheduleList FromKVBagList(IKVBagList kvblist)
		{
			if (kvblist == null)
			{
				throw new ArgumentNullException("IKVBagList kvblist");
			}

			IScheduleList list = new ScheduleList();

			foreach (IKVBag kvb in kvblist)
			{
				ISchedule sc = FromKVBag(kvb);
				list.Add(sc);
			}

			return list;
		}

		private IKVBagList ToKVBagList(IScheduleList evlist)
		{
			if (evlist == null)
			{
				throw new ArgumentNullException("IEventList evlist");
			}

			IKVBagList kvblist = new KVBagList();

			foreach (ISchedule ev in evlist)
			{
				IKVBag kvb = ToKVBag(ev);
				kvblist.Add(kvb);
			}

			return kvblist;
		}

		private ISchedule FromKVBag(IKVBag kvb)
		{
			if (kvb == null)
			{
				throw new ArgumentNullException("IKVBag kvb");
			}

			// A fresh ScheduleDA supplies the empty schedule object; the instance field is not
			// used here.
			ScheduleDA da = new ScheduleDA();
			ISchedule sc = da.Create();

			sc.XEntityID = kvb["FolderID"];
			// Creation and modification times combine a date column with a time column passed
			// through ToTimeString.
			sc.Created = ToDateTime(kvb["FolderDate"], ToTimeString(kvb["FolderTime"]));
			sc.LastModified = ToDateTime(kvb["FolderUpdate"], ToTimeString(kvb["FolderUpTime"]));
			sc.Summary = kvb["タイトル"];
			sc.Description = kvb["内容"];
			sc.Location = kvb["場所"];
			// The start-time column doubles as a mode. The all-day marker 終日 and the undecided
			// marker (未定) keep only the dates and set XAllday or Tentative status. Any other value
			// is read as a clock time for both start and end.
			switch (kvb["開始時刻"])
			{
				case "終日":
					sc.DtStart = ToDateTime(kvb["開始日"]);
					sc.DtEnd = ToDateTime(kvb["終了日"]);
					sc.Status = ScheduleStatus.Confirmed;
					sc.XAllday = true;
					break;
				case "(未定)":
					sc.DtStart = ToDateTime(kvb["開始日"]);
					sc.DtEnd = ToDateTime(kvb["終了日"]);
					sc.Status = ScheduleStatus.Tentative;
					sc.XAllday = false;
					break;
				default:
					sc.DtStart = ToDateTime(kvb["開始日"], kvb["開始時刻"]);
					sc.DtEnd = ToDateTime(kvb["終了日"], kvb["終了時刻"]);
					sc.Status = ScheduleStatus.Confirmed;
					sc.XAllday = false;
					break;
			}

			// An unknown or empty color name falls back to FFFFFF; ToKVBag maps the hex string
			// back to a name.
			if (_colorMap.ContainsKey((kvb["FolderColor"])))
				sc.XColorBackground = _colorMap[kvb["FolderColor"]];
			else
				sc.XColorBackground = "FFFFFF";

			sc.RelatedProductName = "FENBERA";
			sc.RelatedSummary = kvb["依頼者"];
			sc.RelatedDescription = kvb["関連事件"];
			sc.XParentId = kvb["BaseID"];
			sc.XScheduleType = kvb["FolderType"];
			// Only the exact value 1 marks the schedule as disposed; any other value gives false.
			sc.XDisposed = (kvb["FolderDelFlag"] == "1" ? true : false);

			// 担当者、attendeeを追加
			string idlist = kvb["担当者IDリスト"];
			// Parses a list such as (12)(34). Removing ( gives 12)34), and splitting on ) gives
			// 12, 34 and a trailing empty string, which is looked up as well. IDs with no staff
			// pair in the ID map are skipped without error.
			idlist = idlist.Replace("(", "");
			string[] logids = idlist.Split(')');

			IIDPair pair;
			IAttendLink link;
			foreach (string logid in logids)
			{
				pair = _idmap.GetAt("FENBERA", "mmrstaff", logid);
				if (pair != null)
				{
					link = new AttendLink();
					link.Uid = pair.Uid;
					sc.Attendee.Add(link);
				}
			}

			// If the exported FolderID already has a schedule pair, the known Uid is reused;
			// otherwise the Uid stays as Create left it.
			IIDPair idpair = _idmap.GetAt("FENBERA", "mmrschedule", kvb["FolderID"]);
			if (idpair != null)
			{
				sc.Uid = idpair.Uid;
			}

			return sc;
		}

		/// <summary>
		/// Converts a schedule back into an exported row. FolderID is written only when the Uid
		/// maps to an mmrschedule entry of product FENBERA, compared case-insensitively.
		/// </summary>
		private IKVBag ToKVBag(ISchedule ev)
		{
			if (ev == null)
			{
				throw new ArgumentNullException("ScheduleEvent ev");
			}
			
			IKVBag kvb = new KVBag();

            IIDPair idmap = _idmap.GetAt(ev.Uid);
            if (idmap != null && idmap.TableName.ToLower() == "mmrschedule" && idmap.ProductName.ToLower() == "fenbera")
            {
                kvb.SetValue("FolderID", idmap.EntityID);
            }
			kvb.SetValue("BaseID", ev.XParentId);
            // The type is kept only if wrapping it in brackets gives one of the three listed
            // tokens. For example, an empty type becomes [], which is not found, so it is exported
            // as 予定.
            if ("[予定][裁判期日][イベント]".Contains("[" + ev.XScheduleType + "]"))
            {
                kvb.SetValue("FolderType", ev.XScheduleType);
            }
            else
            {
                kvb.SetValue("FolderType", "予定");
            }
			// Each timestamp is split back into a date string and a numeric time value.
			kvb.SetValue("FolderDate", ToDateString(ev.Created));
			kvb.SetValue("FolderTime", ToTimeValue(ev.Created).ToString());
			kvb.SetValue("FolderUpdate", ToDateString(ev.LastModified));
			kvb.SetValue("FolderUptime", ToTimeValue(ev.LastModified).ToString());

			kvb.SetValue("タイトル", ev.Summary);
			kvb.SetValue("内容", ev.Description);
			kvb.SetValue("場所", ev.Location);
			kvb.SetValue("開始日", ToDateString(ev.DtStart));
			kvb.SetValue("終了日", ToDateString(ev.DtEnd));
            // Tentative status is checked before the all-day flag. A tentative all-day schedule is
            // therefore exported with (未定) rather than 終日, and FromKVBag reads it back as not
            // all-day.
            if (ev.Status == ScheduleStatus.Tentative)
            {
                kvb.SetValue("開始時刻", "(未定)");
                kvb.SetValue("終了時刻", "(未定)");
            }
            else if (ev.XAllday)
			{
				kvb.SetValue("開始時刻", "終日");
				kvb.SetValue("終了時刻", "終日");
			}
			else
			{
				kvb.SetValue("開始時刻", ToTimeString(ev.DtStart));
				kvb.SetValue("終了時刻", ToTimeString(ev.DtEnd));
			}
			if (ev.XDisposed)
			{
				kvb.SetValue("FolderDelFlag", "1");
			}
			else
			{
				kvb.SetValue("FolderDelFlag", "0");
			}

			// ContainsValue is an exact, case-sensitive check, so a lowercase hex string takes the
			// else branch and gets an empty color. When the check passes, the loop picks the first
			// key whose value matches ignoring case.
			if (_colorMap.ContainsValue(ev.XColorBackground))
			{
				foreach (KeyValuePair<string, string> item in _colorMap)
				{
					if (item.Value.ToUpper() == ev.XColorBackground.ToUpper())
					{
						kvb.SetValue("FolderColor", item.Key);
						break;
					}
				}
			}
			else
			{
				kvb.SetValue("FolderColor", "");
			}

			// The full staff list is fetched once per converted schedule. An attendee is written
			// only if it has both an ID-map pair and a staff record with that pair's Uid.
			IStaffDataAccess dac = new StaffDA();
			IStaffList stList = dac.GetFullList();

			string ids = string.Empty;
			string names = string.Empty;

            IIDPair idpair;
            IStaff st;
            foreach (IAttendLink link in ev.Attendee)
            {
                idpair = _idmap.GetAt(link.Uid);
                if (idpair != null)
                {
                    st = stList.GetAt(idpair.Uid);
                    if (st != null)
                    {
                        // IDs are passed to EnQuote with ( and ), the shape that FromKVBag splits
                        // apart. Names are comma-joined, so attendees A and B give A,B.
                        ids += StringUtility.EnQuote(idpair.EntityID, "(", ")");
                        if (names == string.Empty)
                        {
                            names = st.Name;
                        }
                        else
                        {
                            names = names + "," + st.Name;
                        }
                    }
                }
            }
            kvb.SetValue("担当者IDリスト", ids);
            kvb.SetValue("担当者名リスト", names);
            // The Uid is written in format N: 32 hex digits without hyphens.
            kvb.SetValue("uid", ev.Uid.ToString("N"));

			return kvb;
		}

		#endregion

        #region fields

        /// <summary>
        /// Maps the seventeen export color names to six-digit hex strings. FromKVBag looks up by
        /// name and ToKVBag by value; every value is distinct, so each hex string maps back to
        /// exactly one name.
        /// </summary>
        private static Dictionary<string, string> _colorMap = new Dictionary<string, string>{
    {"BLACK", "000000"},
    {"WHITE", "FFFFFF"},
    {"NAVY", "000040"},
    {"BLUE", "0000FF"},
    {"RED", "FF0000"},
    {"YELLOW", "FFFF00"},
    {"ORANGE", "FF8000"},
    {"GREEN", "00FF00"},
    {"CYAN", "00FFFF"},
    {"GRAY", "404040"},
    {"PBLUE", "8080FF"},
    {"PRED", "FF8080"},
    {"PYELLOW", "FFFFC0"},
    {"PORANGE", "FFC080"},
    {"PGREEN", "88FF80"},
    {"PCYAN", "80FFFF"},
    {"PGRAY", "C0C0C0"}
};

        #endregion
    }
}
