/*
 * Backs a character lookup dialog. It builds a shared radical list from an XML resource and bitmap
 * resources embedded in the entry assembly. It then queries a remote service either by readings,
 * stroke count and radical, or by character set and code, and keeps a history and a favorites list
 * as XML files. Search results, history and favorites are each held in a CharacterInfosSelecter.
 * SelectedTab (1, 2 or 3) decides which one GetActiveSelectedInfo reads, and that selection drives
 * confirmation, favorites, delete, clipboard copy and the editor launch. The history and favorites
 * selectors are loaded lazily, and handlers clear them and raise a change so the next read reloads
 * the file.
 */
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.WSClient;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using JalsaLia.Util.Xml;
using Legal.TJBView.Material;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace Legal.Tokinet.LTokinetCharset
{
    public class CharsetInfoSelectorVM : VMBase
    {
        #region 静的フィールド

        /// <summary>
        /// Master radical list, filled once by the static constructor in document order. Each
        /// instance copies it into _BushuList the first time BushuList is read.
        /// </summary>
        static List<RadicalGroupCodeUnit> _BushuListOrg;
        /// <summary>
        /// Maps a group code to its name, but only for entries that have a code attribute and
        /// therefore an image. Read by GetRepRadicalCodeYomi and, through it, by
        /// repRadicalCodesConverter.
        /// </summary>
        static Dictionary<string, string> _RepRadicalCodeYomi = new Dictionary<string, string>();

        #endregion

        #region イニシャライザ

        /// <summary>
        /// Runs once per process before first use. Any exception is swallowed, which leaves the
        /// list empty or filled only up to the failing element. BushuList reads element 0, so it
        /// needs at least one entry to have loaded.
        /// </summary>
        static CharsetInfoSelectorVM()
        {
            // Manifest resource names are the default namespace plus the folder path joined by
            // dots. This prefix plus a file name gives the full resource name.
            string resourcePath = "Legal.Tokinet.LTokinetCharset.bushuImg.";
            // Resources are looked up in the process entry assembly, so they must be embedded in
            // the running executable rather than merely in this class's assembly.
            var _assembly = System.Reflection.Assembly.GetEntryAssembly();

            // 部首リスト初期化
            _BushuListOrg = new List<RadicalGroupCodeUnit>();
            try
            {
                using (var reader = new StreamReader(_assembly.GetManifestResourceStream(resourcePath + "bushuList.xml")))
                {
                    XDocument document = XDocument.Load(reader);
                    foreach (XElement bushu in document.Root.Elements("bushuInfo"))
                    {
                        // A missing attribute stays an empty string, and attributes with other
                        // names are ignored.
                        string code = string.Empty, gcode = string.Empty, name = string.Empty, kakusuu = string.Empty;
                        foreach (XAttribute attr in bushu.Attributes())
                        {
                            switch (attr.Name.LocalName)
                            {
                                case "code":
                                    code = attr.Value;
                                    break;
                                case "gcode":
                                    gcode = attr.Value;
                                    break;
                                case "name":
                                    name = attr.Value;
                                    break;
                                case "kakusuu":
                                    kakusuu = attr.Value;
                                    break;
                            }
                        }

                        // Entries without a code get a null image and are not added to the reading
                        // dictionary.
                        if (string.IsNullOrEmpty(code))
                            _BushuListOrg.Add(new RadicalGroupCodeUnit(kakusuu, gcode, name, null));
                        else
                        {
                            // Indexer assignment means a repeated gcode overwrites the earlier
                            // name instead of throwing, so the last one wins.
                            _RepRadicalCodeYomi[gcode] = name;

                            // The image resource is named after the code attribute with a .bmp
                            // suffix under the same prefix.
                            using (var stream = _assembly.GetManifestResourceStream(resourcePath + code + ".bmp"))
                            {
                                var img = new BitmapImage();
                                img.BeginInit();
                                // OnLoad makes the bitmap decode fully during EndInit, so the
                                // image stays usable after the using block disposes the stream.
                                img.CacheOption = BitmapCacheOption.OnLoad;
                                img.StreamSource = stream;
                                img.EndInit();
                                _BushuListOrg.Add(new RadicalGroupCodeUnit(kakusuu, gcode, name, img));
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns an empty string for an unknown group code, so the converter shows empty
        /// parentheses instead of failing.
        /// </summary>
        public static string GetRepRadicalCodeYomi(string gcode)
        {
            string yomi;
            if (!_RepRadicalCodeYomi.TryGetValue(gcode, out yomi))
                return string.Empty;

            return yomi;
        }

        #endregion

        #region 配列

        /// <summary>
        /// Immutable row for the radical picker, holding stroke-count text, group code, name and an
        /// optional image.
        /// </summary>
        public class RadicalGroupCodeUnit
        {
            public RadicalGroupCodeUnit(string kakusuu, string groupCode, string bushumei, BitmapImage bushuImg)
            {
                this.kakusuu = kakusuu;
                this.groupCode = groupCode;
                this.bushumei = bushumei;
                this.bushuImg = bushuImg;
            }

            public string kakusuu { get; private set; }
            public string groupCode { get; private set; }
            public string bushumei { get; private set; }
            public BitmapImage bushuImg { get; private set; }
        }
        /// <summary>
        /// Item of the character set dropdown. Charset -1 marks the "not specified" entry.
        /// </summary>
        public class CharsetItem
        {
            public int Charset { get; set; }
            public string Name { get; set; }
        }
        /// <summary>
        /// Pairs a list with the item the view has selected. GetActiveSelectedInfo reads
        /// SelectedInfo.
        /// </summary>
        public class CharacterInfosSelecter
        {
            public TokinetCharacterInfoCollection Collection { get; set; }
            public TokinetCharacterInfo SelectedInfo { get; set; }
        }

        #endregion

        #region フィールド

        string _favoritesPath;
        string _historiesPath;
        string _yomi1;
        string _yomi2;
        string _yomi3;
        /// <summary>
        /// True means reading search and false means code search. YomikataMode and MojicodeMode are
        /// two views of this one field.
        /// </summary>
        bool _yomikataMode = true;
        /// <summary>
        /// Chooses how the three readings are combined; YomisOperant turns it into "AND" or "OR"
        /// for the service.
        /// </summary>
        bool _andSearch = true;
        bool _kakusuMargin;
        RadicalGroupCodeUnit[] _BushuList;
        RadicalGroupCodeUnit _Bushu;
        CharsetItem[] _charsetItems;
        CharsetItem _selectedCharset;
        /// <summary>
        /// Last non-null search result. It stays null until the first successful search, which
        /// keeps ResultVisibility collapsed and UnlimitedRecordCount at 0.
        /// </summary>
        TokinetCharacterInfosResult _infosResult;
        string _CharCountCaution = string.Empty;

        #endregion

        #region コマンド

        ICommand _getCharInfoCmd;
        ICommand _addFavoritesCmd;
        ICommand _deleteCmd;
        ICommand _imageCopyCommand;
        ICommand _execEUDCCommand;

        #endregion

        /// <summary>
        /// The paths need not exist yet, because LoadCollection returns an empty collection for a
        /// missing file.
        /// </summary>
        public CharsetInfoSelectorVM(string favoritesPath, string historiesPath)
        {
            _favoritesPath = favoritesPath;
            _historiesPath = historiesPath;
        }

        #region プロパティ
        #region 読みかた情報
        /// <summary>
        /// Each mode setter notifies both names, because both properties read the same field.
        /// </summary>
        public bool YomikataMode
        {
            get { return _yomikataMode; }
            set
            {
                _yomikataMode = value;
                OnPropertyChanged("YomikataMode");
                OnPropertyChanged("MojicodeMode");
            }
        }
        public bool MojicodeMode
        {
            get { return !_yomikataMode; }
            set
            {
                _yomikataMode = !value;
                OnPropertyChanged("YomikataMode");
                OnPropertyChanged("MojicodeMode");
            }
        }
        public string Yomi1
        {
            get
            {
                if (string.IsNullOrEmpty(_yomi1))
                    return string.Empty;
                else
                    return _yomi1;
            }
            // Input is converted with ToHiragana but no change is raised here. OnGetCharInfos
            // calls YomiPropertyChanged so the view then shows the converted text; the getters
            // turn null into an empty string.
            set { _yomi1 = value.ToHiragana(); }
        }
        public string Yomi2
        {
            get
            {
                if (string.IsNullOrEmpty(_yomi2))
                    return string.Empty;
                else
                    return _yomi2;
            }
            set { _yomi2 = value.ToHiragana(); }
        }
        public string Yomi3
        {
            get
            {
                if (string.IsNullOrEmpty(_yomi3))
                    return string.Empty;
                else
                    return _yomi3;
            }
            set { _yomi3 = value.ToHiragana(); }
        }
        public string YomisOperant
        {
            get
            {
                if (_andSearch)
                    return "AND";
                else
                    return "OR";
            }
        }
        /// <summary>
        /// AndSearch and OrSearch share _andSearch, so each setter also notifies the operator text.
        /// </summary>
        public bool AndSearch
        {
            get { return _andSearch; }
            set
            {
                _andSearch = value;
                OnPropertyChanged("YomisOperant");
                OnPropertyChanged("AndSearch");
                OnPropertyChanged("OrSearch");
            }
        }
        public bool OrSearch
        {
            get { return !_andSearch; }
            set
            {
                _andSearch = !value;
                OnPropertyChanged("YomisOperant");
                OnPropertyChanged("AndSearch");
                OnPropertyChanged("OrSearch");
            }
        }
        /// <summary>
        /// Raw stroke-count text from the view. OnGetCharInfos validates it and rewrites it in
        /// normalized digits.
        /// </summary>
        public string Kakusu { get; set; }
        /// <summary>
        /// No change notification is raised; the value is only read when a search is sent.
        /// </summary>
        public bool KakusuMargin
        {
            get { return _kakusuMargin; }
            set { _kakusuMargin = value; }
        }
        /// <summary>
        /// Set through the Bushu setter and sent to the service as the radical condition.
        /// </summary>
        public string RadicalGroupCode { get; set; }
        /// <summary>
        /// Copies the master list on first read and selects its first entry. Once the view has read
        /// this list, RadicalGroupCode holds that entry's group code, which counts as a filled
        /// condition in OnGetCharInfos unless that code is empty.
        /// </summary>
        public RadicalGroupCodeUnit[] BushuList
        {
            get
            {
                if (_BushuList == null)
                {
                    _BushuList = _BushuListOrg.ToArray();
                    Bushu = _BushuList[0];
                }

                return _BushuList;
            }
        }
        public RadicalGroupCodeUnit Bushu
        {
            get { return _Bushu; }
            // The value must be non-null, because its groupCode is read at once to keep
            // RadicalGroupCode in step.
            set
            {
                _Bushu = value;
                RadicalGroupCode = _Bushu.groupCode;
            }
        }
        #endregion
        #region 文字コード情報
        /// <summary>
        /// Returns -1 both when nothing is selected and when the "not specified" item is selected,
        /// so code search rejects both.
        /// </summary>
        public int Charset
        {
            get
            {
                if (SelectedCharset == null)
                    return -1;
                else
                    return SelectedCharset.Charset;
            }
        }
        public CharsetItem[] CharsetItems
        {
            get
            {
                if (_charsetItems == null)
                {
                    // Three fixed entries; a code search sends the numeric Charset value of the
                    // chosen one.
                    _charsetItems = new List<CharsetItem>()
                    {
                        new CharsetItem(){ Charset = -1, Name = "指定なし"},
                        new CharsetItem(){ Charset = 0, Name = "諸橋大漢和辞典"},
                        new CharsetItem(){ Charset = 1, Name = "戸籍統一文字"},
                    }.ToArray();

                    // Starts on the "not specified" item, so a code search fails until the user
                    // picks a set.
                    SelectedCharset = _charsetItems.First();
                }

                return _charsetItems;
            }
        }
        public CharsetItem SelectedCharset
        {
            get { return _selectedCharset; }
            set
            {
                _selectedCharset = value;
                // Notifies the derived Charset property, which is the one the search reads.
                OnPropertyChanged("Charset");
            }
        }
        public string Code { get; set; }
        #endregion

        public int UnlimitedRecordCount
        {
            get
            {
                if (_infosResult != null)
                    return _infosResult.UnlimitedRecordCount;
                else
                    return 0;
            }
        }
        public Visibility ResultVisibility
        {
            get
            {
                if (_infosResult != null)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 1 means search results, 2 history and 3 favorites; any other value makes
        /// GetActiveSelectedInfo return null.
        /// </summary>
        public int SelectedTab { get; set; }

        /// <summary>
        /// No change is raised here; OnGetCharInfos raises it after setting the text.
        /// </summary>
        public string CharCountCaution
        {
            get { return _CharCountCaution; }
            set { _CharCountCaution = value; }
        }

        public CharacterInfosSelecter ResultSelecter { get; set; }
        /// <summary>
        /// Loads the history file on first read. If loading fails, the message is shown and null is
        /// returned, and the load is retried on the next read.
        /// </summary>
        public CharacterInfosSelecter HistoriesSelecter
        {
            get
            {
                if (_historiesSelecter == null)
                {
                    try
                    {
                        _historiesSelecter = new CharacterInfosSelecter()
                        {
                            Collection = LoadCollection(_historiesPath),
                        };
                    }
                    catch (System.Exception e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }

                return _historiesSelecter;
            }
        }
        /// <summary>
        /// Same lazy load as HistoriesSelecter, but for the favorites file.
        /// </summary>
        public CharacterInfosSelecter FavoritesSelecter
        {
            get
            {
                if (_favoritesSelecter == null)
                {
                    try
                    {
                        _favoritesSelecter = new CharacterInfosSelecter()
                        {
                            Collection = LoadCollection(_favoritesPath),
                        };
                    }
                    catch (System.Exception e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }

                return _favoritesSelecter;
            }
        }
        /// <summary>
        /// A missing file, or a null body from the loader, yields an empty collection rather than
        /// an error.
        /// </summary>
        private TokinetCharacterInfoCollection LoadCollection(string path)
        {
            var collection = new TokinetCharacterInfoCollection();
            XElement body = null;
            if (File.Exists(path))
            {
                body = LXLinqExtentions.LoadByTransactStream(path);
            }
            if (body != null)
            {
                collection.SetXElementValues(body);
            }
            return collection;
        }
        /// <summary>
        /// Writes the collection's elements under a CharacterInfos root element; LoadCollection
        /// reads this shape back.
        /// </summary>
        private void SaveCollection(string path, TokinetCharacterInfoCollection collection)
        {
            var body = new XElement("CharacterInfos");
            body.Add(collection.GetXElementValues());
            LXLinqExtentions.SaveByTransactStream(body, path);
        }
        /// <summary>
        /// Keeps a most-recent-first list without repeats by KosekiCode, and max &lt;= 0 means no
        /// limit. For example, with max 100 and 100 stored items, a new code gives 101 after the
        /// insert and RemoveRange(100, 1) drops the oldest. A code already present is removed and
        /// reinserted at the front, so the count stays the same. Errors are shown in a message box,
        /// not rethrown.
        /// </summary>
        private void AddCollection(string path, TokinetCharacterInfo info, int max)
        {
            try
            {
                var collection = LoadCollection(path);

                // 指定のものがあれば削除する。
                TokinetCharacterInfo further = null;
                // Only the first item with the same KosekiCode is removed.
                foreach (var item in collection)
                {
                    if (item.KosekiCode == info.KosekiCode)
                    {
                        further = item;
                        break;
                    }
                }

                if (further != null)
                    collection.Remove(further);

                // Index 0 is the newest entry.
                collection.Insert(0, info);
                if ((max > 0) && (collection.Count > max))
                {
                    // Removes from position max to the end, so the list ends with exactly max
                    // items.
                    collection.RemoveRange(max, collection.Count - max);
                }

                SaveCollection(path, collection);
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        /// Works on the file, not the cached selector, so callers must clear the cache afterwards
        /// to show the change.
        /// </summary>
        private void DeleteCollection(string path, TokinetCharacterInfo info)
        {
            try
            {
                var collection = LoadCollection(path);
                TokinetCharacterInfo further = null;
                foreach (var item in collection)
                {
                    if (item.KosekiCode == info.KosekiCode)
                    {
                        further = item;
                        break;
                    }
                }
                if (further != null)
                    collection.Remove(further);

                SaveCollection(path, collection);
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        private CharacterInfosSelecter _historiesSelecter;
        private CharacterInfosSelecter _favoritesSelecter;

        public TokinetCharacterInfo ResultInfo { get; set; }
        /// <summary>
        /// Confirms the dialog choice by recording the active tab's selection in a history capped
        /// at 100 items. It still returns true if saving the history fails, because AddCollection
        /// handles its own errors. With no selection it prompts the user and returns false.
        /// </summary>
        public bool IsSelected()
        {
            try
            {
                ResultInfo = GetActiveSelectedInfo();
                if (ResultInfo != null)
                {
                    AddCollection(_historiesPath, ResultInfo, 100);
                    return true;
                }
            }
            catch { }

            MessageBox.Show("画像を選択してください", "漢字検索");

            return false;
        }
        /// <summary>
        /// Reading tabs 2 or 3 can trigger the lazy file load of that selector.
        /// </summary>
        private TokinetCharacterInfo GetActiveSelectedInfo()
        {
            TokinetCharacterInfo result = null;
            switch (SelectedTab)
            {
                case 1:
                    if (ResultSelecter != null)
                        result = ResultSelecter.SelectedInfo;
                    break;
                case 2:
                    result = HistoriesSelecter.SelectedInfo;
                    break;
                case 3:
                    result = FavoritesSelecter.SelectedInfo;
                    break;
                default:
                    break;
            }

            return result;
        }
        #endregion

        #region コマンド制御
        /// <summary>
        /// 文字情報照会コマンド
        /// </summary>
        public ICommand GetCharInfosCmd
        {
            get
            {
                if (_getCharInfoCmd == null)
                    _getCharInfoCmd = new RelayCommand(OnGetCharInfos);

                return _getCharInfoCmd;
            }
        }

        /// <summary>
        /// 文字情報照会処理
        /// </summary>
        public void OnGetCharInfos(object parameter)
        {
            try
            {
                TokinetCharacterInfosResult result = null;

                string userId; string sessionPassword;
                // Uses the credentials held by TokinetShinseiUserSafe for the session.
                TokinetShinseiUserSafe.GetLastShinseiUserPassword(out userId, out sessionPassword);

                WsTokinetEndPoint endPoint = WsTokinetEndPoint.FenrobexHonbanSite;
                // The session is disposed right after the single query, before the result is
                // applied to the view.
                using (var session = TokinetSession.Create(endPoint, userId, sessionPassword))
                {
                    if (YomikataMode)
                    {
                        // In reading mode at least one condition must be filled; KakusuMargin and
                        // the AND/OR choice do not count.
                        if (string.IsNullOrEmpty(Yomi1) && string.IsNullOrEmpty(Yomi2) && string.IsNullOrEmpty(Yomi3) &&
                            string.IsNullOrEmpty(Kakusu) && string.IsNullOrEmpty(RadicalGroupCode))
                        {
                            throw new Exception("検索条件を入力してください。");
                        }
                        if (false == string.IsNullOrEmpty(Kakusu))
                        {
                            int intValue;
                            // Full-width digits are converted before parsing, and the parsed value
                            // is written back. For example, "０１２" becomes "012", parses to 12, and
                            // Kakusu becomes "12".
                            if (false == int.TryParse(Kakusu.ZenkakuToHankaku(), out intValue))
                            {
                                throw new Exception("画数の指定が不正です。");
                            }
                            Kakusu = intValue.ToString();
                        }

                        // Pushes the hiragana-converted readings back to the view before the query
                        // runs.
                        YomiPropertyChanged();
                        result = session.GetCharacterInfosByYomi(Yomi1, Yomi2, Yomi3, YomisOperant, Kakusu, KakusuMargin, RadicalGroupCode);
                    }
                    else
                    {
                        // Code mode needs both a real character set and a non-empty code; the code
                        // text is passed on unchanged.
                        if (Charset == -1)
                            throw new Exception("文字セットを指定してください。");
                        if (string.IsNullOrEmpty(Code))
                            throw new Exception("文字コードを指定してください。");
                        result = session.GetCharacterInfosByCode(Charset, Code);
                    }
                }

                // A null result leaves earlier results and the current tab unchanged.
                if (result != null)
                {
                    _infosResult = result;
                    // The caution appears only when UnlimitedRecordCount is 51 or more; exactly 50
                    // shows nothing.
                    CharCountCaution = (_infosResult.UnlimitedRecordCount) > 50 ?
                                            "５０文字以上が該当しました。" + System.Environment.NewLine + "検索条件を絞り込んでください。" :
                                            string.Empty;
                    ResultSelecter = new CharacterInfosSelecter()
                    {
                        Collection = _infosResult.CharacterInfos,
                    };

                    OnPropertyChanged("ResultVisibility");
                    OnPropertyChanged("ResultSelecter");
                    OnPropertyChanged("CharCountCaution");

                    // Switches the view to the results tab, which is tab 1 in
                    // GetActiveSelectedInfo.
                    SelectedTab = 1;
                    OnPropertyChanged("SelectedTab");
                }
            }
            catch (NullReferenceException)
            {
                // Any NullReferenceException raised in the search path is reported as "no matching
                // characters".
                MessageBox.Show("検索条件に合う文字はありませんでした。", "漢字検索");
            }
            catch (Exception ex)
            {
                // The validation messages thrown above are shown here.
                MessageBox.Show(ex.Message, "漢字検索");
            }
        }

        /// <summary>
        /// 選択結果をお気に入りに追加コマンド
        /// </summary>
        public ICommand AddFavoritesCmd
        {
            get
            {
                if (_addFavoritesCmd == null)
                    _addFavoritesCmd = new RelayCommand(OnAddFavorites);

                return _addFavoritesCmd;
            }
        }

        /// <summary>
        /// お気に入りに追加処理
        /// </summary>
        public void OnAddFavorites(object parameter)
        {
            try
            {
                // Works from any tab, and adding an item already in favorites moves it to the
                // front.
                TokinetCharacterInfo info = GetActiveSelectedInfo();
                if (info == null)
                    throw new Exception("項目を選択して下さい");

                var msgResult = MessageBox.Show("お気に入りに登録します。よろしいですか？",
                                "お気に入り登録",
                                MessageBoxButton.YesNo);

                if (msgResult == MessageBoxResult.Yes)
                {
                    // A max of 0 puts no cap on favorites.
                    AddCollection(_favoritesPath, info, 0);
                    // Clearing the cache makes the next read of FavoritesSelecter reload the file
                    // with the new item.
                    _favoritesSelecter = null;
                    OnPropertyChanged("FavoritesSelecter");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "お気に入り登録");
            }
        }

        /// <summary>
        /// 削除コマンド
        /// </summary>
        public ICommand DeleteCmd
        {
            get
            {
                if (_deleteCmd == null)
                    _deleteCmd = new RelayCommand(OnDelete);

                return _deleteCmd;
            }
        }

        /// <summary>
        /// 削除処理
        /// </summary>
        public void OnDelete(object parameter)
        {
            try
            {
                TokinetCharacterInfo info = GetActiveSelectedInfo();
                if (info == null)
                    throw new Exception("項目を選択して下さい");

                var msgResult = MessageBox.Show("削除録します。よろしいですか？",
                                "削除",
                                MessageBoxButton.YesNo);

                if (msgResult == MessageBoxResult.Yes)
                {
                    // Only the history and favorites tabs delete; on the results tab the
                    // confirmation is shown but nothing changes.
                    switch (SelectedTab)
                    {
                        case 2:
                            DeleteCollection(_historiesPath, info);
                            _historiesSelecter = null;
                            OnPropertyChanged("HistoriesSelecter");
                            break;
                        case 3:
                            DeleteCollection(_favoritesPath, info);
                            _favoritesSelecter = null;
                            OnPropertyChanged("FavoritesSelecter");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "削除");
            }
        }

        /// <summary>
        /// 外字エディター起動コマンド
        /// </summary>
        public ICommand ExecEUDCCommand
        {
            get 
            {
                if (_execEUDCCommand == null)
                    _execEUDCCommand = new RelayCommand(OnExecEUDCCommand);

                return _execEUDCCommand;
            }
        }

        /// <summary>
        /// 外字エディター起動
        /// </summary>
        public void OnExecEUDCCommand(object parameter)
        {
            try
            {
                // Puts the selected image on the clipboard before either editor starts. Errors
                // there are handled inside OnImageCopyCommand and do not stop the launch.
                OnImageCopyCommand(parameter);

                // b true means fall back to the system editor.
                bool b = true;
                string confFile = Path.Combine(Environment.SystemDirectory.Substring(0, 2), 
                                                                "\\Legal\\LTGaijiMode");
                // If the marker file exists, the bundled editor is tried first.
                if (File.Exists(confFile))
                {
                    b = false;
                }
                if (!b)
                {
                    b = true;
                    string execPath = AppDomain.CurrentDomain.BaseDirectory;
                    // Looks for LTGaijiEditor.exe next to the application. If it is missing, b
                    // stays true and the system editor is used.
                    if (!string.IsNullOrEmpty(execPath))
                    {
                        execPath = Path.Combine(execPath, "LTGaijiEditor.exe");
                        if (File.Exists(execPath))
                        {
                            System.Diagnostics.Process.Start(execPath);
                            b = false;
                        }
                    }
                }

                if (b)
                {
                    // eudcedit.exe is the Windows private character editor.
                    System.Diagnostics.Process.Start("eudcedit.exe");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "外字エディタを起動");
            }
        }

        /// <summary>
        /// クリップボードに画像をコピーコマンド
        /// </summary>
        public ICommand ImageCopyCommand
        {
            get
            {
                if (_imageCopyCommand == null)
                    _imageCopyCommand = new RelayCommand(OnImageCopyCommand);

                return _imageCopyCommand;
            }
        }
        /// <summary>
        /// Decodes the selected item's Image bytes and puts them on the clipboard. The clipboard
        /// call stays inside the using block so the stream is still open while the image is read.
        /// With no selection it does nothing.
        /// </summary>
        public void OnImageCopyCommand(object parameter)
        {
            try
            {
                TokinetCharacterInfo info = GetActiveSelectedInfo();
                if (info != null)
                {
                    var image = new BitmapImage();
                    using (var ms = new MemoryStream(info.Image))
                    {
                        image.BeginInit();
                        image.StreamSource = ms;
                        image.EndInit();
                        ClipboardUtil.SetImageToClipboard(image, Application.Current.MainWindow);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "クリップボードにコピー");
            }
        }

        #endregion

        #region 外部制御
        /// <summary>
        /// Public so that callers outside this class can refresh the three reading fields too.
        /// </summary>
        public void YomiPropertyChanged()
        {
            OnPropertyChanged("Yomi1");
            OnPropertyChanged("Yomi2");
            OnPropertyChanged("Yomi3");
        }
        #endregion

    }

    /// <summary>
    /// One-way converter for a comma-separated list of radical codes. Each item longer than three
    /// characters is cut to its first three and followed by the cached name in parentheses, and
    /// shorter items are kept as they are. For example, "ABCD,XY" becomes "ABC(name),XY".
    /// </summary>
    public class repRadicalCodesConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter メンバ

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string or empty value becomes an empty string.
            string repRadicalCodes = value as string;

            if (string.IsNullOrEmpty(repRadicalCodes))
                repRadicalCodes = string.Empty;
            else
            {
                string[] radicalCodes = repRadicalCodes.Split(',');
                for (int cnt = 0; cnt < radicalCodes.Length; ++cnt)
                {
                    if (radicalCodes[cnt].Length > 3)
                    {
                        string radicalCode = radicalCodes[cnt].Substring(0, 3);
                        radicalCodes[cnt] = radicalCode + "(" + CharsetInfoSelectorVM.GetRepRadicalCodeYomi(radicalCode) + ")";
                    }
                }

                repRadicalCodes = string.Join(",", radicalCodes);
            }

            return repRadicalCodes;
        }

        /// <summary>
        /// Only display conversion is supported.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
