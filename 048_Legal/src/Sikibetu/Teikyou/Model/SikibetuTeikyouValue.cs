/*
 * Holds an offer form's purpose, obligor details, property location and reception number fields.
 * Load parses the file with SikibetuUtil.LoadOfferform and lets the parsed TSJTeikyouData copy its
 * values in through DataSetSikibetuTeikyou, and Clone returns a copy.
 */
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.Teikyou.Model
{
	public class SikibetuTeikyouValue : ISikibetuTeikyou
	{
		/// <summary>目的</summary>
		public string Mokuteki { get; set; }
		/// <summary>氏名</summary>
		public string GimusyaSimei { get; set; }
		/// <summary>住所</summary>
		public string GimusyaJuusyo { get; set; }
		/// <summary>生年月日</summary>
		public string GimusyaBirthDate { get; set; }

		/// <summary>権利者要約</summary>
		public string KenrisyaSummaryStr { get; set; }
		
		/// <summary>不動産ライブラリの資産タイプに対応する区分</summary>
		public string BukkenSyubetu { get; set; }
		/// <summary>物件種別-指定3(種別)の略称</summary>
		public string BukkenKind { get; set; }

		/// <summary>指定4(所在等)に所在番地情報を表示する</summary>
		public string Syozai { get; set; }
		/// <summary>指定5(地番)に所在地番情報を表示する</summary>
		public string Tiban { get; set; }
		/// <summary>指定6(家屋番号)に家屋番号情報を表示する</summary>
		public string HdoBangou { get; set; }

		/// <summary>受付番号-受付区分</summary>
		public string UketukeKubun { get; set; }
		/// <summary>受付番号-受付種別</summary>
		public string UketukeSyubetu { get; set; }
		/// <summary>受付番号-本番</summary>
		public string UketukeHonban { get; set; }
		/// <summary>受付番号-枝番</summary>
		public string UketukeEdaban { get; set; }
		/// <summary>受付番号-同順位番号区分</summary>
		public string UketukeDoujuniHugou { get; set; }
		/// <summary>受付番号-順位番号</summary>
		public string UketukeJuniBangou{ get; set; }

		/// <summary>受付年月日</summary>
		public string UketukeDate { get; set; }

		/// <summary>作成年月日</summary>
		public string SakuseiDate { get; set; }

		/// <summary>
		/// 申請情報を設定する
		/// </summary>
		public void Load(string filepath)
		{
			TSJTeikyouData tt = new TSJTeikyouData();

			tt = SikibetuUtil.LoadOfferform(filepath);

			// Only what DataSetSikibetuTeikyou assigns changes; other properties keep their
			// earlier values, so reusing one instance for a second file can leave data from the
			// first.
			tt.DataSetSikibetuTeikyou(this);
		}

		public SikibetuTeikyouValue Clone()
		{ 
			// MemberwiseClone copies each property value, and all of them are immutable strings,
			// so changing a property on the clone never affects the original.
			return MemberwiseClone() as SikibetuTeikyouValue;
		}
	}
}
