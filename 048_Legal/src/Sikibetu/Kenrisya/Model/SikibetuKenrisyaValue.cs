/*
 * Holds a rights holder's address, name and birth date. Load fills them from a claimform or
 * rightspecific XML, chosen by a case-insensitive substring of the path, and the parsed data
 * copies its fields in through DataSetSikibetuTeikyou.
 */
using System;
using System.Linq;
using Legal.Sikibetu.Kenrisya.Model;
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.Kenrisya.Model
{
	public class SikibetuKenrisyaValue : ISikibetuKenrisya
	{
		/// <summary>住所</summary>
		public string KeinrisyaJuusyo { get; set; }
		/// <summary>氏名</summary>
		public string KenrisyaSimei { get; set; }
		/// <summary>生年月日</summary>
		public string KenrisyaBirthDate { get; set; }

		/// <summary>
		/// 届出または通知から権利者情報をセットする。
		/// </summary>
		/// <param name="filepath"></param>
		public void Load(string filepath)
		{
			string st = filepath.ToLower();

			// claimform is tested first, and a path matching neither substring leaves the
			// properties unchanged.
			if (st.Contains("claimform"))
			{
				TSJTodokedeData tdd = SikibetuUtil.LoadClaimform(filepath);

				tdd.DataSetSikibetuTeikyou(this);
			}
			else if (st.Contains("rightspecific"))
			{
				TSJTokuteiFileData ttfd = SikibetuUtil.LoadRightspecific(filepath);

				ttfd.DataSetSikibetuTeikyou(this);
			}
		}
	}
}
