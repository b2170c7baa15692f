using Legal.Sikibetu.Kenrisya.Model;

namespace Legal.Sikibetu.KeyPair
{
	/// <summary>
	/// 鍵情報を格納するコンテキストクラス
	/// </summary>
	public class KeyPairCtx
	{
		/// <summary>
		/// 公開鍵
		/// </summary>
		public string PublicKey = string.Empty;

		/// <summary>
		/// 秘密鍵
		/// </summary>
		public string PrivateKey = string.Empty;

		/// <summary>
		/// 申請者氏名
		/// </summary>
		public string SinseisyaSimei = string.Empty;

		/// <summary>
		/// 申請者現住所
		/// </summary>
		public string SinseisyaJuusyo = string.Empty;

		/// <summary>
		/// 統合受付番号
		/// </summary>
		public string DocsetID = string.Empty;
	}
}
