using System;
using System.IO;
using JalsaLia.Util;
using System.Xml.Linq;

namespace Legal.Tokinet.OnlineShinsei.Shinsei {
	/// <summary>
	/// 登記手続の状態を管理する
	/// </summary>
	public class OLShinseiIchiranCtx {
		/// <summary>
		/// データ参照パス
		/// </summary>
		public string AnkenDataRoot { get; private set; }
		/// <summary>申請ロック</summary>
		public ShinseiLock ShinseiLock { get; private set; }
		/// <summary>
		/// 申請データの管理
		/// </summary>
		public ShinseiList ShinseiList { get; private set; }
		/// <summary>
		/// 申請ユーザー設定ファイル
		/// </summary>
		private string UserProf { get; set; }
		/// <summary>
		/// UserSettingデータの取得
		/// </summary>
		/// <returns>存在しないか、エラーが生じたとき NULL</returns>
		public XDocument GetUserProf() {
			XDocument doc = null;
			try {
				doc = XDocument.Load(this.UserProf);
			} catch {
			}
			return doc;
		}
		/// <summary>
		/// UserSettingデータの登録
		/// </summary>
		public void SetUserProf(XDocument doc) {
			try {
				doc.Save(this.UserProf);
			}
			catch {
			}
		}
		/// <summary>
		/// オプションの判定
		/// 手続き開始時にユーザに確認を促す為、staticではあり得ない...
		/// </summary>
		public OpeningAction OAction { get; private set; }
		/// <summary>
		/// 遷移種別
		/// </summary>
		public class OpeningAction {
			/// <summary>
			/// constructer
			/// </summary>
			/// <param name="id">登記ID</param>
			/// <param name="type">申請の種類</param>
			/// <param name="tdate">対象日</param>
			/// <param name="act">抹消/消込</param>
			public OpeningAction(string id, string type, string tdate, string act) {
				Done = true;	//画面遷移して良い...
				// The misspelt request value "Otusgou" is accepted in any letter case and mapped
				// to the Otsugou filing type before parsing.
				if (string.Equals(type, "Otusgou", StringComparison.OrdinalIgnoreCase)) {
					type = OLShinseiType.Otsugou.ToString();
					//「Otusgou」などと言うタイプはありませんので修正して動かしてみましょう
				}
				object o;
				ExecType = OLShinseiIchiranUtility.EnumTryParse(typeof(OLShinseiType), type, out o) ? (OLShinseiType)o : OLShinseiType.Unknown;
				if (ExecType != OLShinseiType.Unknown) {
					// Only a recognised filing type clears Done; an unknown or unparsable type
					// leaves Done true, so no screen transition is attempted and ActionType, ID
					// and ToutokuBi keep their defaults.
					Done = false;	//機能を遷移する
					ActionType = string.IsNullOrEmpty(act) ? string.Empty : act.ToLower();
					ID = id;
					// ToutokuBi stays DateTime.MinValue when the target date is missing,
					// unparsable or throws, so callers must treat MinValue as "no date".
					ToutokuBi = DateTime.MinValue;
					try {
						DateTime? det = DateTimeUtility.GetDateTimeFromSimpleDateString(tdate);
						if (det.HasValue) {
							ToutokuBi = det.Value;
						}
					}
					catch {
					}
				}
			}
			/// <summary>
			/// 処理
			/// </summary>
			public OLShinseiType ExecType { get; private set; }
			/// <summary>
			/// 申請済み
			/// </summary>
			public bool Done { get; private set; }
			/// <summary>
			/// 抹消/消込
			/// </summary>
			public string ActionType { get; private set; }
			/// <summary>
			/// 登記入力ID
			/// </summary>
			public string ID { get; private set; }
			/// <summary>
			/// 登記入力日
			/// </summary>
			public DateTime ToutokuBi { get; private set; }
			/// <summary>
			/// チェック
			/// </summary>
			public void CheckDoneFlag() {
				// Once set, Done is never cleared again on this instance, so the start-up request
				// is carried out at most once.
				Done = true;//再呼出デ起動してはダメ！
			}
		}
		/// <summary>
		/// オーナーウィンドウのハンドル
		/// </summary>
		public readonly IntPtr HWndOwner = IntPtr.Zero;
		/// <summary>
		/// constructer
		/// </summary>
		/// <param name="dataFolder">申請データが格納されているパス</param>
		/// <param name="userProf">申請ユーザー指定ファイル</param>
		/// <param name="id"/>
		/// <param name="type"/>
		/// <param name="tdate"/>
		/// <param name="act"/>
		/// <param name="hwnd"/>
		public OLShinseiIchiranCtx(string dataFolder, string userProf, string id, string type, string tdate, string act, string hwnd) {
			if (string.IsNullOrEmpty(dataFolder)) { throw new ArgumentNullException("dataFolder"); }
			// CreateDirectory succeeds silently when the folder already exists; the Exists check
			// below rejects a path that still is not a folder afterwards.
			Directory.CreateDirectory(dataFolder);
			if (Directory.Exists(dataFolder) == false) { throw new ArgumentException("無効なパス", "dataFolder"); }
			this.UserProf = userProf;
			try {
				// A userProf with no directory part, or any failure here, is ignored; loading and
				// saving the settings file then fail silently as well.
				Directory.CreateDirectory(Path.GetDirectoryName(userProf));
			} catch {
			}
			this.AnkenDataRoot = dataFolder;
			this.ShinseiLock = new ShinseiLock(dataFolder);
			this.ShinseiList = new ShinseiList(dataFolder);
			this.OAction = new OpeningAction(id, type, tdate, act);
			int temp;
			// The owner handle is read as a decimal Int32, e.g. "132456" gives handle 132456; a
			// missing or non-numeric value leaves IntPtr.Zero.
			if (int.TryParse(hwnd, out temp)) {
				this.HWndOwner	=	new IntPtr(temp);
			}
		}
	}

	/// <summary>
	/// 申請一意のデータを示すクラス
	/// </summary>
	public class OLShinseiID {
		/// <summary>
		/// constructer
		/// </summary>
		/// <param name="id"></param>
		/// <param name="hash"></param>
		/// <param name="shinseiType"></param>
		public OLShinseiID(string id, string hash, OLShinseiType shinseiType) {
			this.ID = id;
			this.Hash = hash;
			this.ShinseiType = shinseiType;
		}
		/// <summary>
		/// 登記情報用　ID
		/// </summary>
		public string ID { get; private set; }
		/// <summary>
		/// 登記情報用　Hash
		/// </summary>
		public string Hash { get; private set; }
		/// <summary>
		/// 申請の種類
		/// </summary>
		public OLShinseiType ShinseiType { get; private set; }
		/// <summary>
		/// 申請データフォルダのルートパスを算出する
		/// </summary>
		public string GetShinseiDataRootPath() {
			// The path depends on the context held by the utility singleton, so that context must
			// be set first; e.g. root\Otsugou\{Hash}\{ID}.
			string shinseiPath	= OLShinseiIchiranUtility.Instance.Ctx.AnkenDataRoot;	//コンテキスト
			shinseiPath			= Path.Combine(shinseiPath, this.ShinseiType.ToString());
			shinseiPath			= Path.Combine(shinseiPath, Hash);
			shinseiPath			= Path.Combine(shinseiPath, ID);
			return shinseiPath;
		}
	}
}
