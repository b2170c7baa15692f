namespace Legal.Tokinet.Exchanger.Shintaku
{
	/// <summary>
	/// 連携目録区分の定数を定義
	/// </summary>
	public enum RenkeiMokurokuKubun
	{
		/// <summary>
		/// 信託目録1
		/// </summary>
		ShintakuMokuroku = 1,
	}
}
