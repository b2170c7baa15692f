namespace Legal.G2Bridge.LTokinetSubmit
{
	/// <summary>
	/// STAND-IN for the vendor's version-up (topics) service, which is not part of this project
	/// and cannot be reached here. CheckVupDownload asks it whether a newer version has been
	/// published for download; with no service it learns nothing, leaves info as it is and
	/// returns false, so no version-up is reported.
	/// </summary>
	public class SolronorTopicsService
	{
		private static readonly SolronorTopicsService _instance = new SolronorTopicsService();

		public static SolronorTopicsService Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// バージョンアップ版のダウンロード情報を取得します。取得できた時 true。
		/// </summary>
		public bool CheckVupDownload(ref SolronorVupDownloadInfo info)
		{
			return false;
		}
	}
}
