/*
 * Lets a window edit one ToukiJohoFudousan in place: each property reads or writes the wrapped
 * record's string fields directly and raises a change notification, turning stored codes into
 * labels, enum keys, counts and dates for binding. Choices cascade: setting FudousanKind resets
 * the 種類 to 全部事項, which runs CheckEditableZenbuJikou, whose IsZenbuJikou and IsEnabledTsuusuu
 * setters reset the 共同目録, 新宅目録 and 閉鎖 settings or zero the count when they change. CreateWindow
 * binds this object to a new window and checks required fields on an OK close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using JalsaLia.QUABEVIK.ToukiJoho.DataModel;
using JalsaLia.QUABEVIK.ToukiJoho.Create;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using System.ComponentModel;

namespace JalsaLia.QUABEVIK.ToukiJoho.DataModel
{
    /// <summary>
    /// ToukiJohoFudousanを編集するためのViewModelです。
    /// 変更は直接ToukiJohoFudousanの内容に反映されます。
    /// </summary>
    public class ToukiJohoFudousanVM : JalsaLia.UI.Core.Util.VMBase
    {
        /// <summary>
        /// 登記情報を変更できるデータ
        /// </summary>
        private ToukiJohoFudousan data;

        /// <summary>
        /// 登記情報の種別が全部事項かどうか。
        /// </summary>
        private bool _isZenbuJikou = true;

        /// <summary>
        /// 通数の変更を可能にするかどうか
        /// </summary>
        private bool _isEnabledTsuusuu = true;

        /// <summary>
        /// 編集するデータを渡して初期化を行います。
        /// </summary>
        public ToukiJohoFudousanVM(ToukiJohoFudousan data)
        {
            // The record is stored first because every property below reads through it.
            this.data = data;

            //初期化
            this._isZenbuJikou = (this.ToukiJohoSyuruiKey == enumToukiJohoSyurui.ZenbuJikou);
            // _isZenbuJikou was just set from the loaded 種類 without going through the property, so
            // IsZenbuJikou sees no change here and the stored 共同目録, 新宅目録 and 閉鎖 values survive
            // loading. For example, a 地図 record with Kyoutan "1" keeps "1". The count is
            // different: a 地役権図面 record still has its Tuusuu reset to "0".
            CheckEditableZenbuJikou();
        }

        /// <summary>
        /// 編集するデータを取り出します。
        /// </summary>
        public ToukiJohoFudousan SourceData
        {
            get
            {
                return this.data;
            }
        }


        /// <summary>
        /// 現在の状態から編集するためのウィンドウを作成し、返します。
        /// </summary>
        /// <returns></returns>
        public Window CreateWindow()
        {
            // Delegates with isCreating false, so the title set by the window itself is left
            // unchanged.
            return CreateWindow(false);
        }

        /// <summary>
        /// 現在の状態から編集するためのウィンドウを作成し、返します。
        /// </summary>
        /// <param name="isCreating"></param>
        /// <returns></returns>
        public Window CreateWindow(bool isCreating)
        {
            ToukiJohoCreateWindow ret = new ToukiJohoCreateWindow();
            // Only new records get the 新規作成 title; editing an existing record keeps the window's
            // own title.
            if (isCreating)
            {
                ret.Title = "登記情報（新規作成）";
            }

            // The 連続作成 flag is cleared every time a window is made, so each window starts with it
            // off.
            this.IsRenzokuSakusei = false;

            // Bindings go through this view model, so edits made in the window land directly in
            // the wrapped record.
            ret.DataContext = this;

            // Each created window gets its own subscription to win_Closing, which checks the
            // required fields before the window may close.
            ret.Closing += new CancelEventHandler(win_Closing);
            return ret;
        }

        /// <summary>
        /// Runs when a window from CreateWindow closes. A null or false DialogResult, as when
        /// cancelling, closes without checks; only an OK result is validated.
        /// </summary>
        void win_Closing(object sender, CancelEventArgs e)
        {
            Window win = sender as Window;
            if (win != null)
            {
                if (win.DialogResult != null)
                {
                    if (win.DialogResult.Value)
                    {
                        // The checks throw to reach one shared handler, so only the first missing
                        // field is reported. With both 所在 and 地番 empty, only the 所在 message
                        // appears.
                        try
                        {
                            if (string.IsNullOrEmpty(this.Syozai))
                            {
                                throw new Exception("所在が未入力です。");
                            }
                            if (string.IsNullOrEmpty(this.ChibanOrKaoku))
                            {
                                throw new Exception("地番・家屋番号が未入力です。");
                            }
                        }
                        catch (Exception exp)
                        {
                            MessageBox.Show(exp.Message);
                            // Cancelling the close keeps the window open so the field can be
                            // filled in; values already entered stay in the record.
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 登記情報を作成するときの連続作成のフラグ
        /// </summary>
        public bool IsRenzokuSakusei
        {
            get;
            set;
        }

        /// <summary>
        /// データベースに格納されているデータのID
        /// </summary>
        public string ToukiJohoID
        {
            get
            {
                return data.Id;
            }

            set
            {
                data.Id = value;
                OnPropertyChanged("ToukiJohoID");
            }
        }


        /// <summary>
        ///  ToukiJohoFudousanが保持する種類(フルネーム)のプロパティ。
        /// </summary>
        public string ToukiJohoSyurui
        {
            get
            {
                return data.SyuruiFull;
            }

            set
            {
                // ToukiJohoSyuruiKey is also raised because it is computed from this string. The
                // setter then re-evaluates which options the new 種類 allows.
                data.SyuruiFull = value;
                OnPropertyChanged("ToukiJohoSyurui");
                OnPropertyChanged("ToukiJohoSyuruiKey");
                CheckEditableZenbuJikou();
            }
        }


        /// <summary>
        /// 種類に応じて全部事項かどうか、通数を変更できるかどうかを切り替えます。
        /// </summary>
        private void CheckEditableZenbuJikou()
        {
            // Assigns through the IsZenbuJikou property rather than the field, so a real change
            // triggers EnabledChangeZenbuJikou and resets the catalog and 閉鎖 settings.
            if (this.ToukiJohoSyuruiKey == enumToukiJohoSyurui.ZenbuJikou)
            {
                this.IsZenbuJikou = true;
            }
            else
            {
                this.IsZenbuJikou = false;
            }
            // Raised even when nothing changed, so bindings refresh after every 種類 assignment.
            OnPropertyChanged("IsZenbuJikou");

            // For the three drawing types the count is disabled. Turning IsEnabledTsuusuu off also
            // zeroes ShoukaiBangoTsuusuu through its setter.
            if (this.ToukiJohoSyuruiKey == enumToukiJohoSyurui.Syozaizu ||
                this.ToukiJohoSyuruiKey == enumToukiJohoSyurui.ChiekikenZumen ||
                this.ToukiJohoSyuruiKey == enumToukiJohoSyurui.TatemonoZumen)
            {
                this.IsEnabledTsuusuu = false;
            }
            else
            {
                this.IsEnabledTsuusuu = true;
            }

            OnPropertyChanged("IsEditableTsuusuu");
        }


        /// <summary>
        /// 今の登記情報の種類を表す列挙型
        /// </summary>
        public enumToukiJohoSyurui ToukiJohoSyuruiKey
        {
            get
            {
                // Matches the stored 種類 text exactly. Any other text, including an empty string,
                // yields None, which CheckEditableZenbuJikou treats as not 全部事項 while leaving the
                // count enabled.
                switch (ToukiJohoSyurui)
                {
                    case "全部事項":
                        return enumToukiJohoSyurui.ZenbuJikou;
                    case "所有者事項":
                        return enumToukiJohoSyurui.SyoyuusyaJikou;
                    case "地図":
                        return enumToukiJohoSyurui.Chizu;
                    case "土地所在図／地積測量図":
                        return enumToukiJohoSyurui.Syozaizu;
                    case "地役権図面":
                        return enumToukiJohoSyurui.ChiekikenZumen;
                    case "建物図面／各階平面図":
                        return enumToukiJohoSyurui.TatemonoZumen;
                    default:
                        break;
                }

                return enumToukiJohoSyurui.None;
            }
        }


        /// <summary>
        /// 種別の登記情報の選択肢のリスト
        /// </summary>
        public List<string> ToukiJohoSyuruiList
        {
            get
            {
                // Built fresh on each read from the property kind: 土地 offers five 種類 and 建物 offers
                // three, while 区分 or an unknown kind gives an empty list.
                List<string> ret = new List<string>();
                switch (FudousanKindKey)
                {
                    case enumFudousanKind.Tochi:
                        {
                            ret.Add("全部事項");
                            ret.Add("所有者事項");
                            ret.Add("地図");
                            ret.Add("土地所在図／地積測量図");
                            ret.Add("地役権図面");
                        }
                        break;

                    case enumFudousanKind.Tatemono:
                        {
                            ret.Add("全部事項");
                            ret.Add("所有者事項");
                            ret.Add("建物図面／各階平面図");
                        }
                        break;
                }
                return ret;
            }
        }

        /// <summary>
        /// 種別を取得, 設定.
        /// </summary>
        public string FudousanKind
        {
            get
            {
                return this.data.FudousanKind;
            }
            set
            {
                // The kind is stored and the choice list refreshed before 種類 is reset to 全部事項.
                // This way a 種類 the new kind does not offer, such as 地図 after switching to 建物,
                // never stays selected.
                this.data.FudousanKind = value;
                OnPropertyChanged("FudousanKind");
                OnPropertyChanged("FudousanKindKey");
                OnPropertyChanged("ToukiJohoSyuruiList");
                // This runs the full 種類 cascade. Switching a 土地 地図 record to 建物 flips IsZenbuJikou
                // to true, so Kyoutan and Sintaku become "1" and Heisa becomes "0". Setting the
                // same kind again while already on 全部事項 changes nothing further.
                ToukiJohoSyurui = "全部事項";
            }
        }


        /// <summary>
        /// 種別keyを取得, 設定.
        /// </summary>
        public enumFudousanKind FudousanKindKey
        {
            get
            {
                // 区分 maps to its own key even though FudousanKindList offers only 土地 and 建物; any
                // other text gives None.
                switch (FudousanKind)
                {
                    case "土地":
                        return enumFudousanKind.Tochi;
                    case "建物":
                        return enumFudousanKind.Tatemono;
                    case "区分":
                        return enumFudousanKind.Kubun;
                    default:
                        break;
                }
                return enumFudousanKind.None;
            }

            set
            {
                // Assigns through the FudousanKind property so its cascade runs. None, or any
                // unlisted key, leaves the kind untouched.
                switch (value)
                {
                    case enumFudousanKind.Tochi:
                        FudousanKind = "土地";
                        break;
                    case enumFudousanKind.Tatemono:
                        FudousanKind = "建物";
                        break;
                    case enumFudousanKind.Kubun:
                        FudousanKind = "区分";
                        break;
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// 現在の種別 selectableリスト.
        /// </summary>
        public List<string> FudousanKindList
        {
            get
            {
                // Only two kinds are offered for selection. A stored 区分 record still reads
                // correctly through FudousanKindKey but cannot be picked here.
                return new List<string>() { "土地", "建物" };
            }
        }

        /// <summary>
        /// 所在
        /// </summary>
        public string Syozai
        {
            get
            {
                return this.data.Syozai;
            }
            set
            {
                this.data.Syozai = value;
                OnPropertyChanged("Syozai");
            }
        }


        /// <summary>
        /// 地番
        /// </summary>
        public string ChibanOrKaoku
        {
            get
            {
                return this.data.ChibanOrKaoku;
            }
            set
            {
                string conv = value;
                this.data.ChibanOrKaoku = conv;
                OnPropertyChanged("ChibanOrKaoku");
            }
        }

        /// <summary>
        /// 閉鎖
        /// </summary>
        public string HeisaToukibo
        {
            get
            {
                // Turns the stored code into the label used by ConvertToDictionary: "1" gives 閉鎖
                // and any other value gives an empty string.
                var h = data.Heisa;
                switch (h)
                {
                    case "1":
                        {
                            return "閉鎖";
                        }
                    default: break;
                }

                return string.Empty;
            }
        }


        /// <summary>
        /// 閉鎖のチェックの状態かどうかを確かめる                                                         .
        /// </summary>
        public bool HasHeisaToukibo
        {
            get
            {
                // Compares against the literal "1" and relies on Heisa being non-null, which the
                // record's "0" default provides.
                if (this.data.Heisa.Equals("1"))
                {
                    return true;
                }

                return false;
            }
            set
            {
                // Stores the code form the record uses: true becomes "1" and false becomes "0".
                string conv = "0";
                if (value)
                {
                    conv = "1";
                }
                this.data.Heisa = conv;
                OnPropertyChanged("HasHeisaToukibo");
            }
        }


        /// <summary>
        /// 共同目録設定
        /// </summary>
        public string KyoutanMokuroku
        {
            get
            {
                // Returns the stored code only when it is one of the dictionary's values "0", "1"
                // or "2". Anything else, such as "5" or an empty string, reads as "0", so the key
                // and short forms below always see a known code.
                string ret = "0";
                foreach (var x in dicKyoutanMokuroku.Keys)
                {
                    if (dicKyoutanMokuroku[x].Equals(this.data.Kyoutan))
                    {
                        ret = dicKyoutanMokuroku[x];
                    }
                }
                return ret;
            }
            set
            {
                // Stored as given with no check; an unknown code is only normalised when read
                // back.
                this.data.Kyoutan = value;
                OnPropertyChanged("KyoutanMokuroku");
            }
        }


        /// <summary>
        /// 共同目録のKeyとValueの辞書を作る。
        /// </summary>
        public Dictionary<string, string> dicKyoutanMokuroku
        {
            get
            {
                // A new dictionary is built on each read, mapping each display label to the code
                // stored in the record.
                Dictionary<string, string> ret = new Dictionary<string, string>();
                ret["不要"] = "0";
                ret["要"] = "1";
                ret["要（現在事項）"] = "2";

                return ret;
            }
        }
        /// <summary>
        /// 共同目録のKeyList
        /// </summary>
        public string[] KyoutanMokurokuKeyList
        {
            get
            {
                return dicKyoutanMokuroku.Keys.ToArray();

            }
        }

        /// <summary>
        /// 共同目録辞書のKey.
        /// </summary>
        public string KyoutanMokurokuKey
        {
            get
            {
                // Reverse lookup from code to label; for example, "2" gives 要（現在事項）. The loop
                // always finds a match because KyoutanMokuroku returns one of this dictionary's
                // own codes.
                string tmpKyoutanMokuroku = KyoutanMokuroku;
                foreach (var x in dicKyoutanMokuroku.Keys)
                {
                    if (dicKyoutanMokuroku[x].Equals(tmpKyoutanMokuroku))
                    {
                        return x;
                    }
                }
                return dicKyoutanMokuroku.ElementAt(0).Key;
            }

            set
            {
                // Converts label to code through the dictionary indexer, which throws
                // KeyNotFoundException for any label other than 不要, 要 and 要（現在事項）.
                this.KyoutanMokuroku = dicKyoutanMokuroku[value];
            }
        }


        /// <summary>
        /// コントロール用 共同目録
        /// </summary>
        public string KyoutanMokurokuShort
        {
            get
            {
                // Short label for list display: "0" gives an empty string, "1" gives 要 and "2"
                // gives 現在.
                switch (this.KyoutanMokuroku)
                {
                    case "0":
                        return "";
                    case "1":
                        return "要";
                    case "2":
                        return "現在";
                    default:
                        break;
                }

                return string.Empty;
            }
        }


        /// <summary>
        /// 新宅目録設定
        /// </summary>
        public string ShintakuMokuroku
        {
            get
            {
                // Checks the stored 新宅目録 code against the 共同目録 dictionary's values. Both
                // dictionaries use the same codes "0", "1" and "2", so an unknown code reads as
                // "0" just as it does for 共同目録.
                string ret = "0";
                foreach (var x in dicKyoutanMokuroku.Keys)
                {
                    if (dicKyoutanMokuroku[x].Equals(this.data.Sintaku))
                    {
                        ret = dicKyoutanMokuroku[x];
                    }
                }
                return ret;
            }
            set
            {
                // Stored as given with no check, the same as KyoutanMokuroku.
                this.data.Sintaku = value;
                OnPropertyChanged("ShintakuMokuroku");
            }
        }


        /// <summary>
        /// 新宅目録辞書
        /// </summary>
        public Dictionary<string, string> dicShintakuMokuroku
        {
            get
            {
                // Uses the same codes as the 共同目録 dictionary; only the third label differs,
                // 要（現在目録）.
                Dictionary<string, string> ret = new Dictionary<string, string>();
                ret["不要"] = "0";
                ret["要"] = "1";
                ret["要（現在目録）"] = "2";

                return ret;
            }
        }
        /// <summary>
        /// 新宅目録keyのリスト
        /// </summary>
        public string[] ShintakuMokurokuKeyList
        {
            get
            {
                return dicShintakuMokuroku.Keys.ToArray();
            }
        }

        /// <summary>
        /// 新宅目録辞書のKey.
        /// </summary>
        public string ShintakuMokurokuKey
        {
            get
            {
                // Reverse lookup from code to label; for example, "2" gives 要（現在目録）.
                string tmpShintakuMokuroku = ShintakuMokuroku;
                foreach (var x in dicShintakuMokuroku.Keys)
                {
                    if (dicShintakuMokuroku[x].Equals(tmpShintakuMokuroku))
                    {
                        return x;
                    }
                }
                return dicShintakuMokuroku.ElementAt(0).Key;
            }
            set
            {
                // The label must be one of this dictionary's keys. The 共同目録 label 要（現在事項） is not
                // one and would throw KeyNotFoundException, while 要 and 不要, which
                // EnabledChangeZenbuJikou uses, exist in both.
                this.ShintakuMokuroku = dicShintakuMokuroku[value];
            }
        }

        /// <summary>
        /// コントロール用 新宅目録
        /// </summary>
        public string ShintakuMokurokuShort
        {
            get
            {
                // Same short labels as KyoutanMokurokuShort: an empty string, 要 or 現在.
                switch (this.ShintakuMokuroku)
                {
                    case "0":
                        return "";
                    case "1":
                        return "要";
                    case "2":
                        return "現在";
                    default:
                        break;
                }

                return string.Empty;
            }
        }


        /// <summary>
        /// 照会番号取得通数
        /// </summary>
        public int ShoukaiBangoTsuusuu
        {
            get
            {
                int ret = 0;
                // Unparsable or empty text reads as 0. For example, "3" gives 3 and "abc" gives 0.
                if (int.TryParse(this.data.Tuusuu, out ret))
                {
                    return ret;
                }
                return 0;
            }
            set
            {
                // Stored as a decimal string with no range check, although the list below only
                // offers 0 to 10.
                this.data.Tuusuu = value.ToString();
                OnPropertyChanged("ShoukaiBangoTsuusuu");
            }
        }


        /// <summary>
        /// 照会番号通数リスト
        /// </summary>
        public List<int> ShoukaiBangoTsuusuuList
        {
            get
            {
                List<int> ret = new List<int>();

                // Eleven choices, from 0 through 10 inclusive.
                for (int i = 0; i <= 10; i++)
                {
                    ret.Add(i);
                }

                return ret;
            }
        }

        /// <summary>
        /// 照会番号取得通数の取得が有効かどうか
        /// </summary>
        public bool HasShoukaiBangoTsuusuu
        {
            get
            {
                // Any count of 0 or less, including an unparsable stored value, counts as not
                // requested.
                if (this.ShoukaiBangoTsuusuu <= 0)
                {
                    return false;
                }
                return true;
            }
            set
            {
                // Acts only on a real change, so turning it on while the count is already 5 keeps
                // 5. Otherwise, on sets the count to 1 and off sets it to 0.
                if (this.HasShoukaiBangoTsuusuu != value)
                {
                    if (value)
                    {
                        this.ShoukaiBangoTsuusuu = 1;
                    }
                    else
                    {
                        this.ShoukaiBangoTsuusuu = 0;
                    }
                    OnPropertyChanged("ShoukaiBangoTsuusuu");
                    OnPropertyChanged("HasShoukaiBangoTsuusuu");
                }
            }
        }

        /// <summary>
        /// 地番コード
        /// </summary>
        public string TibanCd
        {
            get
            {
                return this.data.TibanCd;
            }
            set
            {
                this.data.TibanCd = value;
                OnPropertyChanged("TibanCd");
            }
        }


        /// <summary>
        /// 物件ID.
        /// </summary>
        public string BukkenId
        {
            get
            {
                return this.data.BukkenId;
            }
            set
            {
                this.data.BukkenId = value;
                OnPropertyChanged("BukkenId");
            }
        }


        /// <summary>
        /// 取得日 AcquisitionDate
        /// </summary>
        public DateTime? AcquisitionDate
        {
            get
            {

                DateTime ret = DateTime.MinValue;
                // Parses the stored text with DateTime.TryParse under the current culture. The
                // record's default empty string, or any unparsable text, gives null.
                if (DateTime.TryParse(this.data.AcqDate, out ret))
                {
                    return ret;
                }
                return null;
            }
            set
            {
                // A null value clears the stored date to an empty string. Otherwise the date is
                // written in the ToDateTimeStr form so it parses back when read.
                string dt = string.Empty;
                if (value.HasValue)
                {
                    if (value != null)
                    {
                        dt = ToukiJohoFudousan.ToDateTimeStr(value.Value);
                    }
                }
                this.data.AcqDate = dt;
                OnPropertyChanged("AcquisitionDate");
                // AcquisitionDateStr is derived from this value, so it is notified as well.
                OnPropertyChanged("AcquisitionDateStr");
            }
        }


        /// <summary>
        /// 取得日 
        /// </summary>
        public string AcquisitionDateStr
        {
            get
            {
                // Re-formats the parsed date instead of returning the stored text, so an
                // unparsable stored value shows as empty.
                Nullable<DateTime> tmp = this.AcquisitionDate;
                if (tmp != null)
                {
                    return ToukiJohoFudousan.ToDateTimeStr(this.AcquisitionDate.Value);
                }
                return string.Empty;
            }
        }


        /// <summary>
        /// 取得状況 
        /// </summary>
        public string ToukiJohoState
        {
            get
            {
                return this.data.State;
            }
            set
            {
                this.data.State = value;
                OnPropertyChanged("ToukiJohoState");
            }
        }


        /// <summary>
        /// 取得状況状態を表す列挙型key.
        /// </summary>
        public enumToukiJohoStatus ToukiJohoStateKey
        {
            get
            {
                // Maps the stored label to a key. The record's initial 未取得 is not in this list, so
                // a new record reads as None.
                switch (ToukiJohoState)
                {
                    case "未請求":
                        return enumToukiJohoStatus.Miseikyuu;
                    case "取得失敗":
                        return enumToukiJohoStatus.WebFail;
                    case "保存失敗":
                        return enumToukiJohoStatus.SaveFail;
                    case "登録失敗":
                        return enumToukiJohoStatus.TourokuError;
                    case "取得済":
                        return enumToukiJohoStatus.WebImported;
                    case "PDF取込":
                        return enumToukiJohoStatus.PDFImported;
                    default:
                        break;
                }

                return enumToukiJohoStatus.None;
            }

            set
            {
                // Writes through ToukiJohoState so its change notification is raised; None leaves
                // the state unchanged.
                switch (value)
                {
                    case enumToukiJohoStatus.Miseikyuu:
                        {
                            ToukiJohoState = "未請求";
                        }
                        break;
                    case enumToukiJohoStatus.WebFail:
                        {
                            ToukiJohoState = "取得失敗";
                        }
                        break;
                    case enumToukiJohoStatus.SaveFail:
                        {
                            ToukiJohoState = "保存失敗";
                        }
                        break;
                    case enumToukiJohoStatus.TourokuError:
                        {
                            ToukiJohoState = "登録失敗";
                        }
                        break;
                    case enumToukiJohoStatus.WebImported:
                        {
                            ToukiJohoState = "取得済";
                        }
                        break;

                    case enumToukiJohoStatus.PDFImported:
                        {
                            ToukiJohoState = "PDF取込";
                        }
                        break;

                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// 登記情報を作成した日。
        /// </summary>
        public DateTime? CreatedDate
        {
            get
            {
                DateTime ret = DateTime.MinValue;
                // Credate is stamped at construction in the ToDateTimeStr form, so a new record
                // normally parses here; empty or unparsable text gives null.
                if (DateTime.TryParse(this.data.Credate, out ret))
                {
                    return ret;
                }
                return null;
            }
            set
            {
                // Same conversion as AcquisitionDate: null stores an empty string, and any other
                // value is stored in the ToDateTimeStr form.
                string dt = string.Empty;
                if (value.HasValue)
                {
                    if (value != null)
                    {
                        dt = ToukiJohoFudousan.ToDateTimeStr(value.Value);
                    }
                }
                this.data.Credate = dt;
                OnPropertyChanged("CreatedDate");
                OnPropertyChanged("CreatedDateStr");
            }
        }


        /// <summary>
        /// 登記情報を作成した日。
        /// </summary>
        public string CreatedDateStr
        {
            get
            {
                Nullable<DateTime> tmp = this.CreatedDate;
                if (tmp != null)
                {
                    return ToukiJohoFudousan.ToDateTimeStr(this.CreatedDate.Value);
                }
                return string.Empty;
            }
        }


        /// <summary>
        ///シークエンスナンバー
        /// </summary>
        public string SeqNo
        {
            get
            {
                return this.data.SeqNo;
            }
            set
            {
                this.data.SeqNo = value;
                OnPropertyChanged("SeqNo");
            }
        }


        /// <summary>
        /// UserID
        /// </summary>
        public string UserId
        {
            get
            {
                return this.data.UserId;
            }
            set
            {
                this.data.UserId = value;
                OnPropertyChanged("UserId");
            }
        }




        /// <summary>
        /// 物件情報を送るためのアクセサに変換します。
        /// </summary>
        /// <returns></returns>
        public CommonDataAccessor ConvertToAccessor()
        {
            // Any kind other than 土地, including 区分 and None, is sent as a building.
            BukkenAccessor ba = new BukkenAccessor();
            ba.Type = (FudousanKindKey == enumFudousanKind.Tochi ? BukkenType.Toti : BukkenType.Tatemono);
            ba.Syozai = this.Syozai;
            ba.Bango = this.ChibanOrKaoku;
            // Adds this one property to the BukkenList of a newly created accessor.
            CommonDataAccessor tmp = new CommonDataAccessor();
            tmp.BukkenList.Add(ba);
            return tmp;
        }

        /// <summary>
        /// Dictionaryに変換します。
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> ConvertToDictionary()
        {
            // Builds display text rather than raw codes: the catalogs use their short labels, 閉鎖
            // uses its label, a count of 0 becomes an empty string, and dates are re-formatted.
            // For example, Kyoutan "2" comes out as 現在 and Tuusuu "0" as an empty string.
            Dictionary<string, string> ret = new Dictionary<string, string>();

            ret["ToukiJohoID"] = ToukiJohoID;
            ret["Syurui"] = ToukiJohoSyurui;
            ret["Type"] = FudousanKind;
            ret["Syozai"] = Syozai;
            ret["Chiban"] = ChibanOrKaoku;

            ret["Kyoutan"] = KyoutanMokurokuShort;
            ret["Shintaku"] = ShintakuMokurokuShort;
            ret["Heisa"] = HeisaToukibo;

            ret["Tuusuu"] = ShoukaiBangoTsuusuu == 0 ? string.Empty : ShoukaiBangoTsuusuu.ToString();
            ret["State"] = ToukiJohoState;
            ret["ShutokuDate"] = AcquisitionDateStr;
            ret["CreateDate"] = CreatedDateStr;
            ret["BukkenID"] = BukkenId;

            return ret;
        }

        /// <summary>
        /// True when the 種類 is 全部事項. CheckEditableZenbuJikou sets it, and the constructor primes
        /// the backing field.
        /// </summary>
        public bool IsZenbuJikou
        {
            get
            {
                return this._isZenbuJikou;
            }
            set
            {
                // Only a real change stores the new value and then calls EnabledChangeZenbuJikou.
                // That method reads the property, so it must run after the field is updated, and
                // it overwrites any catalog and 閉鎖 choices made by hand.
                if (this._isZenbuJikou != value)
                {
                    this._isZenbuJikou = value;
                    OnPropertyChanged("IsZenbuJikou");
                    EnabledChangeZenbuJikou();
                }
            }
        }

        public bool IsEnabledTsuusuu
        {
            get
            {
                return this._isEnabledTsuusuu;
            }
            set
            {
                // Only a real change is notified. Switching off also zeroes the count through
                // ShoukaiBangoTsuusuu, so that property raises its own notification.
                if (_isEnabledTsuusuu != value)
                {
                    _isEnabledTsuusuu = value;
                    OnPropertyChanged("IsEnabledTsuusuu");

                    //IsEnabledTsuusuuがfalseの時は通数は0
                    if (!value)
                    {
                        ShoukaiBangoTsuusuu = 0;
                    }
                }
            }
        }



        /// <summary>
        /// 全部事項かどうかに応じて、共同目録、新宅目録、閉鎖の設定を切り替えます。
        /// </summary>
        private void EnabledChangeZenbuJikou()
        {
            // Applies the defaults for the new 種類: 全部事項 sets both catalogs to 要 (code "1"), any
            // other 種類 sets them to 不要 ("0"), and 閉鎖 is cleared in both cases.
            if (IsZenbuJikou)
            {
                KyoutanMokurokuKey = "要";
                ShintakuMokurokuKey = "要";
                this.HasHeisaToukibo = false; //一度外す。
            }
            else
            {
                KyoutanMokurokuKey = "不要";
                ShintakuMokurokuKey = "不要";
                this.HasHeisaToukibo = false; //一度外す。
            }
            // The key setters notify only the code properties, so the two key properties are
            // announced here, and 閉鎖 is announced again for its bindings.
            OnPropertyChanged("KyoutanMokurokuKey");
            OnPropertyChanged("ShintakuMokurokuKey");
            OnPropertyChanged("HasHeisaToukibo");
        }
    }
}
