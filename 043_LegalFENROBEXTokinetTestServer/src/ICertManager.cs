using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.FENROBEX.Tokinet.TestServer {
	/** 証明書管理インターフェース
	 * 本クラスの実装を責務制御することで、サーバプログラム上の証明書関連の仕様自由度を確保する。
	 * なお、この実装クラスは WServer の公開クラスにしてはいけない。
	 */
	public interface ICertManager {
		/// <summary>
		/// 証明書の有効性チェックを行う
		/// </summary>
		/// <param name="certificate">DER形式の証明書バイナリ</param>
		/// <returns>チェック結果</returns>
		TokinetCertVerifyResult VerifyCertificate(byte[] certificate);
	}
}
