using System.Windows;
using Legal.Sikibetu.Util;

namespace Legal.Sikibetu.Viewer
{
	/// <summary>
	/// 起動用クラス（識別情報ファイルの閲覧）
	/// </summary>
	public class LTSViewerAppCtx : LTSikibetuAppCtx
	{
		/// <summary>
		/// アプリケーションウィンドウ
		/// </summary>
		public override Window MainWindow
		{
			// No window of its own: DoExec opens the viewer that fits the file, modally.
			get { return null; }
		}

		private long _RetValue;
		/// <summary>
		/// 戻り値（0: 表示した、-1: 識別情報のファイルではない）
		/// </summary>
		public override long ReturnValue
		{
			get { return _RetValue; }
		}

		private string _SessionPath = string.Empty;
		/// <summary>
		/// 閲覧するファイルのパス
		/// </summary>
		public override string SessionPath
		{
			get { return _SessionPath; }
			set { _SessionPath = value; }
		}

		/// <summary>
		/// 実行処理
		/// </summary>
		public override void DoExec()
		{
			_RetValue = SikibetuUtility.View(_SessionPath);
		}
	}
}
