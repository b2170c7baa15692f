/*
 * Backs one row of a property list, binding a TSJTeikyouData record to the screen and writing
 * every edit straight into that record. The parent TSJTeikyouVM supplies the row number, the copy
 * and paste cache, the QR commands and the list-selection tool. The receipt date is kept as four
 * display parts (era, year, month, day) and is written back to the record as one converted string
 * only when all four parts are filled. The 12-character identification string is kept as four
 * 3-character parts; once all 12 characters are present, a hash and an encrypted form are stored
 * on the record. Commands open dialogs whose results are copied into the record and announced
 * through OnPropertyChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

using JalsaLia.Util;
using JalsaLia.UI.Core.Util;

using Legal.Sikibetu.Teikyou.Model;
using Legal.Sikibetu.Teikyou.UI.BukkenControl;
using Legal.Sikibetu.Teikyou.UI.KakuninDialog;
using Legal.Sikibetu.Teikyou.UI.KouOtuDialog;

using Legal.ToukiJouhouBox;
using Legal.ToukiJouhouBox.Bukken;
using Legal.Sikibetu.Util.Private;

using System.IO;
using System.Security.Cryptography;
using Legal.Sikibetu.Teikyou.UI.BoxSikibetu;


namespace Legal.Sikibetu.Teikyou.VM
{
	/// <summary>
	/// 物件情報コントロールViewModelクラス
	/// </summary>
    public class TSJTeikyouBukkenVM : VMBase
    {

		//########################################
		//メンバ変数
		//########################################
		private TSJTeikyouVM _parent = null;

		//BaseModel
		private TSJTeikyouData _data = null;

        //受付情報を常にブロックするか
		private bool _IsSikibetuBlocked = false;

		//コマンド用
		private RelayCommand _ShowKouotuCommand = null;
		/// <summary>
		/// Each command field stays null until its ICommand property is first read, which creates
		/// the RelayCommand and keeps it.
		/// </summary>
		private RelayCommand _ShowKakuninCommand = null;
		private RelayCommand _DoujuniCommand = null;
		private RelayCommand _CalenderToolCommand = null;
		private RelayCommand _ShowShikibetsuInputCommand = null;

		private RelayCommand _CashCopyCommand = null;
		private RelayCommand _CashPasteUketukeCommand = null;
		private RelayCommand _CashPastePrevUketukeCommand = null;

		//個別QR対応
		private RelayCommand _QRIndividualReaderCmd = null;

        //一覧からQRコードで指定された項目に置き換え
		private RelayCommand _ReplaceByBoxSikibetuCmd = null;

		/// <summary>
		/// Display parts of the receipt date. They are filled by BunkatuUketukeDate and
		/// UpdateUketukeDate and recombined into _data.UketukeDate by SetUketukeDate.
		/// </summary>
		private string _UkeGengou = string.Empty;
		private string _UkeNen = string.Empty;
		private string _UkeGatu = string.Empty;
		private string _UkeHi = string.Empty;

		private string _SikibetuInputStr = string.Empty;
		/// <summary>
		/// The four 3-character parts of the identification string. The getters mask them once the
		/// record is no longer editable, but the SikibetuInputStr getter and SetSikibetuInputStr
		/// read these fields directly.
		/// </summary>
		private string _SikibetuInput1 = string.Empty;
		private string _SikibetuInput2 = string.Empty;
		private string _SikibetuInput3 = string.Empty;
		private string _SikibetuInput4 = string.Empty;

		/// <summary>
		/// The value returned by FontSizeTSJ.
		/// </summary>
		private double _fontSizeLarge = 24f;

        //########################################
        //コンストラクタ
        //########################################

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TSJTeikyouBukkenVM(TSJTeikyouVM parent, TSJTeikyouData data)
        {
            // parent is read immediately for IsSikibetuUnBlocked and later for row numbering, the
            // cache, the QR commands and the list tool, so it must not be null.
            _parent = parent;
            _data = data;

            //認証前は受付情報をロックするか
            _IsSikibetuBlocked = !_parent.IsSikibetuUnBlocked;

            //受付情報平成をデフォルトで設定
            _UkeGengou = "平成";

            //初期値を設定
            if (!string.IsNullOrEmpty(_data.UketukeDate))
            {
                // Splits the stored date into the four display parts. A malformed stored value
                // falls back to "平成" with empty year, month and day.
                BunkatuUketukeDate(_data.UketukeDate);
            }

			if (!string.IsNullOrEmpty(data.InitializedTokiShikibetsuJoho))
			{
				// Goes through the property rather than the fields, so a 12-character value is
				// split into four parts and the hash and encryption are computed at construction
				// time.
				SikibetuInputStr = data.InitializedTokiShikibetsuJoho;
			}
        }

        /// <summary>
        /// Expects yyyyMMdd. For example, "20190430" gives the era through the Japanese calendar,
        /// year "31" in that era, month "4" and day "30". It fills only the display fields and does
        /// not write _data.UketukeDate.
        /// </summary>
        private void BunkatuUketukeDate(string datestr)
        {
            try
            {
                // A string shorter than 8 characters, non-digits or an impossible date throws
                // here, and the catch resets all four parts.
                DateTime d = new DateTime(int.Parse(datestr.Substring(0, 4)), int.Parse(datestr.Substring(4, 2)), int.Parse(datestr.Substring(6, 2)));
                System.Globalization.CultureInfo info = new System.Globalization.CultureInfo("ja-JP");
                System.Globalization.JapaneseCalendar cal = new System.Globalization.JapaneseCalendar();
                info.DateTimeFormat.Calendar = cal;
                _UkeGengou = d.ToString("gg", info);
                _UkeNen = d.ToString("%y", info);
                // Month and day use the default calendar. Only the era and the year depend on the
                // Japanese calendar.
                _UkeGatu = d.ToString("%M");
                _UkeHi = d.ToString("%d");
            }
			catch
			{
				_UkeGengou = "平成";
				_UkeNen = "";
				_UkeGatu = "";
				_UkeHi = "";
			}
			OnPropertyChanged("UketukeNengappi_Gengou");
			OnPropertyChanged("UketukeNengappi_Nen");
			OnPropertyChanged("UketukeNengappi_Gatu");
			OnPropertyChanged("UketukeNengappi_Hi");
        }

        //########################################
        //パブリックメソッド
        //########################################

        public TSJTeikyouData GetMotoData()
        {
            // Returns the live record, so edits made through this view model are visible to the
            // caller.
            return _data;
        }

        public TSJTeikyouData GetCloneData()
        {
            return _data.GetCloneObject();
        }

        /// <summary>
        /// オブジェクトの削除を実行します。
        /// </summary>
        public void DeleteObject()
        {
            // Deletion only flags the record as disabled. A set ExtFile is remembered in
            // OldExtFile.
            _data.Disabled = true;
            if (!string.IsNullOrEmpty(_data.ExtFile))
            {
                _data.OldExtFile = _data.ExtFile;
            }
        }

        public void RefreshData()
        {
            // GyouBangou is computed on every read, so this notification is what refreshes the
            // displayed number after the row's position changes.
            OnPropertyChanged("GyouBangouStr");
        }

        //########################################
        //プロパティ
        //########################################

        /// <summary>
        /// 編集可であるかの判定
        /// </summary>
        public bool IsEditable
        {
            get
            {
                // Once the record is created it becomes read-only. This drives the masking of the
                // parts and the choice of dialogs below.
                return !_data.IsCreated;
            }
        }

		/// <summary>
		/// 行番号を返します
		/// </summary>
		public int GyouBangou
		{
			get
			{
                // IndexOf is 0-based, so the first row gives 1. A row not in the parent's list
                // gives 0.
                int iIndex = _parent.BukkenViewCasheList.IndexOf(this) + 1;
				return iIndex;
			}
		}

		/// <summary>
		/// 行番号を返します
		/// </summary>
		public string GyouBangouStr
		{
			get
			{
				return this.GyouBangou.ToString();
			}
		}

		public string CreatedStatusStr
		{
			get
			{
                if (_data.IsCreated)
                {
                    return "済";
                }
				return string.Empty;
			}
		}

		//種別

		#region 種別リスト

		public ObservableCollection<string> SyubetuListString
		{
			get
			{
				// A new list is built on each read.
				ObservableCollection<string> list = new ObservableCollection<string>();
				list.Add("土地");
				list.Add("建物");
				// The empty entry lets the kind be cleared.
				list.Add("");
				return list;
			}
		}

		#endregion

		public string Syubetu
		{
			get
			{
				return _data.BukkenSyubetu;
			}
			set
			{
				// null is stored as an empty string.
				_data.BukkenSyubetu = string.IsNullOrEmpty(value) ? string.Empty : value;
				OnPropertyChanged("Syubetu");		   
			}
		}

		#region 所在＆不動産番号選択セレクタ

		public ObservableCollection<string> SyozaiFBangouSelecterListString
		{
			get
			{
				ObservableCollection<string> list = new ObservableCollection<string>();
				list.Add("所在");
				list.Add("不動産番号");
				return list;
			}
		}

		#endregion
		public string SyozaiFBangouSelect
		{
			get
			{
				// The getter writes a default into the record when the kind is empty. "所在" is used
				// when Syozai or Tiban is filled; otherwise "不動産番号" is used.
				if (string.IsNullOrEmpty(_data.BukkenKind))
				{
					//未選択状態にある場合内容から判定する
					if (!string.IsNullOrEmpty(_data.Syozai) || !string.IsNullOrEmpty(_data.Tiban))
					{
						_data.BukkenKind = "所在";
					}
					else
					{
						_data.BukkenKind = "不動産番号";
					}
				}

				return _data.BukkenKind;
			}
			set
			{
				_data.BukkenKind = value;
				OnPropertyChanged("SyozaiFBangouSelect");		   
			}
		}

		public string Syozai
		{
			get
			{
				return _data.Syozai;
			}
			set
			{
				// This setter raises no change notification.
				_data.Syozai = value;
			}
		}


		public string TibanOrKaokuBangou
		{
			get
			{
				return _data.Tiban;
			}
			set
			{
				// The same record field holds what the UI labels as lot or house number.
				_data.Tiban = value;
			}
		}

		public string HdoBangou
		{
			get
			{
				return _data.HdoBangou;
			}
			set
			{
				_data.HdoBangou = value;
				OnPropertyChanged("HdoBangou");		   
			}
		}

		#region 受付情報

		/// <summary>
		/// 受付情報_抄_原区分セレクタ
		/// </summary>
		public ObservableCollection<string> UketukeYousiKubunString
		{
			get
			{
				ObservableCollection<string> list = new ObservableCollection<string>();
				list.Add("甲区");
				list.Add("乙区");
				return list;
			}
		}

        /// <summary>
        /// 受付情報_抄_原区分
        /// </summary>
        public string UketukeYousiKubun
        {
            get
            {
                return _data.UketukeKubun;
            }
            set
            {
                _data.UketukeKubun = value;
				OnPropertyChanged("UketukeYousiKubun");
            }
        }


		/// <summary>
		/// 受付情報_抄_受付番号セレクタ
		/// </summary>
		public ObservableCollection<string> UketukeSelectString
		{
			get
			{
				ObservableCollection<string> list = new ObservableCollection<string>();
				list.Add("受付番号");
				list.Add("順位番号");
				return list;
			}
		}

		/// <summary>
		/// 受付情報_抄_受付番号変換セレクタ
		/// </summary>
		public string UketukeSelect
		{
			get
			{
				return _data.UketukeSyubetu;
			}
			set
			{
				_data.UketukeSyubetu = value;
				OnPropertyChanged("UketukeSelect");
			}
		}

		/// <summary>
		/// 受付情報_抄_受付年月日-元号
		/// </summary>
		public string UketukeNengappi_Gengou
		{
			get
			{
				return this._UkeGengou;
			}
		}

		/// <summary>
		/// 受付情報_抄_受付年月日-年
		/// </summary>
		public string UketukeNengappi_Nen
		{
			get
			{
				return _UkeNen;
			}
			set
			{
				//空白を除去する
				_UkeNen = value.Trim();
                // Each date-part setter trims and then recombines. A null value would throw at
                // Trim.
                SetUketukeDate();
			}
		}

		/// <summary>
		/// 受付情報_抄_受付年月日-月
		/// </summary>
		public string UketukeNengappi_Gatu
		{
			get
			{
				return _UkeGatu;
			}
			set
			{
				_UkeGatu = value.Trim();
                SetUketukeDate();
			}
		}

		/// <summary>
		/// 受付情報_抄_受付年月日-日
		/// </summary>
		public string UketukeNengappi_Hi
		{
			get
			{
				return _UkeHi;
			}
			set
			{
				_UkeHi = value.Trim();
                SetUketukeDate();
			}
		}

		/// <summary>
		/// 受付日付を更新
		/// </summary>
		public void UpdateUketukeDate(DateTime date)
		{
			try
			{
                // The same splitting as BunkatuUketukeDate, but with "ggg" for the era. It also
                // writes the combined date back. Any exception is swallowed.
                System.Globalization.CultureInfo info = new System.Globalization.CultureInfo("ja-JP", true);
                System.Globalization.JapaneseCalendar cal = new System.Globalization.JapaneseCalendar();
                info.DateTimeFormat.Calendar = cal;
                _UkeGengou = date.ToString("ggg", info);
                _UkeNen = date.ToString("%y", info);
                _UkeGatu = date.ToString("%M");
                _UkeHi = date.ToString("%d");
                SetUketukeDate();
			}
			catch
			{ }
		}

		/// <summary>
		/// 受付日付を更新
		/// </summary>
		public void UpdateUketukeDate(string dateStr)
		{
			try
			{
				System.Globalization.CultureInfo info = new System.Globalization.CultureInfo("ja-JP", true);
				System.Globalization.JapaneseCalendar cal = new System.Globalization.JapaneseCalendar();

				info.DateTimeFormat.Calendar = cal;
				// Full-width characters are first converted to half-width; the result must then
				// match "ggyy年M月d日", such as "平成31年4月30日". A parse failure is ignored and leaves
				// the fields unchanged.
				UpdateUketukeDate(DateTime.ParseExact(StringUtility.ZenkakuToHankaku(dateStr), "ggyy年M月d日", info));
			}
			catch
			{ }
		}

		/// <summary>
		/// VM上の受付年月日情報を電文データに反映させます
		/// </summary>
		private void SetUketukeDate()
		{

			// Writes the record's date only when all four parts are non-empty. For example, 平成 +
			// 31 + 4 + 30 becomes "平成31年4月30日" and is converted by SikibetuUtil.WarekiToDateStr.
			// Any empty part stores an empty date.
			string s = string.Empty;

			// いずれかがEmptyの場合はブランクを設定
			if (string.IsNullOrEmpty(_UkeGengou) || string.IsNullOrEmpty(_UkeNen) || string.IsNullOrEmpty(_UkeGatu) || string.IsNullOrEmpty(_UkeHi))
			{
				_data.UketukeDate = string.Empty;
			}
			else
			{
				s = _UkeGengou + _UkeNen + "年" + _UkeGatu + "月" + _UkeHi + "日";
				_data.UketukeDate = SikibetuUtil.WarekiToDateStr(s);
			}

			OnPropertyChanged("UketukeNengappi_Gengou");
			OnPropertyChanged("UketukeNengappi_Nen");
			OnPropertyChanged("UketukeNengappi_Gatu");
			OnPropertyChanged("UketukeNengappi_Hi");
		}

		/// <summary>
		/// 受付情報_受付本番
		/// </summary>
		public string UketukeHonban
		{
			get
			{
				return _data.UketukeHonban;
			}
			set
			{
				_data.UketukeHonban = value;
				OnPropertyChanged("UketukeHonban");
			}
		}

		/// <summary>
		/// 受付情報_受付枝番
		/// </summary>
		public string UketukeEdaban
		{
			get
			{
				return _data.UketukeEdaban;
			}
			set
			{
				_data.UketukeEdaban = value;
				OnPropertyChanged("UketukeEdaban");
			}
		}

		/// <summary>
		/// 受付情報_受付同順位付番
		/// </summary>
		public string UketukeDoujuniHugou
		{
			get
			{
				return _data.UketukeDoujuniHugou;
			}
			set
			{
				_data.UketukeDoujuniHugou = value;
                OnPropertyChanged("UketukeDoujuniHugou");
                OnPropertyChanged("UketukeDoujuniHugouStr");
			}
		}

        /// <summary>
        /// The display text falls back to the label "同順位" when no symbol is set.
        /// </summary>
        public string UketukeDoujuniHugouStr
        {
            get
            {
                if (string.IsNullOrEmpty(_data.UketukeDoujuniHugou))
                {
                    return "同順位";
                }
                return _data.UketukeDoujuniHugou;
            }
        }

		/// <summary>
		/// 受付情報_原順位番号
		/// </summary>
		public string UketukeJuniBangou
		{
			get
			{
				return _data.UketukeJuniBangou;
			}
			set
			{
				// This setter raises no change notification.
				_data.UketukeJuniBangou = value;
			}
		}

        #endregion

		#region 識別情報

        /// <summary>
        /// 識別情報UIをブロックするかどうか
        /// </summary>
        public bool IsSikibetuBlocked
        {
            get
            {
                return _IsSikibetuBlocked;
            }
            set
            {
                _IsSikibetuBlocked = value;
                OnPropertyChanged("IsSikibetuBlocked");
            }
        }

        /// <summary>
		/// 識別情報入力1
		/// </summary>
		public string SikibetuInput1
		{
			get
			{
				// Returns a mask once the record is created. The real value stays in the field.
				if (IsEditable == false)
				{
					//編集不可の場合
					return "***";
				}
				else
				{
					return _SikibetuInput1;
				}
			}
			set
			{
				//チェックおよび合成用文字に変換
				_SikibetuInput1 = NormalizeShikibetsuMoji(value);
				// NormalizeShikibetsuMoji returns empty on a rejected character, so a bad entry
				// clears the whole part before recombining.
				this.SetSikibetuInputStr();
			}
		}


		/// <summary>
		/// 識別情報入力2
		/// </summary>
		public string SikibetuInput2
		{
			get
			{
				if (IsEditable == false)
				{
					//編集不可の場合
					return "***";
				}
				else
				{
					return _SikibetuInput2;
				}
			}
			set
			{
				//チェックおよび合成用文字に変換
				_SikibetuInput2 = NormalizeShikibetsuMoji(value);
				this.SetSikibetuInputStr();
			}
		}


		/// <summary>
		/// 識別情報入力3
		/// </summary>
		public string SikibetuInput3
		{
			get
			{
				if (IsEditable == false)
				{
					//編集不可の場合
					return "***";
				}
				else
				{
					return _SikibetuInput3;
				}
			}
			set
			{
				//チェックおよび合成用文字に変換
				_SikibetuInput3 = NormalizeShikibetsuMoji(value);
				this.SetSikibetuInputStr();
			}
		}

		/// <summary>
		/// 識別情報入力4
		/// </summary>
		public string SikibetuInput4
		{
			get
			{
				if (IsEditable == false)
				{
					//編集不可の場合
					return "***";
				}
				else
				{
					return _SikibetuInput4;
				}
			}
			set
			{
				//チェックおよび合成用文字に変換
				_SikibetuInput4 = NormalizeShikibetsuMoji(value);
				this.SetSikibetuInputStr();
			}
		}

		/// <summary>
		/// 識別情報入力文字列
		/// </summary>
		public string SikibetuInputStr
		{
			get
			{
				// Concatenates the unmasked fields, unlike the part getters.
				return _SikibetuInput1 + _SikibetuInput2 + _SikibetuInput3 + _SikibetuInput4;
			}
			set
			{
				// An exactly 12-character value is split into 3-character groups; for example,
				// "ABC123DEF456" gives "ABC", "123", "DEF" and "456". Any other length goes
				// entirely into the first part, and a longer value then triggers the warning in
				// SetSikibetuInputStr. The value must not be null. The value is stored without
				// going through NormalizeShikibetsuMoji.
				if (value.Length == 12)
				{
					_SikibetuInput1 = value.Substring(0, 3);
					_SikibetuInput2 = value.Substring(3, 3);
					_SikibetuInput3 = value.Substring(6, 3);
					_SikibetuInput4 = value.Substring(9, 3);
				}
				else
				{
					_SikibetuInput1 = value;
					_SikibetuInput2 = "";
					_SikibetuInput3 = "";
					_SikibetuInput4 = "";
				}
				this.SetSikibetuInputStr();
			}
		}

		/// <summary>
		/// 識別情報文字チェック
		/// </summary>
		private string NormalizeShikibetsuMoji(string input)
		{
			// Converts full-width characters to half-width and checks each character in upper
			// case. The converted string is returned unchanged, so lowercase letters pass the
			// check and are stored as typed.
			string str = StringUtility.ZenkakuToHankaku(input);

			foreach (char c in str)
			{
				if (CheckShikibetsuMoji(char.ToUpper(c)) == false)
				{
					// Reports the first offending character and rejects the whole input.
					MessageBox.Show("使用できない文字があります。[" + c + "]", "識別情報入力");
					return string.Empty;
				}
			}

			return str;
		}

		public double FontSizeTSJ
		{
			get
			{
				return _fontSizeLarge;
			}
		}

		/// <summary>
		/// Accepts only the digits 0 to 9 and the letters A to Z.
		/// </summary>
		private bool CheckShikibetsuMoji(char c)
		{
			//１２文字の識別情報の文字
			List<char> list = new List<char>();
			list.Add('1');
			list.Add('2');
			list.Add('3');
			list.Add('4');
			list.Add('5');
			list.Add('6');
			list.Add('7');
			list.Add('8');
			list.Add('9');
			list.Add('0');
			list.Add('A');
			list.Add('B');
			list.Add('C');
			list.Add('D');
			list.Add('E');
			list.Add('F');
			list.Add('G');
			list.Add('H');
			list.Add('I');
			list.Add('J');
			list.Add('K');
			list.Add('L');
			list.Add('M');
			list.Add('N');
			list.Add('O');
			list.Add('P');
			list.Add('Q');
			list.Add('R');
			list.Add('S');
			list.Add('T');
			list.Add('U');
			list.Add('V');
			list.Add('W');
			list.Add('X');
			list.Add('Y');
			list.Add('Z');
			
			return list.Contains(c);
		}

		/// <summary>
		/// 識別情報入力文字列をセットし、情報を生成します
		/// </summary>
		private void SetSikibetuInputStr()
		{
			// With exactly 12 characters, the hash fields are reset, the algorithm name and the
			// SikibetuUtil.CompHashValue result are stored, and CreateToukiSikibetuEncrypt is
			// given the plain string. Fewer characters silently clear the hash and CryptSikibetu.
			// More than 12 characters warn first and then clear them.
			string s = _SikibetuInput1 + _SikibetuInput2 + _SikibetuInput3 + _SikibetuInput4;

			//文字数algorizmチェック
			if (s.Length == 12)
			{
				//ハッシュ関連を初期化
				_data.TSJHashAlgorizm = string.Empty;
				_data.TSJHashValue = string.Empty;

				_data.CryptSikibetu = string.Empty;

				//ハッシュを計算してデータを暗号化
				_data.TSJHashAlgorizm = "MD5";
				_data.TSJHashValue = SikibetuUtil.CompHashValue(s);

				_data.CreateToukiSikibetuEncrypt(s);
			}
			else
			{
				//文字数が１２を超える場合は警告、それ以外は不完全として処理
				if (s.Length > 12)
				{
					MessageBox.Show("識別情報が１２文字以上入力されています。", "識別情報入力");
				}

				//ハッシュ関連を初期化する
				_data.TSJHashAlgorizm = string.Empty;
				_data.TSJHashValue = string.Empty;
				_data.CryptSikibetu = string.Empty;
			}

			// Only the part properties are announced, not SikibetuInputStr.
			OnPropertyChanged("SikibetuInput1");
			OnPropertyChanged("SikibetuInput2");
			OnPropertyChanged("SikibetuInput3");
			OnPropertyChanged("SikibetuInput4");
		}

		/// <summary>
		/// 識別情報確認ボタン-表示用プロパティ
		/// </summary>
		public Visibility KakuninVisible
		{
			get
			{
                // KakuninVisible and UnKakuninVisible are always opposites, switched by IsCreated.
                if (_data.IsCreated)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
			}
		}

		/// <summary>
		/// 識別情報確認ボタン-非表示用＆Enable状態用プロパティ
		/// </summary>
		public Visibility UnKakuninVisible
		{
			get
			{
                if (_data.IsCreated)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
			}
		}

		#region 識別情報確認ボタン
		/// <summary>
		/// 甲区乙区ツールボタン
		/// </summary>
		public ICommand ShowKouOtuCommand
		{
			get
			{
				if (_ShowKouotuCommand == null)
				{
					_ShowKouotuCommand = new RelayCommand(ShowKouOtuExecuted);
				}
				return _ShowKouotuCommand;
			}
		}

		/// <summary>
		/// 甲区乙区ツール表示
		/// </summary>
		private void ShowKouOtuExecuted(object sender)
		{
			// Finds the matching property XML through LTKBTest and stops with a message when there
			// is none. On OK, the chosen history entry fills the receipt section, using 甲区 or 乙区
			// according to the list the entry came from.
			KouOtuDialog dlg = new KouOtuDialog();

			BukkenKouOtuToolVM vm = this.LTKBTest(dlg);

			if (vm == null)
			{
				MessageBox.Show("該当する物件情報がないため、ツールは表示できません。", "受付情報ツール", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				return;
			}

			dlg.DataContext = vm;

			dlg.ShowDialog();

			// DialogResult stays null when the window closes without a result. Only true
			// continues.
			if (dlg.DialogResult != null)
			{
				if (dlg.DialogResult.Value)
				{
					string s = "甲区";

					if (vm.IsSelectListByKouku == false)
					{
						s = "乙区";
					}

					// A history selection of any other type leaves the row unchanged.
					KouOtuRirekiVM rirkivm = vm.SelectedRireki as KouOtuRirekiVM;

					if (rirkivm == null)
					{
						return;
					}

					if (string.IsNullOrEmpty(rirkivm.UketukeBangou) == false)
					{
						this.UketukeYousiKubun = s;

						// Strips "第" and "号" after half-width conversion, so "第123号" becomes "123"
						// for the main number. The branch and same-rank fields are cleared.
						string toukibango = rirkivm.UketukeBangou;
						toukibango = StringUtility.ZenkakuToHankaku(toukibango);
						if (toukibango.Contains("第"))
						{
							toukibango = toukibango.Replace("第", "");
						}

						if (toukibango.Contains("号"))
						{
							toukibango = toukibango.Replace("号", "");
						}

						this.UketukeHonban = toukibango;
						this.UketukeEdaban = "";
						this.UketukeDoujuniHugou = "";
						this.UketukeJuniBangou = rirkivm.JuniBangou;

						OnPropertyChanged("UketukeYousiKubun");
						OnPropertyChanged("UketukeHonban");
						OnPropertyChanged("UketukeEdaban");
						OnPropertyChanged("UketukeDoujuniBangou");
						OnPropertyChanged("UketukeJuniBangou");
					}

					if (string.IsNullOrEmpty(rirkivm.UketukeNengappi) == false)
					{
						// BunkatuUketukeDate only fills the display parts, so SetUketukeDate is
						// needed to write the converted date back into the record.
						string dt = SikibetuUtil.WarekiToDateStr(rirkivm.UketukeNengappi);
						this.BunkatuUketukeDate(dt);

						this.SetUketukeDate();
					}
				}
			}

		}

		/// <summary>
		/// Scans the XML files directly under WorkPath\Bukken and takes the first one whose
		/// bukken/key node matches this row. When the stored kind is "不動産番号", hdobango is compared.
		/// Otherwise, 土地 needs type 土地 plus matching syozai and bango, and 建物 accepts type 建物 or 区分
		/// plus syozai and bango. Any other category matches nothing. It returns null when the
		/// folder is missing, nothing matches, or loading fails.
		/// </summary>
		private BukkenKouOtuToolVM LTKBTest(Window dlg)
		{
			string path = string.Empty;
			string workpath = Path.Combine(_data.WorkPath, "Bukken");

			if (Directory.Exists(workpath) == false)
			{
				return null;
			}

			var exFiles = Directory.GetFiles(workpath, "*.xml");
			XmlDocument doc;
			foreach (var exFile in exFiles)
			{
				doc = new XmlDocument();
				doc.Load(exFile);
				if (doc != null)
				{
					XmlNode node = doc.SelectSingleNode("bukken/key");
					if (node != null)
					{
						// Reads BukkenKind directly, not through SyozaiFBangouSelect, so an empty
						// kind takes the location branch.
						if (this._data.BukkenKind == "不動産番号")
						{
							if (SikibetuUtil.IsCompareStrInGaiji(this._data.HdoBangou, StringUtility.ZenkakuToHankaku(GetNodeValue(node, "hdobango"))))
							{
								path = exFile;
								break;
							}
						}
						else
						{
							string bukkenSyubetu = this._data.BukkenSyubetu;

							if (bukkenSyubetu == "土地")
							{
								if (SikibetuUtil.IsCompareStrInGaiji("土地", GetNodeValue(node, "type"))
									  && SikibetuUtil.IsCompareStrInGaiji(this._data.Syozai, GetNodeValue(node, "syozai"))
									  && SikibetuUtil.IsCompareStrInGaiji(this._data.Tiban, GetNodeValue(node, "bango")))
								{
									path = exFile;
									break;
								}
							}
							else if (bukkenSyubetu == "建物")
							{
								if (SikibetuUtil.IsCompareStrInGaiji("建物", GetNodeValue(node, "type")) ||
									 SikibetuUtil.IsCompareStrInGaiji("区分", GetNodeValue(node, "type")))
								{
									if (SikibetuUtil.IsCompareStrInGaiji(this._data.Syozai, GetNodeValue(node, "syozai"))
										  && SikibetuUtil.IsCompareStrInGaiji(this._data.Tiban, GetNodeValue(node, "bango")))
									{
										path = exFile;
										break;
									}
								}
							}
						}
					}
				}
			}


			if (string.IsNullOrEmpty(path) == false)
			{

				TkrBukkenData data = new TkrBukkenData();
				BukkenKouOtuToolVM vm = null;

                try
                {
                    // A load or construction failure yields null, which the caller reports as no
                    // matching property.
                    data.LoadBukkenXml(path);
                    vm = new BukkenKouOtuToolVM(dlg, data, _parent.GimusyaSimei);
                }
                catch
                {
                    vm = null;
                }
                return vm;
			}

			return null;
		}

		/// <summary>
		/// A missing child node makes SelectSingleNode return null. The resulting exception is
		/// caught and gives an empty string.
		/// </summary>
		private string GetNodeValue(XmlNode node, string xpath)
		{
			string s = string.Empty;

			try
			{
				s = node.SelectSingleNode(xpath).InnerText;
			}
			catch
			{
				s = string.Empty;
			}

			return s;
		}

		#endregion

		#region 識別情報ボタン
		/// <summary>
		/// 識別情報確認ボタン
		/// </summary>
		public ICommand ShowKakuninCommand
		{
			get
			{
				if (_ShowKakuninCommand == null)
				{
					_ShowKakuninCommand = new RelayCommand(ShowKakuninExecuted);
				}
				return _ShowKakuninCommand;
			}
		}

		/// <summary>
		/// 識別情報確認ダイアログ表示
		/// </summary>
		private void ShowKakuninExecuted(object sender)
		{
			// A created record can be checked only if it carries a hash value. It is then checked
			// through SikibetuKakuninVM against the record. An editable row uses
			// SikibetuKakuninMaeVM with this view model instead.
			if (this.IsEditable == false)
			{
				if (string.IsNullOrEmpty(this._data.TSJHashValue))
				{
					MessageBox.Show("本システムを用いて作成されたOfferformではないために、確認することはできません。",
						"登記情報提供様式作成",
						MessageBoxButton.OK,
						MessageBoxImage.Asterisk);
					return;
				}
				KakuninDialog dlg = new KakuninDialog();
				
				//編集不可データの場合は、複合化して比較します
				SikibetuKakuninVM vm = new SikibetuKakuninVM(dlg, _data);

				dlg.DataContext = vm;

				dlg.ShowDialog();
				return;
			}
			else
			{
				KakuninDialog dlg = new KakuninDialog();
				SikibetuKakuninMaeVM vm = new SikibetuKakuninMaeVM(dlg, this);

				dlg.DataContext = vm;

				dlg.ShowDialog();
			}
		}


		#endregion

		#region 同順位ボタン
		/// <summary>
		/// 同順位ボタン
		/// </summary>
		public ICommand DoujuniCommand
		{
			get
			{
				if (_DoujuniCommand == null)
				{
					_DoujuniCommand = new RelayCommand(DoujuniExecuted);
				}
				return _DoujuniCommand;
			}
		}

		/// <summary>
		/// 同順位選択ダイアログ表示
		/// </summary>
		private void DoujuniExecuted(object sender)
		{
			// The dialog opens with the current same-rank symbol, and it is replaced only on OK.
			DoujuniSentakuDialog dlg = new DoujuniSentakuDialog();
			DoujuniVM vm = new DoujuniVM(dlg, _data.UketukeDoujuniHugou);

			dlg.DataContext = vm;

			dlg.ShowDialog();

			if (dlg.DialogResult != null)
			{
				if (dlg.DialogResult.Value)
				{
					_data.UketukeDoujuniHugou = vm.InputValue;
					OnPropertyChanged("UketukeDoujuniHugou");
					OnPropertyChanged("UketukeDoujuniHugouStr");
				}
			}
		}


		#endregion

		#region 年月日ボタン
		/// <summary>
		/// 年月日ボタン
		/// </summary>
		public ICommand CalenderToolCommand
		{
			get
			{
				if (_CalenderToolCommand == null)
				{
					_CalenderToolCommand = new RelayCommand(CalenderToolExecuted);
				}
				return _CalenderToolCommand;
			}
		}

		/// <summary>
		/// 日付入力ダイアログ表示
		/// </summary>
		private void CalenderToolExecuted(object sender)
		{
			HidukeInputDialog dlg = new HidukeInputDialog();
			CalendarVM vm = new CalendarVM();
			vm.SetWindow(dlg);
			// The calendar always starts at today's date.
			vm.SetDate(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			dlg.DataContext = vm;

			dlg.ShowDialog();

			if (dlg.DialogResult != null)
			{
				if (dlg.DialogResult.Value)
				{
					// Builds yyyyMMdd; for example, 2019, 4 and 30 give "20190430". It is stored
					// in the record first and then split for display.
					_data.UketukeDate = vm.Year.ToString("0000") + vm.Month.ToString("00") + vm.Day.ToString("00");
					this.BunkatuUketukeDate(_data.UketukeDate);
				}
			}
		}


		#endregion

		#region 識別情報入力ダイアログ
		/// <summary>
		/// 識別情報入力ボタン
		/// </summary>
		public ICommand ShowShikibetsuInputCommand
		{
			get
			{
				if (_ShowShikibetsuInputCommand == null)
				{
					_ShowShikibetsuInputCommand = new RelayCommand(ShowShikibetsuInputExecuted);
				}
				return _ShowShikibetsuInputCommand;
			}
		}

		/// <summary>
		/// 識別情報入力ダイアログ表示
		/// </summary>
		private void ShowShikibetsuInputExecuted(object sender)
		{
			// The input dialog is offered only for editable rows.
			if (this.IsEditable == false)
			{
				return;
			}

			ShikibetsuInputDialog dlg = new ShikibetsuInputDialog();
			ShikibetsuInputVM vm = new ShikibetsuInputVM(dlg, this);

			dlg.DataContext = vm;

			dlg.ShowDialog();

			if (dlg.DialogResult != null)
			{
				if (dlg.DialogResult.Value)
				{
					// Clears all parts, then takes k full 3-character chunks and puts any
					// remainder into the next part before stopping. For example, "ABCDEFG" has k =
					// 2 and gives "ABC", "DEF" and "G". Twelve characters fill all four parts.
					// Characters past the twelfth are not stored. The chunks bypass
					// NormalizeShikibetsuMoji.
					this._SikibetuInput1 = _SikibetuInput2 = _SikibetuInput3 = _SikibetuInput4 = string.Empty;

					string str = vm.InputValue;
					int k = str.Length / 3;

					for (int i = 0; i < 4; i++)
					{
						string s = string.Empty;
						if (k > i)
						{
							s = str.Substring(i * 3, 3);
							SetSikibetuInputData(i, s);
						}
						else
						{
							s = str.Substring(i * 3);
							SetSikibetuInputData(i, s);
							break;
						}
					}

					this.SetSikibetuInputStr();

				}
			}
		}

		/// <summary>
		/// Maps indexes 0 to 3 to the four part fields. Any other index is ignored.
		/// </summary>
		private void SetSikibetuInputData(int number, string val)
		{
			switch (number)
			{
				case 0:
					this._SikibetuInput1 = val;
					break;
				case 1:
					this._SikibetuInput2 = val;
					break;
				case 2:
					this._SikibetuInput3 = val;
					break;
				case 3:
					this._SikibetuInput4 = val;
					break;
				default:
					break;
			}
		}
		#endregion

		#region コピーコマンド

		public ICommand CashCopyCommand
		{
			get
			{
				if (_CashCopyCommand == null)
				{
					_CashCopyCommand = new RelayCommand(CashCopyExecuted);
				}
				return _CashCopyCommand;
			}
		}

		/// <summary>
		/// コピー実行
		/// </summary>
		private void CashCopyExecuted(object sender)
		{
			// Places this row's record in the parent's CashData, where the paste command reads it.
			_parent.CashData = _data;
		}

		#endregion

		#region 貼付コマンド

		public ICommand CashPasteUketukeCommand
		{
			get
			{
				if (_CashPasteUketukeCommand == null)
				{
					_CashPasteUketukeCommand = new RelayCommand(CashPasteUketukeExecuted);
				}
				return _CashPasteUketukeCommand;
			}
		}

		/// <summary>
		/// 貼付実行
		/// </summary>
		private void CashPasteUketukeExecuted(object sender)
		{
			// Nothing happens when the cache is empty.
			TSJTeikyouData data = _parent.CashData;

			if (data == null)
			{
				return;
			}

			ReRegistUketukeInfo(data);
		}

		public ICommand CashPastePrevUketukeCommand
		{
			get
			{
				if (_CashPastePrevUketukeCommand == null)
				{
					_CashPastePrevUketukeCommand = new RelayCommand(CashPastePrevUketukeExecuted);
				}
				return _CashPastePrevUketukeCommand;
			}
		}

		/// <summary>
		/// 貼付実行
		/// </summary>
		private void CashPastePrevUketukeExecuted(object sender)
		{
			// The parent is given this row's 1-based number. A null result leaves the row
			// unchanged.
			TSJTeikyouData data = _parent.GetPrevCashData(this.GyouBangou);

			if (data == null)
			{
				return;
			}

			ReRegistUketukeInfo(data);
		}

		/// <summary>
		/// Copies only the seven receipt fields. Property and identification fields are untouched.
		/// The date is then split for display, which raises its own notifications.
		/// </summary>
		private void ReRegistUketukeInfo(TSJTeikyouData data)
		{
			_data.UketukeDate = data.UketukeDate;
			_data.UketukeDoujuniHugou = data.UketukeDoujuniHugou;
			_data.UketukeEdaban = data.UketukeEdaban; ;
			_data.UketukeHonban = data.UketukeHonban;
			_data.UketukeJuniBangou = data.UketukeJuniBangou;
			_data.UketukeKubun = data.UketukeKubun;
			_data.UketukeSyubetu = data.UketukeSyubetu;

			this.BunkatuUketukeDate(_data.UketukeDate);

			OnPropertyChanged("UketukeDoujuniHugouStr");
			OnPropertyChanged("UketukeEdaban");
			OnPropertyChanged("UketukeHonban");
			OnPropertyChanged("UketukeJuniBangou");
			OnPropertyChanged("UketukeYousiKubun");
			OnPropertyChanged("UketukeSelect");
		}

		#endregion

		#endregion

		#region 個別QR用コマンドコマンド

		public ICommand QRIndividualReaderCmd
		{
			get
			{
				if (_QRIndividualReaderCmd == null)
				{
					_QRIndividualReaderCmd = new RelayCommand(OnQRIndividualReader);
				}
				return _QRIndividualReaderCmd;
			}
		}

		private void OnQRIndividualReader(object par)
		{
			// Hands this row to the parent's QR command.
			_parent.QRIndividualReaderCmd.Execute(this);
		}

		public Visibility QRReaderVisibility
		{
			get { return _parent.QRReaderVisibility; }
		}

		#endregion

		#region ＱＲ一覧から貼り付ける

		public ICommand ReplaceByBoxSikibetuCmd
		{
			get
			{
				if (_ReplaceByBoxSikibetuCmd == null)
				{
					_ReplaceByBoxSikibetuCmd = new RelayCommand(OnReplaceByBoxSikibetuCmd);
				}
				return _ReplaceByBoxSikibetuCmd;
			}
		}

		/// <summary>
		/// Only the first non-null item of the tool's result is used. It replaces the receipt
		/// section and the identification string. The property number from the selection is applied
		/// only when Syozai and HdoBangou are both empty; in that case the category is cleared and
		/// the kind is set to 不動産番号. Exceptions, including an item of another type in the list, are
		/// swallowed.
		/// </summary>
		private void OnReplaceByBoxSikibetuCmd(object sender)
		{
			try
            {
                IList lst = _parent.ShowBoxSikibetuTool(false);

                if (lst != null)
				{
					foreach(SikibetuSelectVM selvm in lst)
					{
                        if (selvm != null)
                        {
                            ReRegistUketukeInfo(selvm.GetTeikyouData());

                            // Goes through the property setter, so the parts, hash and encryption
                            // are all recomputed.
                            this.SikibetuInputStr = selvm.TokiShikibetsuJoho;

                            //所在または不動産番号が入力済みである場合はそのまま終了
                            if (!string.IsNullOrEmpty(this.Syozai) || !string.IsNullOrEmpty(this.HdoBangou) || !string.IsNullOrEmpty(this.HdoBangou))
                            {
                                break;
                            }

                            //不動産番号として扱う
                            this.Syubetu = string.Empty;
                            this.SyozaiFBangouSelect = "不動産番号";
                            this.HdoBangou = selvm.HdoBangou;
                            break;
                        }
					}
				}
			}
			catch
			{ }
		}

		#endregion
	}
}
