namespace Legal.Tokinet.Exchanger.Shintaku
{
	/// <summary>
	/// 名称：連携添付区分を表す列挙型定義
	/// </summary>
	public enum RenkeiTempuKubun
	{
		/// <summary>
		/// 外字:6
		/// </summary>
		Gaiji = 6,

	}
}
