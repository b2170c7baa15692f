using JalsaLia.UI.Core.Util;

namespace Legal.TJBView.Syougyou
{
	/// <summary>
	/// 名簿番号の情報
	/// </summary>
	public class MeiboDataVM : VMBase
	{
		/// <summary>
		/// 登記所
		/// </summary>
		public string Toukisyo { get; set; }
		/// <summary>
		/// 名簿種類
		/// </summary>
		public string MeiboType { get; set; }
		/// <summary>
		/// 商号
		/// </summary>
		public string Syougou { get; set; }
		/// <summary>
		/// 本店
		/// </summary>
		public string Honten { get; set; }
	}
}
