namespace Legal.G2Bridge.LTokinetSubmit
{
	/// <summary>
	/// バージョンアップ版ダウンロード情報 (SolronorTopicsService.CheckVupDownload)
	/// </summary>
	public class SolronorVupDownloadInfo
	{
		/// <summary>
		/// 古いバージョンからの送信を止めるか
		/// </summary>
		public bool IsSubmitCheck { get; set; }
	}
}
