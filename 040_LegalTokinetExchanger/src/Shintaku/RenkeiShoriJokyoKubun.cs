namespace Legal.Tokinet.Exchanger.Shintaku
{
	/// <summary>
	/// 正本データを連携する場合の処理状況を表す定数を定義
	/// </summary>
	public enum RenkeiShoriJokyoKubun
	{
		/// <summary>
		/// 作成済:2
		/// </summary>
		SakuseiZumi = 2,

		/// <summary>
		/// 添付済:4
		/// </summary>
		TempuZumi = 4,
	}
}
