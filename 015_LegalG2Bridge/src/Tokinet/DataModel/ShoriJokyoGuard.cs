/*
 * Saves the progress-watch state as XML and restores it. ShoriJokyoGuard holds the last check
 * time, the latest update time and a collection of per-application entries, and its file path
 * comes from G2ConnectionPath. CreateOrLoadIfExist returns an empty instance when no file exists.
 * AddRireki keeps SaishuKoshinNichiji at the latest time among the added entries. Save writes
 * through GetXElementValuesEX, which passes the collection a cutoff 14 days before today;
 * GetXElementValues passes none. AnkenShoriJokyoGuard maps known element names to typed properties
 * and keeps every other element in Extra, writing it back out on save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using JalsaLia.Util.IO;
using JalsaLia.Util.Xml;
using Legal.G2Bridge.G2ENV;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    /// <summary>
    /// 進捗見張り本体
    /// GlobalRirekiGuardからの分離
    /// </summary>
    public class ShoriJokyoGuard
    {
        /// <summary>
        /// Static cache of the file path, shared by all instances. It is read from G2ConnectionPath
        /// on first use and read again while it is null or empty.
        /// </summary>
        private static string _s_fpath;
        private static string G2MihariFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(_s_fpath))
                    _s_fpath = G2ConnectionPath.ShoriJokyoGuardFilePath;
                return _s_fpath;
            }
        }

        /// <summary>
        /// 進捗見張りファイルが存在するかを返す
        /// </summary>
        /// <returns></returns>
        public static bool Exists()
        {
            return File.Exists(G2MihariFilePath);
        }

        /// <summary>
        /// 進捗見張りをファイルから復元する
        /// </summary>
        /// <returns>復元できない場合は、空のインスタンスを返す</returns>
        public static ShoriJokyoGuard CreateOrLoadIfExist()
        {
            // The constructor is private, so this is the only way to get an instance; errors from
            // LoadFrom on an existing but unreadable file are not caught here.
            var g = new ShoriJokyoGuard();
            if (Exists())
            {
                g.LoadFrom(G2MihariFilePath);
            }
            return g;
        }

        private ShoriJokyoGuard()
        {
        }

        private AnkenShoriJokyoGuardCollection _shoriJokyos = new AnkenShoriJokyoGuardCollection();

        /// <summary>
        /// 最終確認日時
        /// </summary>
        public DateTime KakuninNichiji { get; set; }

        /// <summary>
        /// 最終更新日時
        /// </summary>
        public DateTime? SaishuKoshinNichiji { get; set; }
        
        /// <summary>
        /// 登記情報提供サービス見はり処理状況
        /// </summary>
        public AnkenShoriJokyoGuardCollection ShoriJokyos
        {
            get { return _shoriJokyos; }
        }

        /// <summary>
        /// 受信情報を追加する
        /// </summary>
        /// <param name="item"></param>
        public void AddRireki(AnkenShoriJokyoGuard item)
        {
            // Null items are ignored; otherwise the latest update time is adjusted before the
            // entry is stored.
            if (item != null)
            {
                UpdateKoshinNichiji(item.saishuKoshinNichiji);
                _shoriJokyos.Add(item);
            }
        }

        /// <summary>
        /// 最終更新日時を更新する
        /// </summary>
        /// <param name="val"></param>
        private void UpdateKoshinNichiji(DateTime? val)
        {
            // Keeps the latest non-null time. If the current value is null, val is taken even when
            // it is null. Example: current 10:00 stays for val 09:00 or null and becomes 11:00 for
            // val 11:00.
            if (SaishuKoshinNichiji != null)
            {
                if (val != null)
                {
                    if (SaishuKoshinNichiji.Value < val.Value)
                    {
                        SaishuKoshinNichiji = val;
                    }
                }
            }
            else
            {
                SaishuKoshinNichiji = val;
            }
        }

        /// <summary>
        /// ファイルから復元する
        /// </summary>
        /// <param name="fPath"></param>
        private void LoadFrom(string fPath)
        {
            if (string.IsNullOrEmpty(fPath))
                throw new ArgumentNullException("FilePath");

            var xml = fPath.LoadByTransactStream();
            SetXElementValues(xml);
        }

        /// <summary>
        /// ファイルに保存する
        /// </summary>
        public void Save()
        {
            SaveTo(G2MihariFilePath);
        }

        /// <summary>
        /// ファイルに保存する
        /// </summary>
        /// <param name="fPath"></param>
        public void SaveTo(string fPath)
        {
            // Saving always goes through the EX form, so what is written depends on the 14-day
            // cutoff passed to the collection.
            var xml = new XElement("ShoriJokyoGuard", GetXElementValuesEX());

            if (string.IsNullOrEmpty(fPath))
                throw new ArgumentNullException("fPath");

            var dir = Path.GetDirectoryName(fPath);
            // The parent folder is created if missing, so a first save works on a fresh setup.
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            xml.SaveByTransactStream(fPath);
        }

        #region LinqToXML

        public void SetXElementValues(XElement src)
        {
            // A missing KakuninNichiji becomes DateTime.MinValue; SaishuKoshinNichiji stays
            // nullable.
            KakuninNichiji = src.GetDateTimeValue("KakuninNichiji", DateTime.MinValue);
            SaishuKoshinNichiji = src.GetNullableDateTimeValue("SaishuKoshinNichiji");
            // Existing entries are replaced only when the XML has a ShoriJokyos element; without
            // one, the current entries are kept.
            if (src.Element("ShoriJokyos") is XElement shoriJokyos)
            {
                _shoriJokyos.Clear();
                _shoriJokyos.SetXElementValues(shoriJokyos);
            }
        }

        public object[] GetXElementValues()
        {
            return new object[]
            {
                new XElement("KakuninNichiji", KakuninNichiji),
                new XElement("SaishuKoshinNichiji", SaishuKoshinNichiji),
                new XElement("ShoriJokyos", _shoriJokyos.GetXElementValues()),
            };
        }

        public object[] GetXElementValuesEX()
        {
            return new object[]
            {
                new XElement("KakuninNichiji", KakuninNichiji),
                new XElement("SaishuKoshinNichiji", SaishuKoshinNichiji),
                new XElement("ShoriJokyos", _shoriJokyos.GetXElementValuesEX(DateTime.Today.AddDays(-14))),
            };
        }

        #endregion
    }

    /// <summary>
    /// 案件の進捗見張り情報
    /// </summary>
    public class AnkenShoriJokyoGuard
    {
        public class Status
        {
            public int shoriJokyo { get; set; }
            public string nofuJokyo { get; set; }
            public int tsusu { get; set; }

            public void SetXElementValues(XElement src)
            {
                // shoriJokyo is required; the explicit int cast throws when the element is missing
                // or not an integer. nofuJokyo is optional and tsusu defaults to 0.
                shoriJokyo = (int)src.Element("shoriJokyo");
                nofuJokyo = src.GetStringValue("nofuJokyo");
                tsusu = src.GetInt32Value("tsusu", 0);
            }

            public object[] GetXElementValues()
            {
                return new object[]
                {
                    new XElement("shoriJokyo", shoriJokyo),
                    new XElement("nofuJokyo", nofuJokyo),
                    new XElement("tsusu", tsusu),
                };
            }
        }

        /// <summary>
        /// Holds every element not mapped to a typed property; the named string properties below
        /// read and write keys in it.
        /// </summary>
        private KVStringSet _extra = new KVStringSet();

        public KVStringSet Extra
        {
            get { return _extra; }
        }

        #region 注意:このプロパティはKVStringSetの中身を参照する。Extraを優先すること。

        /// <summary>
        /// Reads and writes the same Extra key, so setting this is equivalent to setting
        /// Extra["AnkenMei"].
        /// </summary>
        public string AnkenMei
        {
            get { return Extra["AnkenMei"]; }
            set { Extra["AnkenMei"] = value; }
        }

        public string TetsudukiMei
        {
            get { return Extra["TetsudukiMei"]; }
            set { Extra["TetsudukiMei"] = value; }
        }

        public string Client
        {
            get { return Extra["Client"]; }
            set { Extra["Client"] = value; }
        }

        public string Kenrisya
        {
            get { return Extra["Kenrisya"]; }
            set { Extra["Kenrisya"] = value; }
        }

        public string Gimusya
        {
            get { return Extra["Gimusya"]; }
            set { Extra["Gimusya"] = value; }
        }

        public string Toukisyo
        {
            get { return Extra["Toukisyo"]; }
            set { Extra["Toukisyo"] = value; }
        }

        public string ShinseiBi
        {
            get { return Extra["ShinseiBi"]; }
            set { Extra["ShinseiBi"] = value; }
        }

        public string Nofusya
        {
            get { return Extra["Nofusya"]; }
            set { Extra["Nofusya"] = value; }
        }

        public string Nofugaku
        {
            get { return Extra["Nofugaku"]; }
            set { Extra["Nofugaku"] = value; }
        }

        public string BoxMidashi
        {
            get { return Extra["BoxMidashi"]; }
            set { Extra["BoxMidashi"] = value; }
        }

        #endregion

        /// <summary>
        /// 新状態
        /// </summary>
        public Status NewStatus { get; set; }

        /// <summary>
        /// 旧状態
        /// </summary>
        public Status OldStatus { get; set; }

        /// <summary>
        /// 最終更新日時
        /// </summary>
        public DateTime? saishuKoshinNichiji { get; set; }

        /// <summary>
        /// 申請番号
        /// </summary>
        public string ShinseiBangou { get; set; }

        /// <summary>
        /// 確認日時
        /// </summary>
        public DateTime? kakuninNichiji { get; set; }

        /// <summary>
        /// 申請番号がサーバに存在しない場合TRUE
        /// </summary>
        public bool? UnExistBangou { get; set; }

        /// <summary>
        /// Element names are matched case-insensitively. Unrecognized elements go to Extra under
        /// their original name, and a repeated name keeps the last value.
        /// </summary>
        public void SetXElementValues(XElement src)
        {
            string name;
            foreach (XElement el in src.Elements())
            {
                name = el.Name.LocalName;
                if (name.Equals("ShinseiBangou", StringComparison.OrdinalIgnoreCase))
                {
                    ShinseiBangou = el.Value;
                }
                else if (name.Equals("NewStatus", StringComparison.OrdinalIgnoreCase))
                {
                    NewStatus = new Status();
                    NewStatus.SetXElementValues(el);
                }
                else if (name.Equals("OldStatus", StringComparison.OrdinalIgnoreCase))
                {
                    OldStatus = new Status();
                    OldStatus.SetXElementValues(el);
                }
                else if (name.Equals("saishuKoshinNichiji", StringComparison.OrdinalIgnoreCase))
                {
                    saishuKoshinNichiji = src.GetNullableDateTimeValue("saishuKoshinNichiji");
                }
                else if (name.Equals("kakuninNichiji", StringComparison.OrdinalIgnoreCase))
                {
                    kakuninNichiji = src.GetNullableDateTimeValue("kakuninNichiji");
                }
                else if (name.Equals("UnExistBangou", StringComparison.OrdinalIgnoreCase))
                {
                    UnExistBangou = src.GetNullableBoolValue("UnExistBangou");
                }
                else
                {
                    //Extraに保存
                    Extra[name] = el.Value;
                }
            }
        }

        /// <summary>
        /// Writes ShinseiBangou first, then Extra entries whose keys are not reserved names, then
        /// each Status block only when it is set. The three nullable values are always written, as
        /// empty elements when null.
        /// </summary>
        public object[] GetXElementValues()
        {
            var xmls = new List<XElement>();

            xmls.Add(new XElement("ShinseiBangou", ShinseiBangou));

            foreach (string key in Extra.GetKeys())
            {
                if (!(key.Equals("ShinseiBangou", StringComparison.OrdinalIgnoreCase) ||
                    key.Equals("NewStatus", StringComparison.OrdinalIgnoreCase) ||
                    key.Equals("OldStatus", StringComparison.OrdinalIgnoreCase) ||
                    key.Equals("saishuKoshinNichiji", StringComparison.OrdinalIgnoreCase) ||
                    key.Equals("kakuninNichiji", StringComparison.OrdinalIgnoreCase)))
                {
                    xmls.Add(new XElement(key, Extra[key])); //ExtraからXElementに移動
                }
            }
            if (NewStatus != null)
            {
                xmls.Add(new XElement("NewStatus", NewStatus.GetXElementValues()));
            }
            if (OldStatus != null)
            {
                xmls.Add(new XElement("OldStatus", OldStatus.GetXElementValues()));
            }
            xmls.Add(new XElement("saishuKoshinNichiji", saishuKoshinNichiji));
            xmls.Add(new XElement("kakuninNichiji", kakuninNichiji));
            xmls.Add(new XElement("UnExistBangou", UnExistBangou));

            return xmls.ToArray();
        }
    }
}
