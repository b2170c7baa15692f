/*
 * Starts the rights-holder editor as a dialog window instead of a batch job. Reading MainWindow
 * for the first time builds the window, loads a request context from SessionPath and binds a
 * KenrisyaCtxVM to it as DataContext. SessionPath therefore has to be set before the first read.
 */
using System.Windows;
using Legal.Sikibetu.Kenrisya.Model;
using Legal.Sikibetu.Kenrisya.UI;
using Legal.Sikibetu.Kenrisya.VM;
using Legal.Sikibetu.Teikyou.Model;

namespace Legal.Sikibetu.Kenrisya
{
	/// <summary>
	/// 起動用クラス
	/// </summary>
	public class LTSKenrisyaAppCtx : LTSikibetuAppCtx
	{
		private TodokedeEditorWindow _appWin;

		/// <summary>
		/// アプリケーションウィンドウ
		/// </summary>
		public override Window MainWindow
		{
			get
			{
				// Built once and cached, so repeated reads of MainWindow return the same window
				// and the session data is loaded only once.
				if (_appWin == null)
				{
					_appWin = new TodokedeEditorWindow();
					TSJKenrisyaRequestCtx ctx = new TSJKenrisyaRequestCtx();
					// The session path is read here, so changing SessionPath later has no effect
					// on the window already built.
					ctx.Load(_SessionPath);
					KenrisyaCtxVM vm = new KenrisyaCtxVM(_appWin, ctx);
					_appWin.DataContext = vm;
				}
				return _appWin;
			}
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
		}
	}
}
