namespace Legal.Tokinet.Exchanger.Shintaku
{
	/// <summary>
	/// 連携署名有無を表す列挙型定義
	/// </summary>
	public enum RenkeiShomeiUmu
	{
		/// <summary>
		/// 無:0
		/// </summary>
		None = 0,

		/// <summary>
		/// 有:1
		/// </summary>
		Signed = 1,
	}


}
