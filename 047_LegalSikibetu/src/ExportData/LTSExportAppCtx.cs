using System.Windows;
using Legal.Sikibetu.ExportData.Model;

namespace Legal.Sikibetu.ExportData
{
	/// <summary>
	/// 起動用クラス
	/// </summary>
	public class LTSExportAppCtx : LTSikibetuAppCtx
	{
		/// <summary>
		/// アプリケーションウィンドウ
		/// </summary>
		public override Window MainWindow
		{
			// Null makes App call DoExec instead of showing a window.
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
		/// 実行処理
		/// </summary>
		public override void DoExec()
		{
			// Init, Load and Export run in this fixed order, and ReturnValue stays 0 whatever they
			// do.
			ExportCtx Ctx = new ExportCtx();
			Ctx.Init(_SessionPath);
			Ctx.Load();
			Ctx.Export();
		}
	}
}
