/*
 * Runs the registry-data import without a window. MainWindow is always null and ReturnValue always
 * 0, so the application calls DoExec. DoExec hands the session path and the DocsetID, both set
 * beforehand by LTSikibetuApp, to ImportCtx.Init and then runs Import.
 */
using System.Windows;
using Legal.Sikibetu.ExportData.Model;

namespace Legal.Sikibetu.ExportData
{
	/// <summary>
	/// 起動用クラス
	/// </summary>
	public class LTSImportAppCtx : LTSikibetuAppCtx
	{
		/// <summary>
		/// アプリケーションウィンドウ
		/// </summary>
		public override Window MainWindow
		{
			get { return null; }
		}

		/// <summary>
		/// 戻り値
		/// </summary>
		public override long ReturnValue
		{
			get { return 0; }
		}

		private string _SessionPath = string.Empty;
		/// <summary>
		/// 照会情報のセッションパス
		/// </summary>
		public override string SessionPath
		{
			get { return _SessionPath; }
			set { _SessionPath = value; }
		}

		/// <summary>
		/// Filled from the /DocsetID switch. It must be set before DoExec, because Init reads it
		/// only once.
		/// </summary>
		private string _DocsetID = string.Empty;
		/// <summary>
		/// 登記情報のDocsetIDを取り出すパス
		/// </summary>
		public string DocsetID
		{
			get { return _DocsetID; }
			set { _DocsetID = value; }
		}
		/// <summary>
		/// 実行処理
		/// </summary>
		public override void DoExec()
		{
			// Init has to run before Import, because it is the only place the session path and
			// DocsetID reach ImportCtx.
			ImportCtx Ctx = new ImportCtx();
			Ctx.Init(_SessionPath, _DocsetID);
			Ctx.Import();
		}
	}
}
