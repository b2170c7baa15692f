/*
 * Wraps a CodeCheckItem and gives two bitmap paths in JpegFolder named after its Code, with _n and
 * _o suffixes. Reading either path first prepares that folder through AnkenUtility.
 */
using JalsaLia.Util.Logging;
using System.IO;

namespace Legal.Tokinet.ToukiOnline {
	/// <summary>
	/// JIS2004外字コードのチェック画面用ViewModelです。
	/// </summary>
	public class CodeCheckItemVM {
		private CodeCheckItem item;

		public CodeCheckItemVM(CodeCheckItem item) {
			this.item = item;
		}

		/// <summary>
		/// ベクターフォントの画像
		/// </summary>
		public string NewImagePath {
			get {
				return Path.Combine(AnkenUtility.Instance.JpegFolder, item.Code + "_n.bmp");
			}
		}

		/// <summary>
		/// 標準フォントの画像
		/// </summary>
		public string OldImagePath {
			get {
				return Path.Combine(AnkenUtility.Instance.JpegFolder, item.Code + "_o.bmp");
			}
		}
	}
}
