using Legal.Sikibetu.Kenrisya.Model;

namespace Legal.Sikibetu.Kenrisya.Model
{
	/// <summary>
	/// 対象者特定ファイルの属性情報を格納するクラス
	/// </summary>
	public class TSJTokuteiFileData
	{
		/// <summary>
		/// 申請者住所
		/// </summary>
		public string KenrisyaJuusyo = string.Empty;
		/// <summary>
		/// 申請者氏名
		/// </summary>
		public string KenrisyaSimei = string.Empty;
		/// <summary>
		/// 申請者生年月日
		/// </summary>
		public string KenrisyaBirthDate = string.Empty;
		/// <summary>
		/// 申請者識別情報
		/// </summary>
		public string KenrisyaSikibetu = string.Empty;

		public string ExtCreateDate = string.Empty;
		public string ExtFile = string.Empty;
		public string ModDate = string.Empty;

		/// <summary>
		/// 権利者情報を設定する
		/// </summary>
		/// <param name="sk"></param>
		public void DataSetSikibetuTeikyou(ISikibetuKenrisya sk)
		{
			// The source field is spelled KenrisyaJuusyo here, the target KeinrisyaJuusyo; both
			// hold the address.
			sk.KeinrisyaJuusyo = this.KenrisyaJuusyo;
			sk.KenrisyaBirthDate = this.KenrisyaBirthDate;
			sk.KenrisyaSimei = this.KenrisyaSimei;
		}

		/// <summary>
		/// Set by code outside this class; CreateResultSession only records the file when it is
		/// true.
		/// </summary>
		public bool IsCreated = false;
	}
}
