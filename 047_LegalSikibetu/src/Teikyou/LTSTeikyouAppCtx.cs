using System.Windows;
using Legal.Sikibetu.Teikyou.Model;
using Legal.Sikibetu.Teikyou.UI;
using Legal.Sikibetu.Teikyou.VM;

namespace Legal.Sikibetu.Teikyou
{
	/// <summary>
	/// 起動用クラス（登記識別情報提供様式の作成）
	/// </summary>
	public class LTSTeikyouAppCtx : LTSikibetuAppCtx
	{
		private TeikyouEditorWindow _appWin;

		/// <summary>
		/// アプリケーションウィンドウ
		/// </summary>
		public override Window MainWindow
		{
			// As in LTSKenrisyaAppCtx: the window, its request context (read from the work folder)
			// and its view model are built on first access.
			get
			{
				if (_appWin == null)
				{
					_appWin = new TeikyouEditorWindow();
					TSJTeikyouRequestCtx ctx = new TSJTeikyouRequestCtx(_SessionPath);
					TSJTeikyouVM vm = new TSJTeikyouVM(_appWin, ctx);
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
