/*
 * Holds the Mihariban settings and persists them as XML at MiharibanLocalSetttingFilePath. The
 * settings are communication times and an interval as text, several flags, and a map of status
 * codes to on/off values. The constructor fills defaults, Load overwrites them from the file when
 * it exists, and Save writes them all back. The Shortcut and WithApp pair also selects one of
 * three shared ExecMode objects through ExecuteSetting, whose getter snaps an unmatched pair back
 * to the Windows-start mode.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using JalsaLia.Util.IO;
using JalsaLia.Util.Xml;
using Legal.G2Bridge.G2ENV;

namespace Legal.G2Bridge.Tokinet.DataModel.Mihariban
{
    /// <summary>
    /// 見張り番オプション
    /// </summary>
    public class MiharibanOption
    {
        public MiharibanOption()
        {
            // These defaults stay in effect when Load finds no file. Shortcut's default depends on
            // IsNoUseFenrobexOnline, while WithApp starts false either way.
            this.ClientOnly = true;
            this.CommunicateTime = "01:00";
            this.SonotaCommunicateTime = "01:00";
            this.Interval = "01:00";
            this.WebCheck = true;

            if (LglTopicsService.Instance.IsNoUseFenrobexOnline)
            {
                this.Shortcut = false;
                this.WithApp = false;
            }
            else
            {
                this.Shortcut = true;
                this.WithApp = false;
            }

            this.WhatsNew = true;

            // Status entries are keyed by the code's decimal text, so CheckSyoriJokyo can find
            // them by code.
            _syoriJokyos = new Dictionary<string, SyorijokyoOptionItem>();

            // Codes not listed here are reported as off by CheckSyoriJokyo.
            SetDefaultSyorijokyo(20, false);
            SetDefaultSyorijokyo(21, true);
            SetDefaultSyorijokyo(22, false);
            SetDefaultSyorijokyo(23, false);
            SetDefaultSyorijokyo(30, true);
            SetDefaultSyorijokyo(31, false);
            SetDefaultSyorijokyo(32, false);
            SetDefaultSyorijokyo(33, false);
            SetDefaultSyorijokyo(40, true);
            SetDefaultSyorijokyo(41, false);
            SetDefaultSyorijokyo(42, false);
            SetDefaultSyorijokyo(49, true);
            SetDefaultSyorijokyo(50, true);
            SetDefaultSyorijokyo(51, true);
            SetDefaultSyorijokyo(52, true);
            SetDefaultSyorijokyo(53, true);
            SetDefaultSyorijokyo(54, true);
        }

        /// <summary>
        /// ローカル申請書のみチェックするか
        /// </summary>
        public bool ClientOnly { get; set; }
        /// <summary>
        /// 登記・供託通信時刻
        /// </summary>
        public string CommunicateTime { get; set; }
        /// <summary>
        /// その他通信時刻
        /// </summary>
        public string SonotaCommunicateTime { get; set; }
        /// <summary>
        /// 通信間隔
        /// </summary>
        public string Interval { get; set; }
        /// <summary>
        /// WEBメンテ画面チェックをする
        /// </summary>
        public bool WebCheck { get; set; }
        /// <summary>
        /// ショートカットを作成する
        /// </summary>
        public bool Shortcut { get; set; }
        /// <summary>
        /// とはもにアプリを起動する
        /// </summary>
        public bool WithApp { get; set; }
        /// <summary>
        /// 見張り番起動
        /// </summary>
        public bool WhatsNew { get; set; }


        /// <summary>
        /// 見張り番実行選択モードの候補
        /// </summary>
        private List<ExecMode> _execModes = null;
        /// <summary>
        /// Built once per instance from the three shared static modes, so the list items are the
        /// same objects that ExecuteSetting returns.
        /// </summary>
        public List<ExecMode> ExecModes
        {
            get
            {
                if (_execModes == null) _execModes = new List<ExecMode>() { ExecModeWin, ExecModeApp, ExecModeNon };
                return _execModes;
            }
        }
        /// <summary>
        /// 選択された見張り番実行モード
        /// </summary>
        public ExecMode ExecuteSetting
        {
            get
            {
                // Returns the first mode whose Shortcut and WithApp both match the current flags.
                foreach (var item in this.ExecModes)
                {
                    if (item.Shortcut == this.Shortcut && item.WithApp == this.WithApp)
                    {
                        return item;
                    }
                }
                // When nothing matches, the flags are rewritten to the Windows-start pair, so
                // reading this property can change Shortcut and WithApp. For example, the
                // constructor defaults of true and false used when IsNoUseFenrobexOnline is off
                // match no mode and become true and true here.
                this.ExecuteSetting = ExecModeWin;
                return MiharibanOption.ExecModeWin;
            }
            set
            {
                // Only the two flags are copied; the mode's Title is not kept on the instance.
                this.Shortcut = value.Shortcut;
                this.WithApp = value.WithApp;
            }
        }
        /// <summary>
        /// Windows起動時に見張り番を起動するモードを取得する
        /// </summary>
        private static ExecMode _execModeWin = null;
        public static ExecMode ExecModeWin
        {
            get
            {
                // Created once per process and shared by every MiharibanOption.
                if (_execModeWin == null) _execModeWin = new ExecMode() { Title = "Windows起動時に見張り番を起動する", Shortcut = true, WithApp = true };
                return _execModeWin;
            }
        }
        /// <summary>
        /// とはもに起動時に見張り番を起動するモードを取得する
        /// </summary>
        private static ExecMode _execModeApp = null;
        public static ExecMode ExecModeApp
        {
            get
            {
                // The title embeds AppName as it was on first access; later changes to AppName do
                // not alter it.
                if (_execModeApp == null) _execModeApp = new ExecMode() { Title = LglTopicsService.Instance.AppName + "起動時に見張り番を起動する", Shortcut = false, WithApp = true };
                return _execModeApp;
            }
        }
        /// <summary>
        /// 見張り番を起動しないモードを取得する
        /// </summary>
        private static ExecMode _execModeNon = null;
        public static ExecMode ExecModeNon
        {
            get
            {
                if (_execModeNon == null) _execModeNon = new ExecMode() { Title = "見張り番を使用しない", Shortcut = false, WithApp = false };
                return _execModeNon;
            }
        }

        /// <summary>
        /// 処理状況
        /// </summary>
        private Dictionary<string, SyorijokyoOptionItem> _syoriJokyos = null;
        /// <summary>
        /// Returns a new array on each call. The items are the stored objects, so changing an
        /// item's Value changes the setting, but replacing array elements does not.
        /// </summary>
        public SyorijokyoOptionItem[] SyoriJokyos
        {
            get
            {
                return _syoriJokyos.Values.ToArray();
            }
        }

        /// <summary>
        /// Looks up by the code's decimal text, so 21 finds the entry named 21. An unknown code
        /// gives false instead of throwing.
        /// </summary>
        public bool CheckSyoriJokyo(int code)
        {
            if (_syoriJokyos.ContainsKey(code.ToString()))
            {
                return _syoriJokyos[code.ToString()].Value;
            }
            return false;
        }

        /// <summary>
        /// 処理状況をセット
        /// </summary>
        /// <param name="code"></param>
        /// <param name="value"></param>
        private void SetDefaultSyorijokyo(int code, bool value)
        {
            string strCode = code.ToString();
            // Overwrites any entry already stored under the same key.
            _syoriJokyos[strCode] = new SyorijokyoOptionItem() { Name = strCode, Code = code, Value = value };
        }

        /// <summary>
        /// 設定ファイルから読み込む
        /// </summary>
        public void Load()
        {
            string fpath = G2ConnectionPath.MiharibanLocalSetttingFilePath;
            Load(fpath);
        }

        /// <summary>
        /// Fileから読み込む
        /// </summary>
        private void Load(string fileName)
        {
            // A missing file leaves all current values untouched.
            if (File.Exists(fileName))
            {
                Load(IOUtils.GetInputStream(fileName));
            }
        }

        /// <summary>
        /// streamから読み込む
        /// </summary>
        private void Load(Stream stream)
        {
            // Disposing the reader also closes the stream it wraps.
            using (StreamReader textreader = new StreamReader(stream))
            {
                LoadFromTextReader(textreader);
            }
        }

        private void LoadFromTextReader(System.IO.TextReader textreader)
        {
            try
            {
                // The map is emptied before parsing. A parse failure or a missing ShoriJokyos
                // element therefore leaves no status entries, while the flags and times keep their
                // earlier values because they are assigned afterwards.
                _syoriJokyos.Clear();
                XDocument doc = XDocument.Load(textreader);
                if (doc.Root == null)
                {
                    return;
                }

                foreach (var node in doc.Root.Element("ShoriJokyos").Elements("ShoriJokyo"))
                {
                    // A missing Code reads as 0 and a missing Value as true.
                    var itm = new SyorijokyoOptionItem()
                    {
                        Name = node.GetStringValue("Name"),
                        Code = node.GetInt32Value("Code", 0),
                        Value = node.GetBoolValue("Value", true)
                    };
                    // Entries are keyed by the stored Name, not by Code, so CheckSyoriJokyo finds
                    // an entry only when its Name is the code's decimal text. A duplicate Name
                    // keeps the last element.
                    _syoriJokyos[itm.Name] = itm;
                }
                // Each missing element falls back to the same default the constructor uses.
                this.ClientOnly = doc.Root.GetBoolValue("ClientOnly", true);
                this.WebCheck = doc.Root.GetBoolValue("WebCheck", true);
                this.CommunicateTime = doc.Root.GetStringValue("CommunicateTime", "01:00");
                this.SonotaCommunicateTime = doc.Root.GetStringValue("SonotaCommunicateTime", "01:00");
                this.Interval = doc.Root.GetStringValue("Interval", "01:00");
                // The defaults for missing values follow the same IsNoUseFenrobexOnline split as the
                // constructor.
                if (LglTopicsService.Instance.IsNoUseFenrobexOnline)
                {
                    this.Shortcut = doc.Root.GetBoolValue("Shortcut", false);
                    this.WithApp = doc.Root.GetBoolValue("WithApp", false);
                }
                else
                {
                    this.Shortcut = doc.Root.GetBoolValue("Shortcut", true);
                    this.WithApp = doc.Root.GetBoolValue("WithApp", false);
                }
                this.WhatsNew = doc.Root.GetBoolValue("WhatsNew", true);
            }
            catch { }
        }

        /// <summary>
        /// 設定ファイルに書き込む
        /// </summary>
        public void Save()
        {
            string fpath = G2ConnectionPath.MiharibanLocalSetttingFilePath;
            Save(fpath);
        }

        /// <summary>
        /// Fileに書き込む
        /// </summary>
        public void Save(string fileName)
        {
            // The stream returned by GetOutputStream is closed by Save(Stream) once writing ends.
            Save(IOUtils.GetOutputStream(fileName));
        }

        /// <summary>
        /// streamに書き込む
        /// </summary>
        public void Save(Stream stream)
        {
            // Disposing the writer closes the supplied stream, so a caller cannot keep using it
            // afterwards.
            using (TextWriter textWriter = new StreamWriter(stream))
            {
                SaveToStreamImpl(textWriter);
            }
        }

        /// <summary>
        /// streamに書き込む
        /// </summary>
        private void SaveToStreamImpl(System.IO.TextWriter outputWriter)
        {
            // Element names match what LoadFromTextReader reads, so a saved file loads back to the
            // same values. Booleans are written as true or false text.
            XElement root = new XElement("MiharibanOption",
                new XElement("ShoriJokyos", _syoriJokyos.Values.Select(rep => new XElement("ShoriJokyo",
                        new XElement("Name", rep.Name),
                        new XElement("Code", rep.Code),
                        new XElement("Value", rep.Value)
                    ))),
                new XElement("ClientOnly", this.ClientOnly),
                new XElement("WebCheck", this.WebCheck),
                new XElement("CommunicateTime", this.CommunicateTime),
                new XElement("SonotaCommunicateTime", this.SonotaCommunicateTime),
                new XElement("Interval", this.Interval),
                new XElement("Shortcut", this.Shortcut),
                new XElement("WithApp", this.WithApp),
                new XElement("WhatsNew", this.WhatsNew)
            );

            root.Save(outputWriter);
        }
    }
    /// <summary>
    /// 処理状況
    /// </summary>
    public class SyorijokyoOptionItem
    {
        /// <summary>
        /// Key in the status map; the defaults set it to Code's decimal text.
        /// </summary>
        public string Name { get; set; }
        public int Code { get; set; }
        public bool Value { get; set; }
    }

    /// <summary>
    /// 見張り番実行モード
    /// </summary>
    public class ExecMode
    {
        /// <summary>
        /// 文言
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Together with WithApp, identifies the mode that ExecuteSetting matches against the
        /// option flags.
        /// </summary>
        public bool Shortcut { get; set; }
        public bool WithApp { get; set; }
    }
}
