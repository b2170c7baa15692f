using System.Windows;

namespace Legal.Sikibetu
{
	/// <summary>
	/// 起動用抽象クラス
	/// </summary>
	public abstract class LTSikibetuAppCtx
	{
		/// <summary>
		/// アプリケーションウィンドウ
		/// </summary>
		public abstract Window MainWindow{get;}

		/// <summary>
		/// 戻り値
		/// </summary>
		public abstract long ReturnValue{get;}

		/// <summary>
		/// 照会情報のセッションパス
		/// </summary>
		public abstract string SessionPath { get; set; }

		/// <summary>
		/// 実行処理
		/// </summary>
		public abstract void DoExec();
	}
}
