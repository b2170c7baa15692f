namespace Legal.Tokinet.Exchanger.Shintaku
{
	/// <summary>
	/// 名称：連携登記識別情報関係様式管理番号を表す列挙型定義
	/// </summary>
	public enum RenkeiTokiShikibetsuJohoKankeiYoshikiKanriBango
	{
		/// <summary>
		/// 既定値0
		/// </summary>
		Default = 0,
	}
}
