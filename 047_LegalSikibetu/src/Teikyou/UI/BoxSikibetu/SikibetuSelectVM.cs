/*
 * Exposes one TSJTeikyouData record as display strings for the selection list. Most properties
 * pass a field straight through. FormatTokiShikibetsuJoho splits the ID into four dashed groups,
 * and SikibetuInfo builds the reception description, converting the reception date into the
 * Japanese era calendar.
 */
using System.Globalization;
using Legal.Sikibetu.Teikyou.Model;
using System;

namespace Legal.Sikibetu.Teikyou.UI.BoxSikibetu
{
	public class SikibetuSelectVM
	{
		private TSJTeikyouData _data;

		public SikibetuSelectVM(TSJTeikyouData data)
		{
			_data = data;
		}

		public TSJTeikyouData GetTeikyouData()
		{
			return _data;
		}

		/// <summary>
		/// 不動産番号
		/// </summary>
		public string HdoBangou
		{
			get { return _data.HdoBangou; }
		}

		/// <summary>
		/// 登記情報提供連携IDを編集したもの
		/// </summary>
		public string TokiShikibetsuJoho
		{
			get { return _data.InitializedTokiShikibetsuJoho; }
		}

        /// <summary>
        /// 登記情報提供連携IDを編集したもの(20130312)
        /// </summary>
        public string FormatTokiShikibetsuJoho
        {
            get {
                string str = this.TokiShikibetsuJoho;
                if (!string.IsNullOrEmpty(str))
                {
                    // Padding with twelve asterisks guarantees at least twelve characters for the
                    // substrings. For example, "12345" becomes "123-45*-***-***"; anything past
                    // twelve characters is dropped.
                    str = str + "************";
                    str = str.Substring(0, 3) + "-" + str.Substring(3, 3) + "-" + str.Substring(6, 3)+ "-" + str.Substring(9, 3);
                }

                return str; 
            }
        }
		/// <summary>
		/// 受付区分
		/// </summary>
		public string UketukeKubun
		{
			get { return _data.UketukeKubun; }
		}

		/// <summary>
		/// 受付種別
		/// </summary>
		public string UketukeSyubetu
		{
			get { return _data.UketukeSyubetu; }
		}

		/// <summary>
		/// 受付・受付年月日～同順番号
		/// </summary>
		public string SikibetuInfo
		{
			get
			{
				//受付種別が順位番号の場合、
				//6.受付情報「順位番号～同順番号」
				if (this.UketukeSyubetu == "順位番号" )
					return _data.UketukeJuniBangou + _data.UketukeDoujuniHugou;

				//上記以外の受付情報に関する事項で特定した場合
				//受付・受付年月日～同順番号
				string ret = toWareki(_data.UketukeDate);
				// Without a main number, only the era date is returned. For example, honban "123"
				// with edaban "4" appends 第123-4号 followed by the same-order mark.
				if (!string.IsNullOrEmpty(_data.UketukeHonban))
				{
					ret = ret + "第" + _data.UketukeHonban;
					if (!string.IsNullOrEmpty(_data.UketukeEdaban))
						ret = ret + "-" + _data.UketukeEdaban;
					ret = ret + "号";
					ret = ret + _data.UketukeDoujuniHugou;
				}
				return ret;
			}
		}

		/// <summary>
		/// Expects yyyyMMdd. For example, "20130312" gives the era name followed by 25年3月12日. A
		/// null, short or non-numeric input, or an invalid date, throws inside the try and gives an
		/// empty string.
		/// </summary>
		private string toWareki(string datestr)
		{
			try
			{
				DateTime date = new DateTime(int.Parse(datestr.Substring(0,4)), int.Parse(datestr.Substring(4,2)), int.Parse(datestr.Substring(6,2)));
				CultureInfo ci = new CultureInfo("ja-JP", true);
				JapaneseCalendar jcal = new JapaneseCalendar();
				ci.DateTimeFormat.Calendar = jcal;
				// 和暦を表示する
				string ret = string.Empty;
				ret += date.ToString("gg", ci);
				ret += date.ToString("%y", ci) + "年";
				// Month and day are taken without ci. Under the Japanese calendar they equal the
				// Gregorian ones; only era and year need ci.
				ret += date.ToString("%M") + "月";
				ret += date.ToString("%d") + "日";
				return ret;
			}
			catch {}
			return string.Empty;
		}


		/// <summary>
		/// 名義人氏名理解国記
		/// </summary>
		public string MeigininName
		{
			get {return _data.MeigininName; }
		}

		/// <summary>
		/// 所在
		/// </summary>
		public string Syozai
		{
			get { return _data.Syozai; }
		}

		/// <summary>
		/// 地番
		/// </summary>
		public string Tiban
		{
			get { return _data.Tiban; }
		}
	}
}
