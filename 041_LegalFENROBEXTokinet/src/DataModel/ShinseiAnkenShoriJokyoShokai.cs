/*
 * Holds one ShoriJokyoShokai result, converts it to and from XML, and gives it value equality.
 * SetXElementValues reads the base ActionDate and then six fields, and GetXElementValues writes
 * them back in a fixed order after the base elements. Equals treats a null string and an empty
 * string as the same, and treats two null dates as the same. GetHashCode skips null or empty
 * strings and null dates, so objects that compare equal also hash alike.
 */
using System;
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.FENROBEX.Tokinet.DataModel {
	/// <summary>
	/// 処理状況照会の結果です。
	/// </summary>
	public class ShinseiAnkenShoriJokyoShokai :
		ShinseiAnkenTraceItem, IEquatable<ShinseiAnkenShoriJokyoShokai> {
		public string NofuJokyo { get; set; }
		public DateTime? SaishuKoshinNichiji { get; set; }
		public string ShinseiBango { get; set; }
		public int ShoriJokyo { get; set; }
		public int Tsusu { get; set; }
		public DateTime? UketsukeNengappi { get; set; }
		
		public override void SetXElementValues(XElement src) {
			base.SetXElementValues(src);
			// NofuJokyo and ShinseiBango go through .Value directly, so a missing element throws a
			// NullReferenceException. Tsusu and the two dates are read through helper extensions
			// instead, and Tsusu is given 0 as its default.
			NofuJokyo = src.Element("NofuJokyo").Value;
			SaishuKoshinNichiji = src.GetNullableDateTimeValue("SaishuKoshinNichiji");
			ShinseiBango = src.Element("ShinseiBango").Value;
			// The explicit int cast throws if ShoriJokyo is absent or its text is not an integer.
			ShoriJokyo = (int)src.Element("ShoriJokyo");
			Tsusu = src.GetInt32Value("Tsusu", 0);
			UketsukeNengappi = src.GetNullableDateTimeValue("UketsukeNengappi");
		}
		public override object[] GetXElementValues() {
			var values = new System.Collections.Generic.List<object>(base.GetXElementValues());
			values.Add(new XElement("NofuJokyo", NofuJokyo));
			// A null date passed as content adds nothing, so the element is written empty rather
			// than left out.
			values.Add(new XElement("SaishuKoshinNichiji", SaishuKoshinNichiji));
			values.Add(new XElement("ShinseiBango", ShinseiBango));
			values.Add(new XElement("ShoriJokyo", ShoriJokyo));
			values.Add(new XElement("Tsusu", Tsusu));
			values.Add(new XElement("UketsukeNengappi", UketsukeNengappi));
			return values.ToArray();
		}

		/// <summary>
		/// Null and empty strings count as equal, so Eq(null, "") is true. Eq("A", null) is false,
		/// and Eq("A", "A") is true through ordinal Equals.
		/// </summary>
		private bool Eq(string val1, string val2) {
			if (string.IsNullOrEmpty(val1) && string.IsNullOrEmpty(val2)) {
				return true;
			}
			if (string.IsNullOrEmpty(val1) == false && string.IsNullOrEmpty(val2) == false) {
				if (val1.Equals(val2)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Both null gives true and exactly one null gives false. Otherwise the underlying DateTime
		/// values are compared, which looks at ticks only, not at Kind.
		/// </summary>
		private bool Eq(DateTime? val1, DateTime? val2) {
			if (val1 == null && val2 == null) {
				return true;
			}
			if (val1 != null && val2 != null) {
				if (val1.Equals(val2)) {
					return true;
				}
			}
			return false;
		}

		#region IEquatable<処理状況照会> メンバ

		/// <summary>
		/// The two ints are checked first because they are cheap, then the strings and dates
		/// through the Eq helpers. The inherited ActionDate is not compared, so two results with
		/// the same content but recorded at different times are equal.
		/// </summary>
		public bool Equals(ShinseiAnkenShoriJokyoShokai other) {
			if (other == null) {
				return false;
			}
			if (this.ShoriJokyo != other.ShoriJokyo) {
				return false;
			}
			if (this.Tsusu != other.Tsusu) {
				return false;
			}
			if (!Eq(NofuJokyo, other.NofuJokyo)) {
				return false;
			}
			if (!Eq(SaishuKoshinNichiji, other.SaishuKoshinNichiji)) {
				return false;
			}
			if (!Eq(ShinseiBango, other.ShinseiBango)) {
				return false;
			}
			if (!Eq(UketsukeNengappi, other.UketsukeNengappi)) {
				return false;
			}
			return true;
		}

		#endregion

		public override bool Equals(object obj) {
			var other = obj as ShinseiAnkenShoriJokyoShokai;
			// Returns false for null and for any object that is not this type or a subclass of it.
			return other != null && Equals(other);
		}

		/// <summary>
		/// Combines the field hashes with XOR. For example, ShoriJokyo 3 and Tsusu 3 give 3 ^ 3 = 0
		/// before the strings are mixed in. Empty strings are skipped just as Eq equates them with
		/// null, which keeps the hash consistent with Equals.
		/// </summary>
		public override int GetHashCode() {
			int hashCode;
			hashCode = ShoriJokyo.GetHashCode();
			hashCode ^= Tsusu.GetHashCode();
			if (!string.IsNullOrEmpty(NofuJokyo)) {
				hashCode ^= NofuJokyo.GetHashCode();
			}
			if (!string.IsNullOrEmpty(ShinseiBango)) {
				hashCode ^= ShinseiBango.GetHashCode();
			}
			if (SaishuKoshinNichiji != null) {
				hashCode ^= SaishuKoshinNichiji.Value.GetHashCode();
			}
			if (UketsukeNengappi != null) {
				hashCode ^= UketsukeNengappi.Value.GetHashCode();
			}
			return hashCode;
		}
	}
}
