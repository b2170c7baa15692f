/*
 * Shows the online application list dialog: each ShowDialog call stores the context, empties the
 * temp folder, builds the dialog and its view model, restores the layout from the context's user
 * profile, shows it modally, then saves the layout back as a new "OLShinseiIchiran" document.
 * Static helpers give the temp folder path and parse enum names.
 */
using System;
using System.Xml.Linq;
using System.IO;
using JalsaLia.Util.Logging;
using JalsaLia.Util.IO;

namespace Legal.Tokinet.OnlineShinsei.Shinsei
{
	public class OLShinseiIchiranUtility
	{
		static ILog Log = Logger.GetLog(typeof(OLShinseiIchiranUtility));

		private static OLShinseiIchiranUtility _instance = null;
		/// <summary>
		/// Created on first access and shared afterwards; each ShowDialog call replaces Ctx and
		/// dlg.
		/// </summary>
		public static OLShinseiIchiranUtility Instance {
			get {
				if (_instance == null) {
					_instance = new OLShinseiIchiranUtility();
				}
				return _instance;
			}
		}


        public OLShinseiIchiranCtx Ctx { get; private set; } 

		public Legal.Tokinet.OnlineShinsei.UI.OLShinseiIchiranDlg dlg { get; private set; }

		public int ShowDialog(OLShinseiIchiranCtx ctx)
		{
            this.Ctx = ctx;

            // Any failure here is swallowed, so the dialog still opens.
            ClearOLShinseiTempFolder();

			dlg = new Legal.Tokinet.OnlineShinsei.UI.OLShinseiIchiranDlg();
            dlg.SetOwner(ctx.HWndOwner);
			var vm = new Legal.Tokinet.OnlineShinsei.UI.OLShinseiIchiransVM(ctx, dlg);
			// デフォルトのレイアウトを読み込む
			var userProf = this.Ctx.GetUserProf();
			if (userProf != null) {
				dlg.LoadInfo(userProf.Root);
			}

			// DataContext （もはや ViewModel）を設定
			dlg.DataContext = vm;
			// 表示
			var dialogResult = dlg.ShowDialog();
			// レイアウトを保存

			var elm = new XElement("OLShinseiIchiran");
			// The layout is saved whether the dialog was accepted or cancelled.
			dlg.SaveInfo(elm);
			userProf = new XDocument(elm);
			this.Ctx.SetUserProf(userProf);
			// 戻り値
			return ((dialogResult == true) ? 1 : 0);
		}

		/// <summary>
		/// オンライン申請用の一時フォルダ名を取得
		/// </summary>
		/// <returns></returns>
		public static string GetOLShinseiTempFolder()
		{
			// Creation errors are ignored, so the path is returned even if the folder could not be
			// made.
			string path = Path.Combine(Path.GetTempPath(), @"Legal\Z_OLShinsei");
			try {
				Directory.CreateDirectory(path);
			} catch {
			}

			return path;
		}

		/// <summary>
		/// オンライン申請用の一時フォルダ内のを削除
		/// </summary>
		private static void ClearOLShinseiTempFolder()
		{
			try {
				var path = GetOLShinseiTempFolder();
				IOUtils.DeleteDirectory(path);
			} catch {
			}
		}

		/// <summary>
		/// 文字列に対応する列挙値を返す
		/// </summary>
		/// <param name="enumtype"></param>
		/// <param name="value"></param>
		/// <param name="retValue"></param>
		/// <returns></returns>
		public static bool EnumTryParse(Type enumtype, string value, out object retValue)
		{
			bool retStatus = false;
			retValue = null;
			try {
				// Any exception (null, empty or unmatched value) gives false with retValue null;
				// numeric strings such as "5" also succeed.
				retValue = Enum.Parse(enumtype, value);
				retStatus = true;
			} catch {
			}

			return retStatus;
		}
	}

}
