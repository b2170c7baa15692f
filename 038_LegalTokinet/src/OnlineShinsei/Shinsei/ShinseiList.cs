/*
 * Keeps one XML list of online applications per application type and month under a data folder,
 * plus a copy of each application in its own folder. Registering or deleting loads the month's
 * list, removes entries with the application's ID, adds the new entry when registering, and saves.
 * RemakeListData rebuilds a month's list from the per-folder copies. The month comes from the
 * registration date formatted as yyyyMM, so an application stays in the list of the month it was
 * registered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util.Logging;

namespace Legal.Tokinet.OnlineShinsei.Shinsei
{
    /// <summary>
    /// 申請データの一覧（データフォルダ\申請種別\yyyyMM\ShinseiList.xml）
    /// </summary>
    public class ShinseiList
    {
        private static ILog Log = Logger.GetLog(typeof(ShinseiList));
        private const string ListFileName = "ShinseiList.xml";
        private const string UnitFileName = "OLShinseiUnit.xml";
        private string _dataFolder;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataFolder">データフォルダ</param>
        public ShinseiList(string dataFolder)
        {
            this._dataFolder = dataFolder;
        }

        private string GetMonthFolder(OLShinseiType type, string ym)
        {
            // The enum name of the type is used as the folder name.
            return Path.Combine(Path.Combine(this._dataFolder, type.ToString()), ym);
        }

        private string GetListFile(OLShinseiType type, string ym)
        {
            return Path.Combine(GetMonthFolder(type, ym), ListFileName);
        }

        private XElement LoadList(string listFile)
        {
            if (File.Exists(listFile))
            {
                try
                {
                    return XElement.Load(listFile);
                }
                catch (Exception ex)
                {
                    // A broken list is not taken as empty: that would be saved over it.
                    Log.Write(ex);
                    throw;
                }
            }
            // A missing list reads as an empty one, so the first registration of a month creates
            // the file.
            return new XElement("ShinseiList");
        }

        private void SaveList(string listFile, XElement list)
        {
            // The month folder may not exist yet for a new month.
            Directory.CreateDirectory(Path.GetDirectoryName(listFile));
            list.Save(listFile);
        }

        /// <summary>
        /// 指定した種別・年月の申請を申請IDをキーにして返します。
        /// </summary>
        public Dictionary<string, OLShinseiUnit> GetShinseiDicUnits(OLShinseiType type, string ym)
        {
            var dic = new Dictionary<string, OLShinseiUnit>();
            foreach (XElement e in LoadList(GetListFile(type, ym)).Elements("OLShinseiUnit"))
            {
                OLShinseiUnit unit = new OLShinseiUnit(e);
                // Entries with the same ID overwrite earlier ones, so the later entry in the file
                // wins.
                dic[unit.GetIDString()] = unit;
            }
            return dic;
        }

        /// <summary>
        /// 申請を一覧へ登録（更新）し、申請フォルダの OLShinseiUnit.xml に保存します。
        /// </summary>
        public void SetOLShinseiUnit(OLShinseiUnit unit)
        {
            XElement ele = unit.ToXElement();
            string listFile = GetListFile(unit.ShinseiType, unit.TourokuBi.ToString("yyyyMM"));
            XElement list = LoadList(listFile);
            // Removing by ID before adding keeps one entry per application, so registering again
            // replaces the old entry.
            RemoveUnit(list, unit.GetIDString());
            list.Add(ele);
            SaveList(listFile, list);
            // The per-folder copy is written only when the case folder exists, while the list is
            // saved either way. Its OLShinseiUnitInfo root wrapping OLShinseiUnit is the shape
            // RemakeListData reads back.
            if (Directory.Exists(unit.AnkenFolder))
            {
                new XElement("OLShinseiUnitInfo", new XElement(ele)).Save(Path.Combine(unit.AnkenFolder, UnitFileName));
            }
        }

        /// <summary>
        /// 申請を一覧から削除します。
        /// </summary>
        public void DelOLShinseiUnit(OLShinseiUnit unit)
        {
            string listFile = GetListFile(unit.ShinseiType, unit.TourokuBi.ToString("yyyyMM"));
            XElement list = LoadList(listFile);
            RemoveUnit(list, unit.GetIDString());
            SaveList(listFile, list);
        }

        private static void RemoveUnit(XElement list, string id)
        {
            list.Elements("OLShinseiUnit")
                .Where(e => (string)e.Attribute("id") == id)
                .ToList()
                .ForEach(e => e.Remove());
        }

        /// <summary>
        /// 申請フォルダの OLShinseiUnit.xml から一覧を作り直します（"_"で始まる削除済フォルダは除く）。
        /// </summary>
        public void RemakeListData(OLShinseiType type, string ym, PleaseWaitProgress waitDlg)
        {
            string monthFolder = GetMonthFolder(type, ym);
            XElement list = new XElement("ShinseiList");
            if (Directory.Exists(monthFolder))
            {
                foreach (string folder in Directory.GetDirectories(monthFolder))
                {
                    string name = Path.GetFileName(folder);
                    if (name.StartsWith("_"))
                    {
                        continue;
                    }
                    if (waitDlg != null)
                    {
                        waitDlg.Status = name;
                    }
                    try
                    {
                        // A folder whose unit file is missing or cannot be parsed is skipped and
                        // the rebuild goes on; a file without an OLShinseiUnit child under its
                        // root adds nothing.
                        XElement ele = XDocument.Load(Path.Combine(folder, UnitFileName)).Root.Element("OLShinseiUnit");
                        if (ele != null)
                        {
                            list.Add(ele);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // The rebuilt list replaces the saved one even when the month folder is missing, which
            // leaves an empty list.
            SaveList(GetListFile(type, ym), list);
        }
    }
}
