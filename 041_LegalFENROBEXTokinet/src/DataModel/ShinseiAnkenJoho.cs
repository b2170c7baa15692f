/*
 * Holds the records a case trace keeps for each stage: arrival, receipt, payment information,
 * notices, an official document with its signature check, and two completion flags. Each record
 * turns into a list of XML elements with GetXElementValues and is rebuilt from an element by
 * SetXElementValues. Classes derived from ShinseiAnkenTraceItem call the base method first, so the
 * base elements always come before their own and are restored first. The two collection classes
 * wrap each item in a named child element and read back only children with that name. Receipt
 * numbers are also formatted into display strings with full-width digits.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.FENROBEX.Tokinet.DataModel
{
	/// <summary>
	/// 到達通知情報クラス。
	/// </summary>
	public class ShinseiAnkenTotatsuJoho : ShinseiAnkenTraceItem
	{
		/// <summary>
		/// 到達日時
		/// </summary>
		public DateTime? TotatsuNichiji { get; set; }

		/// <summary>
		/// 到達通知ファイルのバイト配列
		/// </summary>
		public byte[] TotatsuTsuchi { get; set; }

		/// <summary>
		/// 受付結果
		/// </summary>
		public int UketsukeKekka { get; set; }

		#region XMLシリアライズ・デシリアライズ用メソッド

		/// <summary>
		/// ソース要素からオブジェクトを復元する。
		/// </summary>
		/// <param name="src"></param>
		public override void SetXElementValues(XElement src)
		{
			// The base fields are restored first. The explicit int conversion throws if the
			// UketsukeKekka element is missing or not an integer. TotatsuTsuchi is never read from
			// XML, so after loading, the file bytes exist only if set in memory.
			base.SetXElementValues(src);
			TotatsuNichiji = src.GetNullableDateTimeValue("TotatsuNichiji");
			UketsukeKekka = (int)(src.Element("UketsukeKekka"));
		}

		/// <summary>
		/// オブジェクトからシリアライズ用の要素配列を作る。
		/// </summary>
		/// <returns></returns>
		public override object[] GetXElementValues()
		{
			// A null TotatsuNichiji becomes an empty element. TotatsuTsuchi is not written, so its
			// bytes never go into the XML.
			List<object> lst = new List<object>(base.GetXElementValues());
			lst.Add(new XElement("TotatsuNichiji", this.TotatsuNichiji));
			lst.Add(new XElement("UketsukeKekka", this.UketsukeKekka));

			return (lst.ToArray());
		}

		#endregion

		#region 到達通知ファイル操作

		/// <summary>
		/// 到達通知ファイルがメモリ上にあるかどうか
		/// </summary>
		public bool HasTotatsuTsuchiOnMemory
		{
			get
			{
				// Both a null array and a zero-length array count as having no file content.
				if (this.TotatsuTsuchi == null || this.TotatsuTsuchi.Length < 1)
				{
					return (false);
				}
				else
				{
					return (true);
				}
			}
		}

		/// <summary>
		/// ファイルに保存する。
		/// </summary>
		/// <param name="fpath">保存先のファイルパス</param>
		public void SaveTotatsuTsuchiFileTo(string fpath)
		{
			// Throws before touching the disk, so an empty file is never written and an existing
			// file is never moved aside for nothing.
			if (!this.HasTotatsuTsuchiOnMemory)
			{
				throw (new Exception("到達通知ファイル内容が設定されていません"));
			}

			// 既存のファイルを移動
			if (System.IO.File.Exists(fpath))
			{
				// Searches for the first free backup name by adding "_bk" and a counter starting
				// at 1. For example, if out.dat and out.dat_bk1 already exist, out.dat is renamed
				// to out.dat_bk2. Any failure while searching or moving is swallowed, and the
				// write below then overwrites the existing file.
				try
				{
					String emvSavePath = String.Empty;
					int i = 1;
					while (true)
					{
						String tryPath = fpath + "_bk" + i;
						if (System.IO.File.Exists(tryPath) == false)
						{
							emvSavePath = tryPath;
							break;
						}
						i++;
					}

					System.IO.File.Move(fpath, emvSavePath);	// 従来のファイルを名称変更
				}
				catch
				{
				}
			}

			// WriteAllBytes creates the file or replaces its whole content.
			System.IO.File.WriteAllBytes(fpath, this.TotatsuTsuchi);	// 新規のファイルで上書き
		}

		#endregion
	}

	/// <summary>
	/// 受領情報クラス。
	/// </summary>
	public class ShinseiAnkenJuryoJoho : ShinseiAnkenTraceItem
	{
		/// <summary>
		/// 受領通知内容
		/// </summary>
		public string JuryoTsuchi { get; set; }

		/// <summary>
		/// These codes are the values expected in ShogyoHojinKubun. CreateUketsukeBangoString
		/// compares the kubun against the literals "1" and "2", which match the first two codes;
		/// any other value, including "9" or null, uses the plain format.
		/// </summary>
		public const string ShogyoHojinKubun_Shogyo = "1";
		public const string ShogyoHojinKubun_Hojin = "2";
		public const string ShogyoHojinKubun_Sonota = "9";
		/// <summary>
		/// 商業:1 法人:2 その他:9
		/// </summary>
		public string ShogyoHojinKubun { get; set; }

		#region 受付番号関連

		/// <summary>
		/// Only AddUketsukeBango and SetXElementValues add to this list. The UketsukeBangos
		/// property returns a copy of it, so changing that array does not change this object.
		/// </summary>
		private List<ShinseiAnkenUketsukeBango> _uketsukeBangos = new List<ShinseiAnkenUketsukeBango>();

		public ShinseiAnkenUketsukeBango[] UketsukeBangos
		{
			get { return (this._uketsukeBangos.ToArray()); }
		}

		/// <summary>
		/// A null number is skipped, so the list never holds null entries.
		/// </summary>
		public void AddUketsukeBango(ShinseiAnkenUketsukeBango uketsukeBango)
		{
			if (uketsukeBango != null)
			{
				this._uketsukeBangos.Add(uketsukeBango);
			}
		}

		/// <summary>
		/// Returns one display string per stored number, in the order they were added, all
		/// formatted with this object's ShogyoHojinKubun. A number with an empty Homban gives an
		/// empty string rather than being left out.
		/// </summary>
		public string[] GetUketsukeBangosString()
		{
			List<string> retVal = new List<string>();
			foreach (ShinseiAnkenUketsukeBango bango in this._uketsukeBangos)
			{
				string bangoStr = bango.GetUketsukeBangoString(this.ShogyoHojinKubun);
				retVal.Add(bangoStr);
			}
			return (retVal.ToArray());
		}

		#endregion 受付番号関連

		#region XMLシリアライズ・デシリアライズ用メソッド

		/// <summary>
		/// ソース要素からオブジェクトを復元する。
		/// </summary>
		/// <param name="src"></param>
		public override void SetXElementValues(XElement src)
		{
			// Read numbers are appended to the existing list without clearing it, so loading twice
			// into the same object duplicates them.
			base.SetXElementValues(src);
			this.JuryoTsuchi = src.GetStringValue("JuryoTsuchi");
			this.ShogyoHojinKubun = src.GetStringValue("ShogyoHojinKubun");
			// A missing UketsukeBangos container simply leaves the list unchanged.
			XElement bangos = src.Element("UketsukeBangos");
			if (bangos != null)
			{
				foreach (XElement bango in bangos.Elements("UketsukeBango"))
				{
					ShinseiAnkenUketsukeBango newBango = new ShinseiAnkenUketsukeBango();
					newBango.SetXElementValues(bango);
					this._uketsukeBangos.Add(newBango);
				}
			}
		}

		/// <summary>
		/// オブジェクトからシリアライズ用の要素配列を作る。
		/// </summary>
		/// <returns></returns>
		public override object[] GetXElementValues()
		{
			List<object> lst = new List<object>(base.GetXElementValues());
			lst.Add(new XElement("JuryoTsuchi", this.JuryoTsuchi));
			lst.Add(new XElement("ShogyoHojinKubun", this.ShogyoHojinKubun));
			// The container element is written only when there is at least one number. A list with
			// no numbers round-trips to a missing container, which SetXElementValues reads back as
			// an empty list.
			if (this._uketsukeBangos.Count > 0)
			{
				XElement bangos = new XElement("UketsukeBangos");
				foreach (ShinseiAnkenUketsukeBango bango in this._uketsukeBangos)
				{
					bangos.Add(new XElement("UketsukeBango", bango.GetXElementValues()));
				}
				lst.Add(bangos);
			}

			return (lst.ToArray());
		}

		#endregion
	}

	/// <summary>
	/// Holds the three string parts of one receipt number, with its own XML round trip. It does not
	/// derive from ShinseiAnkenTraceItem, so it has no base elements.
	/// </summary>
	public class ShinseiAnkenUketsukeBango
	{
		public string Edaban1 { get; set; }
		public string Edaban2 { get; set; }
		public string Homban { get; set; }

		/// <summary>
		/// Slot 0 takes Homban and slots 1 and 2 take the branch parts. The separator is the '‐'
		/// character, which is also in the trim set used in CreateUketsukeBangoString, so empty
		/// trailing slots can be cut off.
		/// </summary>
		private static readonly string HOJIN_FORMAT = "法人‐受付‐第{0}号‐{1}‐{2}";
		private static readonly string SHOGYO_FORMAT = "商業‐受付‐第{0}号‐{1}‐{2}";
		private static readonly string SONOTA_FORMAT = "第{0}号‐{1}‐{2}";

		/// <summary>
		/// Only the kubun comes from the caller; ShinseiAnkenJuryoJoho passes its own
		/// ShogyoHojinKubun.
		/// </summary>
		public string GetUketsukeBangoString(string kubun)
		{
			return CreateUketsukeBangoString(kubun, this.Homban, this.Edaban1, this.Edaban2);
		}

		/// <summary>
		/// Example: kubun "1", homban "000123", edaban1 "01", edaban2 empty. The parts become
		/// "123", "1" and "", which gives 商業‐受付‐第123号‐1‐. The trailing '‐' is trimmed, and the
		/// digits are then widened to 商業‐受付‐第１２３号‐１.
		/// </summary>
		private static string CreateUketsukeBangoString(
			string kubun, string homban, string edaban1, string edaban2)
		{
			string retVal = string.Empty;
			string hombanNum = string.Empty;
			string edaban1Num = string.Empty;
			string edaban2Str = string.Empty;

			// These are the characters treated as empty filler: half-width space, full-width space
			// and the separator '‐'.
			char[] SHIMERI = new char[] { ' ', '　', '‐' };

			// Without a Homban no number can be formed, so an empty string is returned instead of
			// a half-built format. An all-zero Homban such as "000" trims to an empty number part.
			if (!string.IsNullOrEmpty(homban))
			{
				hombanNum = homban.TrimStart('0');
			}
			else
			{
				return (string.Empty);
			}
			// An edaban2 made only of spaces and separators counts as absent, which leaves
			// edaban2Str empty.
			if (!string.IsNullOrEmpty(edaban2) &&
				!string.IsNullOrEmpty(edaban2.TrimStart(SHIMERI)))
			{
				edaban2Str = edaban2.TrimStart('0');
				// The length check covers an all-zero edaban2 such as "000", which trims to "".
				// Without it, IsDigit(str, 0) would throw. A part that starts with anything other
				// than a digit or an uppercase letter is put in full-width parentheses; for
				// example, "ア" becomes （ア）.
				if (edaban2Str.Length > 0 &&
					!char.IsDigit(edaban2Str, 0) &&
					!char.IsUpper(edaban2Str, 0))
				{
					edaban2Str = string.Format("（{0}）", edaban2Str);
				}
			}

			// "00" is kept only when a second branch follows, so the number reads ‐00‐x. Otherwise
			// an empty or "00" edaban1 becomes a space, which the final TrimEnd removes when
			// nothing follows it.
			if (!string.IsNullOrEmpty(edaban1) && !"00".Equals(edaban1))
			{
				edaban1Num = edaban1.TrimStart('0');
			}
			else if ("00".Equals(edaban1) && edaban2Str.Length > 0)
			{
				edaban1Num = "00";
			}
			else
			{
				edaban1Num = " ";
			}

			// The plain format puts edaban2Str in slot 1 and ignores edaban1. For example, homban
			// "45" with no edaban2 gives 第45号‐‐ followed by a space, which trims to 第４５号.
			if ("1".Equals(kubun))
			{
				retVal = string.Format(SHOGYO_FORMAT, hombanNum, edaban1Num, edaban2Str);
			}
			else if ("2".Equals(kubun))
			{
				retVal = string.Format(HOJIN_FORMAT, hombanNum, edaban1Num, edaban2Str);
			}
			else
			{
				retVal = string.Format(SONOTA_FORMAT, hombanNum, edaban2Str, " ");
			}

			// Trimming happens before the width conversion, and it removes every trailing space
			// and separator that empty parts left behind.
			return (ToZenkakuDigit(retVal.TrimEnd(SHIMERI)));
		}

		/// <summary>
		/// Only the ASCII digits 0 to 9 are replaced with their full-width forms. All other
		/// characters, including digits that are already full-width, stay as they are.
		/// </summary>
		private static string ToZenkakuDigit(string target)
		{
			string retVal = target;
			retVal = retVal.Replace('0', '０');
			retVal = retVal.Replace('1', '１');
			retVal = retVal.Replace('2', '２');
			retVal = retVal.Replace('3', '３');
			retVal = retVal.Replace('4', '４');
			retVal = retVal.Replace('5', '５');
			retVal = retVal.Replace('6', '６');
			retVal = retVal.Replace('7', '７');
			retVal = retVal.Replace('8', '８');
			retVal = retVal.Replace('9', '９');
			return retVal;
		}

		#region XMLシリアライズ・デシリアライズ用メソッド

		/// <summary>
		/// ソース要素からオブジェクトを復元する。
		/// </summary>
		/// <param name="src"></param>
		public void SetXElementValues(XElement src)
		{
			this.Edaban1 = src.GetStringValue("Edaban1");
			this.Edaban2 = src.GetStringValue("Edaban2");
			this.Homban = src.GetStringValue("Homban");
		}

		/// <summary>
		/// オブジェクトからシリアライズ用の要素配列を作る。
		/// </summary>
		/// <returns></returns>
		public object[] GetXElementValues()
		{
			// The element order here is the order in which a serialized number appears in the XML.
			object[] ret = 
			{
				 new XElement("Edaban1", this.Edaban1),
				 new XElement("Edaban2", this.Edaban2),
				 new XElement("Homban", this.Homban),
			};

			return (ret);
		}

		#endregion
	}

	/// <summary>
	/// 入力者情報検討結果
	/// </summary>
	public class ShinseiAnkenNofuJohoResponseCollection : List<ShinseiAnkenNofuJohoResponse>
	{
		#region XMLシリアライズ・デシリアライズ用メソッド

		/// <summary>
		/// ソース要素からオブジェクトを復元する。
		/// </summary>
		/// <param name="src"></param>
		public void SetXElementValues(XElement src)
		{
			// Only direct children whose local name is NofuJohoResponse are read, whatever their
			// namespace; other children are skipped. Items are appended to what the list already
			// holds.
			foreach (XElement child in src.Elements())
			{
				string localName = child.Name.LocalName;

				if (   localName.Equals("NofuJohoResponse")
					)
				{
					ShinseiAnkenNofuJohoResponse joho = new ShinseiAnkenNofuJohoResponse();
					joho.SetXElementValues(child);
					this.Add(joho);
				}
			}
		}

		/// <summary>
		/// オブジェクトからシリアライズ用の要素配列を作る。
		/// </summary>
		/// <returns></returns>
		public object[] GetXElementValues()
		{
			// Each item is wrapped in a NofuJohoResponse element, which is the name
			// SetXElementValues looks for. A caller must put these elements under a parent for
			// them to load back.
			List<object> lst = new List<object>();

			foreach (ShinseiAnkenNofuJohoResponse joho in this)
			{
				lst.Add(new XElement("NofuJohoResponse", joho.GetXElementValues()));
			}

			return (lst.ToArray());
		}

		#endregion
	}

	/// <summary>
	/// 入力者情報検討結果情報クラス。
	/// </summary>
	public class ShinseiAnkenNofuJohoResponse : ShinseiAnkenTraceItem
	{
		/// <summary>
		/// Only AddNofuJoho, which skips null, and SetXElementValues add to this list; GetNofuJohos
		/// returns a copy.
		/// </summary>
		private List<ShinseiAnkenNofuJoho> _items = new List<ShinseiAnkenNofuJoho>();

		/// <summary>
		/// ShinseiAnkenNofuJohoオブジェクトを追加する。
		/// </summary>
		/// <param name="joho"></param>
		public void AddNofuJoho(ShinseiAnkenNofuJoho joho)
		{
			if (joho != null)
			{
				_items.Add(joho);
			}
		}

		public int Count
		{
			get { return (this._items.Count); }
		}

		/// <summary>
		/// Reads by position with no bounds check of its own, so an index outside 0 to Count-1
		/// throws from the list.
		/// </summary>
		public ShinseiAnkenNofuJoho this[int idx]
		{
			get { return (_items[idx]); }
		}

		public ShinseiAnkenNofuJoho[] GetNofuJohos()
		{
			return (this._items.ToArray());
		}

		#region XMLシリアライズ・デシリアライズ用メソッド

		/// <summary>
		/// ソース要素からオブジェクトを復元する。
		/// </summary>
		/// <param name="src"></param>
		public override void SetXElementValues(XElement src)
		{
			// Child items are matched by the exact name ShinseiAnkenNofuJoho with no namespace.
			// They are appended after the base fields are restored, so loading twice duplicates
			// them.
			base.SetXElementValues(src);
			foreach (XElement child in src.Elements("ShinseiAnkenNofuJoho"))
			{
				ShinseiAnkenNofuJoho child2 = new ShinseiAnkenNofuJoho();
				child2.SetXElementValues(child);
				this._items.Add(child2);
			}
		}

		/// <summary>
		/// オブジェクトからシリアライズ用の要素配列を作る。
		/// </summary>
		/// <returns></returns>
		public override object[] GetXElementValues()
		{
			// Each item goes after the base elements, under the same ShinseiAnkenNofuJoho name
			// that SetXElementValues reads.
			List<object> lst = new List<object>(base.GetXElementValues());
			foreach (ShinseiAnkenNofuJoho joho2 in this._items)
			{
				lst.Add(new XElement("ShinseiAnkenNofuJoho", joho2.GetXElementValues()));
			}

			return (lst.ToArray());
		}

		#endregion
	}

	/// <summary>
	/// 入力者情報検討結果用
	/// </summary>
	public class ShinseiAnkenNofuJoho
	{
		/// <summary>
		/// 確認番号
		/// </summary>
		public string KakuninBango { get; set; }

		/// <summary>
		/// 納付番号
		/// </summary>
		public string NofuBango { get; set; }

		/// <summary>
		/// 納付金額
		/// </summary>
		public decimal? NofuGaku { get; set; }

		/// <summary>
		/// 納付情報発行日時
		/// </summary>
		public DateTime? NofuJohoHakkoNichiji { get; set; }

		/// <summary>
		/// 納付状況
		/// </summary>
		public int NofuJokyo { get; set; }

		/// <summary>
		/// 納付期間最終年月日
		/// </summary>
		public DateTime? NofuKikanSaishuNengappi { get; set; }

		/// <summary>
		/// 納付日時
		/// </summary>
		public DateTime? NofuNichiji { get; set; }

		/// <summary>
		/// 収納機関番号
		/// </summary>
		public string ShunoKikanBango { get; set; }

		#region XMLシリアライズ・デシリアライズ用メソッド

		/// <summary>
		/// ソース要素からオブジェクトを復元する。
		/// </summary>
		/// <param name="src"></param>
		public void SetXElementValues(XElement src)
		{
			this.KakuninBango = src.GetStringValue("KakuninBango");
			this.NofuBango = src.GetStringValue("NofuBango");
			this.NofuGaku = src.GetNullableDecimalValue("NofuGaku");
			this.NofuJohoHakkoNichiji = src.GetNullableDateTimeValue("NofuJohoHakkoNichiji");
			// NofuJokyo is the one field read with an explicit conversion, so a missing or
			// non-integer element throws, while the other fields go through the helper methods.
			this.NofuJokyo = (int)src.Element("NofuJokyo");
			this.NofuKikanSaishuNengappi = src.GetNullableDateTimeValue("NofuKikanSaishuNengappi");
			this.NofuNichiji = src.GetNullableDateTimeValue("NofuNichiji");
			this.ShunoKikanBango = src.GetStringValue("ShunoKikanBango");
		}

		/// <summary>
		/// オブジェクトからシリアライズ用の要素配列を作る。
		/// </summary>
		/// <returns></returns>
		public object[] GetXElementValues()
		{
			// Null nullable values are written as empty elements. NofuJokyo is always written,
			// which keeps the explicit conversion in SetXElementValues satisfied after a round
			// trip.
			object[] ret =
			{
				 new XElement("KakuninBango", this.KakuninBango),
				 new XElement("NofuBango", this.NofuBango),
				 new XElement("NofuGaku", this.NofuGaku),
				 new XElement("NofuJohoHakkoNichiji", this.NofuJohoHakkoNichiji),
				 new XElement("NofuJokyo", this.NofuJokyo),
				 new XElement("NofuKikanSaishuNengappi", this.NofuKikanSaishuNengappi),
				 new XElement("NofuNichiji", this.NofuNichiji),
				 new XElement("ShunoKikanBango", this.ShunoKikanBango),
			};

			return (ret);
		}

		#endregion
	}

	/// <summary>
	/// ShinseiAnkenOshirase のコレクションクラス
	/// </summary>
	public class ShinseiAnkenOshiraseCollection : List<ShinseiAnkenOshirase>
	{
		/// <summary>
		/// 補正通知があるかどうか
		/// </summary>
		/// <returns></returns>
		public bool HasHoseiTuchi()
		{
			// Returns at the first item whose OshiraseKubun is 2; an empty collection gives false.
			foreach (ShinseiAnkenOshirase oshirase in this)
			{
				if (oshirase.IsHoseiTuchi)
				{
					return (true);
				}
			}
			return (false);
		}

		/// <summary>
		/// 補正通知以外の通知があるかどうか
		/// </summary>
		/// <returns></returns>
		public bool HasOshirase()
		{
			// True when any item has an OshiraseKubun other than 2, including kubun 3 items; an
			// empty collection gives false.
			foreach (ShinseiAnkenOshirase oshirase in this)
			{
				if (!oshirase.IsHoseiTuchi)
				{
					return (true);
				}
			}
			return (false);
		}

		/// <summary>
		/// 補正通知を除くおしらせの件数。
		/// </summary>
		/// <returns></returns>
		public int GetOshiraseCountWithoutHosei()
		{
			// Counts the same items HasOshirase looks for, so this is greater than zero exactly
			// when HasOshirase is true.
			int retVal = 0;
			foreach (ShinseiAnkenOshirase oshirase in this)
			{
				if (!oshirase.IsHoseiTuchi)
				{
					retVal++;
				}
			}
			return (retVal);
		}

		/// <summary>
		/// おしらせ通番から、通知情報を取得する。
		/// </summary>
		/// <param name="oshiraseTsuban"></param>
		/// <returns></returns>
		public ShinseiAnkenOshirase GetOshiraseByTsuban(int oshiraseTsuban)
		{
			// A linear search that returns the first match, so with duplicate numbers the earlier
			// item wins; null means no item has that number.
			foreach (ShinseiAnkenOshirase oshirase in this)
			{
				if (oshirase.OshiraseTsuban == oshiraseTsuban)
				{
					return (oshirase);
				}
			}
			return (null);
		}

		#region XMLシリアライズ・デシリアライズ用メソッド

		/// <summary>
		/// ソース要素からオブジェクトを復元する。
		/// </summary>
		/// <param name="src"></param>
		public void SetXElementValues(XElement src)
		{
			// Only children whose local name is Oshirase are read; others are skipped, and items
			// are appended to the existing contents.
			foreach (XElement child in src.Elements())
			{
				string localName = child.Name.LocalName;

				if (   localName.Equals("Oshirase")		
					)
				{
					ShinseiAnkenOshirase joho = new ShinseiAnkenOshirase();
					joho.SetXElementValues(child);
					this.Add(joho);
				}
			}
		}

		/// <summary>
		/// オブジェクトからシリアライズ用の要素配列を作る。
		/// </summary>
		/// <returns></returns>
		public object[] GetXElementValues()
		{
			List<object> lst = new List<object>();

			foreach (ShinseiAnkenOshirase j in this)
			{
				lst.Add(new XElement("Oshirase", j.GetXElementValues()));
			}

			return (lst.ToArray());
		}

		#endregion
	}

	/// <summary>
	/// ShinseiAnkenOshirase
	/// </summary>
	public class ShinseiAnkenOshirase : ShinseiAnkenTraceItem
	{
		public const int Tsuban_Mishikkou = -100;

		/// <summary>
		/// おしらせ通番
		/// </summary>
		public int OshiraseTsuban { get; set; }

		/// <summary>
		/// おしらせ区分
		/// </summary>
		public int OshiraseKubun { get; set; }

		/// <summary>
		/// 補正通知かどうか
		/// </summary>
		public bool IsHoseiTuchi 
		{
			// True only for OshiraseKubun 2; every other value, including 3, counts as a regular
			// notice.
			get
			{
				if (this.OshiraseKubun != 2)
				{
					return (false);
				}
				else
				{
					return (true);
				}
			}
		}

		/// <summary>
		/// 未執行かどうか
		/// </summary>
		public bool IsMishikkou
		{
			// True only for OshiraseKubun 3. Such an item is still counted by HasOshirase and
			// GetOshiraseCountWithoutHosei.
			get
			{
				if (this.OshiraseKubun != 3)
				{
					return (false);
				}
				else
				{
					return (true);
				}
			}
		}

		/// <summary>
		/// おしらせ内容
		/// </summary>
		public string OshiraseNaiyo { get; set; }

		/// <summary>
		/// おしらせ日時
		/// </summary>
		public DateTime? OshiraseNichiji { get; set; }

		/// <summary>
		/// 添付ファイル有無
		/// </summary>
		public bool TempuFileUmu { get; set; }

		#region XMLシリアライズ・デシリアライズ用メソッド

		/// <summary>
		/// ソース要素からオブジェクトを復元する。
		/// </summary>
		/// <param name="src"></param>
		public override void SetXElementValues(XElement src)
		{
			// OshiraseTsuban, OshiraseKubun and TempuFileUmu use explicit conversions, so each
			// must be present and well formed or loading throws. GetXElementValues always writes
			// all three.
			base.SetXElementValues(src);
			this.OshiraseTsuban = (int)src.Element("OshiraseTsuban");
			this.OshiraseKubun = (int)src.Element("OshiraseKubun");
			this.OshiraseNaiyo = src.GetStringValue("OshiraseNaiyo");
			this.OshiraseNichiji = src.GetNullableDateTimeValue("OshiraseNichiji");
			this.TempuFileUmu = (bool)src.Element("TempuFileUmu");
		}

		/// <summary>
		/// オブジェクトからシリアライズ用の要素配列を作る。
		/// </summary>
		/// <returns></returns>
		public override object[] GetXElementValues()
		{
			// A null OshiraseNaiyo or OshiraseNichiji becomes an empty element.
			List<object> lst = new List<object>(base.GetXElementValues());
			lst.Add(new XElement("OshiraseTsuban", this.OshiraseTsuban));
			lst.Add(new XElement("OshiraseKubun", this.OshiraseKubun));
			lst.Add(new XElement("OshiraseNaiyo", this.OshiraseNaiyo));
			lst.Add(new XElement("OshiraseNichiji", this.OshiraseNichiji));
			lst.Add(new XElement("TempuFileUmu", this.TempuFileUmu));

			return (lst.ToArray());
		}

		#endregion
	}

	/// <summary>
	/// Holds an optional data set collection and an optional signature check result; each is
	/// written and read only when present.
	/// </summary>
	public class ShinseiAnkenKobunsho : ShinseiAnkenTraceItem
	{
		/// <summary>
		/// 検証対象となった格納データセット情報 List(DataSetInformation)
		/// </summary>
		public KobunshoDataSetInfoCollection DataSetInformations { get; set; }

		/// <summary>
		/// 電子署名検証結果
		/// </summary>
		public KobunshoVerifyResult VerifyResult { get; set; }

		#region XMLシリアライズ・デシリアライズ用メソッド

		/// <summary>
		/// ソース要素からオブジェクトを復元する。
		/// </summary>
		/// <param name="src"></param>
		public override void SetXElementValues(XElement src)
		{
			base.SetXElementValues(src);
			// A missing element leaves the property at its current value rather than resetting it
			// to null.
			XElement dataSetInfo = src.Element("DataSetInformations");
			if (dataSetInfo != null) 
			{
				this.DataSetInformations = new KobunshoDataSetInfoCollection();
				this.DataSetInformations.SetXElementValues(dataSetInfo);
			}
			XElement verifyRes = src.Element("VerifyResult");
			if (verifyRes != null)
			{
				this.VerifyResult = new KobunshoVerifyResult();
				this.VerifyResult.SetXElementValues(verifyRes);
			}
		}

		/// <summary>
		/// オブジェクトからシリアライズ用の要素配列を作る。
		/// </summary>
		/// <returns></returns>
		public override object[] GetXElementValues()
		{
			List<object> lst = new List<object>(base.GetXElementValues());

			// A null part produces no element, which reads back as the property left untouched.
			if (this.DataSetInformations != null)
			{
				lst.Add(new XElement("DataSetInformations", this.DataSetInformations.GetXElementValues()));
			}
			if (this.VerifyResult != null)
			{
				lst.Add(new XElement("VerifyResult", this.VerifyResult.GetXElementValues()));
			}
			return (lst.ToArray());
		}

		#endregion
	}

	/// <summary>
	/// 手続き終了フラグ
	/// </summary>
	public class ShinseiAnkenTetsuzukiComplete : ShinseiAnkenTraceItem
	{
		/// <summary>
		/// 最終更新日時
		/// </summary>
		public DateTime? SaishuKoshinNichiji { get; set; }

		/// <summary>
		/// 完了したかどうか
		/// </summary>
		public bool Status { get; set; }

		#region XMLシリアライズ・デシリアライズ用メソッド

		/// <summary>
		/// ソース要素からオブジェクトを復元する。
		/// </summary>
		/// <param name="src"></param>
		public override void SetXElementValues(XElement src)
		{
			// Status is required; a missing or non-boolean Status element makes the explicit
			// conversion throw.
			base.SetXElementValues(src);
			this.SaishuKoshinNichiji = src.GetNullableDateTimeValue("SaishuKoshinNichiji");
			this.Status = (bool)src.Element("Status");
		}

		/// <summary>
		/// オブジェクトからシリアライズ用の要素配列を作る。
		/// </summary>
		/// <returns></returns>
		public override object[] GetXElementValues()
		{
			// Status is always written, so output from this method loads back without that
			// exception.
			List<object> lst = new List<object>(base.GetXElementValues());
			lst.Add(new XElement("SaishuKoshinNichiji", this.SaishuKoshinNichiji));
			lst.Add(new XElement("Status", this.Status));
			return (lst.ToArray());
		}

		#endregion
	}

	/// <summary>
	/// 未執行チェック処理終了フラグ
	/// </summary>
	public class ShinseiAnkenMishikkouComplete : ShinseiAnkenTraceItem
	{
		/// <summary>
		/// 最終更新日時
		/// </summary>
		public DateTime? SaishuKoshinNichiji { get; set; }

		/// <summary>
		/// 完了したかどうか
		/// </summary>
		public bool Status { get; set; }

		#region XMLシリアライズ・デシリアライズ用メソッド

		/// <summary>
		/// ソース要素からオブジェクトを復元する。
		/// </summary>
		/// <param name="src"></param>
		public override void SetXElementValues(XElement src)
		{
			// Same layout as ShinseiAnkenTetsuzukiComplete: Status is required, while a missing
			// date becomes null through the helper.
			base.SetXElementValues(src);
			this.SaishuKoshinNichiji = src.GetNullableDateTimeValue("SaishuKoshinNichiji");
			this.Status = (bool)src.Element("Status");
		}

		/// <summary>
		/// オブジェクトからシリアライズ用の要素配列を作る。
		/// </summary>
		/// <returns></returns>
		public override object[] GetXElementValues()
		{
			// The element names match the ones read in SetXElementValues, so a round trip restores
			// both fields.
			List<object> lst = new List<object>(base.GetXElementValues());
			lst.Add(new XElement("SaishuKoshinNichiji", this.SaishuKoshinNichiji));
			lst.Add(new XElement("Status", this.Status));
			return (lst.ToArray());
		}

		#endregion
	}
}
