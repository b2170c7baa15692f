/*
 * Keeps the full history of one filing case in an XML file and manages the files stored beside it.
 * CreateFile is the only place an instance is constructed: it either loads an existing file or
 * returns an empty record, first copying an old file aside when asked to create. SetXElementValues
 * and GetXElementValues map each top-level element to a member, and Save and the backup methods
 * write through the transactional stream helper. The paths for the arrival notice, Oshirase
 * attachments and Kobunsho zip are all built from FileName's directory, so FileName must be set
 * before any of them is used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Legal.FENROBEX.Tokinet.AnkenMirror;
using JalsaLia.Util.Xml;

namespace Legal.FENROBEX.Tokinet.DataModel {
	/// <summary>
	/// 申請案件の操作を記録するクラスです。
	/// </summary>
	public class ShinseiAnkenTrace {

		public enum CreationDisposition {
			/// <summary>
			/// ファイルは無条件で新規作成されます。
			/// ファイルが既に存在する場合には、そのファイルのバックアップを作成します。
			/// </summary>
			CREATE_ALWAYS = 0,
			/// <summary>
			/// ファイルが存在する場合、その読み込みを行います。ファイルが存在しない場合は FileNotFoundException をスローします。
			/// </summary>
			OPEN_EXISTING = 1,
			/// <summary>
			/// ファイルが存在する場合は読み込み、存在しない場合は新規に作成されます。
			/// </summary>
			OPEN_ALWAYS = 2,
		}

		/// <summary>
		/// 正しく処理が完了していれば、ShinseiAnkenTraceをかえします。
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="flag"></param>
		/// <returns>作成または読み込んだShinseiAnkenTrace</returns>
		public static ShinseiAnkenTrace CreateFile(string fileName, CreationDisposition flag) {
			if (String.IsNullOrEmpty(fileName)) {
				throw new ArgumentNullException("fileNameが設定されていません");
			}
			// For example, OPEN_ALWAYS with an existing file returns the loaded record. With a
			// missing file it falls through to the new-record path, which writes nothing to disk.
			// OPEN_EXISTING with a missing file throws instead.
			if (flag == CreationDisposition.OPEN_EXISTING
			    || flag == CreationDisposition.OPEN_ALWAYS) {
				if (File.Exists(fileName)) {
					//存在していたら、読み込む
					ShinseiAnkenTrace result_0100 = new ShinseiAnkenTrace();
					result_0100.LoadFromFile(fileName);
					return result_0100;
				}
				else {
					//ファイルがないのにOPEN_EXISTINGだった場合、FileNotFoundExceptionをスロー
					if (flag == CreationDisposition.OPEN_EXISTING) {
						throw new FileNotFoundException(fileName + "がありません");
					}
				}
			}
			else {
				//ファイルが既に存在していたら、バックアップする。
				if (File.Exists(fileName)) {
					// Picks the first free numbered name: for trace.xml, if trace.xmlbk1 already
					// exists, the copy goes to trace.xmlbk2. Any failure is swallowed, so creation
					// goes on without a backup. The original file stays in place and is
					// overwritten by the first Save of the empty record.
					try {
						string work_0110 = string.Empty;
						int fileNo_0111 = 1;
						while (true) {
							var backupFileName_0120 = fileName + "bk" + fileNo_0111.ToString();
							if (!File.Exists(backupFileName_0120)) {
								work_0110 = backupFileName_0120;
								break;
							}
							fileNo_0111++;
						}
						File.Copy(fileName, work_0110, true);
					} catch {
						//バックアップ処理がうまくいかなくても何もしない。
					}
				}
			}
			//情報がない場合newする。
			ShinseiAnkenTrace result = new ShinseiAnkenTrace();
			result.FileName = fileName;
			return result;
		}
		
		/// <summary>
		/// ファイルから情報を読み込みます。
		/// </summary>
		/// <param name="fName"></param>
		private void LoadFromFile(string fName) {
			if (!File.Exists(fName)) {
			    throw new FileNotFoundException(fName + "がありません");
			}
			// If the main file cannot be read or parsed, the _tbk copy written by SaveTempBkup is
			// loaded instead, and the main file is rewritten from it. If the _tbk copy also fails,
			// that exception propagates to the caller.
			try {
				var src = LXLinqExtentions.LoadByTransactStream(fName);
				SetXElementValues(src);
			} catch {
				//どうしても開けない場合バックアップを読み込む
				var bkFileName = fName + "_tbk";
				var src = LXLinqExtentions.LoadByTransactStream(bkFileName);
				SetXElementValues(src);
				//複製も保存する
				SaveTo(fName);
			}
			// FileName is assigned only after a successful load.
			FileName = fName;
		}

		/// <summary>
		/// 情報の保存を行います。
		/// </summary>
		public void Save() {
			// CreateFile always sets FileName, so this only throws if a caller has cleared it
			// since.
			if (String.IsNullOrEmpty(FileName)) {
				throw new Exception("ファイル名が設定されていません");
			}
			SaveTo(FileName);
		}

        /// <summary>
        /// The three backups use the main file name plus a suffix (_tbk, _kbk or _rbk); only _tbk
        /// is ever read back, and only by LoadFromFile's fallback.
        /// </summary>
        public void SaveTempBkup() {
            SaveTo(FileName + "_tbk");
        }

        public void SaveKbsBkup() {
            SaveTo(FileName + "_kbk");
        }

        public void SaveRetryBkup() {
            SaveTo(FileName + "_rbk");
        }
		
		/// <summary>
		/// 指定ファイルに情報の保存を行います。
		/// </summary>
		/// <param name="fName"></param>
		private void SaveTo(string fName) {
            // The root element is always named ShinseiAnkenTrace, with each section as a direct
            // child.
            var arg_0110 = new XElement("ShinseiAnkenTrace", GetXElementValues());
			LXLinqExtentions.SaveByTransactStream(arg_0110, fName);
		}
		
		/// <summary>
		/// These collections are created once and never replaced, so the accessors hand out the
		/// live lists and SetXElementValues appends into them.
		/// </summary>
		private KVStringSet _extra = new KVStringSet();
		private RenkenIshiKakuninResponseCollection _colIshiKakunin = new RenkenIshiKakuninResponseCollection();
		private ShinseiAnkenShoriJokyoShokaiCollection _jokyoShokaiList = new ShinseiAnkenShoriJokyoShokaiCollection();
		private ShinseiAnkenNofuJohoResponseCollection _nofuJohoResponses = new ShinseiAnkenNofuJohoResponseCollection();
		private ShinseiAnkenOshiraseCollection _oshiraseCol = new ShinseiAnkenOshiraseCollection();
		private ShinseiAnkenKobunsho _kobunsho;

		/// <summary>
		/// 案件情報管理用の一時ID。
		/// 案件ミラー処理の識別に利用します。
		/// </summary>
		private Guid _id = Guid.NewGuid();
		
		private ShinseiAnkenTrace() {
		
		}
		
		/// <summary>
		/// Dispatches on each top-level child's local name and ignores unknown names. Collection
		/// sections are appended to existing contents, while object sections get a fresh instance
		/// that replaces any earlier one.
		/// </summary>
		private void SetXElementValues(XElement src) {
			foreach (var src_0111 in src.Elements()) {
				string elementName = src_0111.Name.LocalName;
				if (String.IsNullOrEmpty(elementName)) {
					continue;
				}
				if (elementName.Equals("ExtraData")) {
					ExtraData.SetXElementValues(src_0111);
				}
				else if (elementName.Equals("SubmitInformation")) {
					SubmitInformation = new ShinseiAnkenSubmitInformation();
					SubmitInformation.SetXElementValues(src_0111);
				}
				else if (elementName.Equals("IshiKakuninResponses")) {
					_colIshiKakunin.SetXElementValues(src_0111);
				}
				else if (elementName.Equals("ShoriJokyoShokaiTraces")) {
					_jokyoShokaiList.SetXElementValues(src_0111);
				}
				else if (elementName.Equals("TotatsuJoho")) {
					TotatsuJoho = new ShinseiAnkenTotatsuJoho();
					TotatsuJoho.SetXElementValues(src_0111);
				}
				else if (elementName.Equals("JuryoJoho")) {
					JuryoJoho = new ShinseiAnkenJuryoJoho();
					JuryoJoho.SetXElementValues(src_0111);
				}
				else if (elementName.Equals("NofuJohoResponses")) {
					_nofuJohoResponses.SetXElementValues(src_0111);
				}
				else if (elementName.Equals("Oshirases")) {
					Oshirases.SetXElementValues(src_0111);
				}
				else if (elementName.Equals("Kobunsho")) {
					_kobunsho = new ShinseiAnkenKobunsho();
					_kobunsho.SetXElementValues(src_0111);
				}
				else if (elementName.Equals("TetsuzukiComplete")) {
					TetsuzukiComplete = new ShinseiAnkenTetsuzukiComplete();
					TetsuzukiComplete.SetXElementValues(src_0111);
				}
				else if (elementName.Equals("Mishikkou")) {
					Mishikkou = new ShinseiAnkenOshirase();
					Mishikkou.SetXElementValues(src_0111);
				}
				else if (elementName.Equals("MishikkouComplete")) {
					MishikkouComplete = new ShinseiAnkenMishikkouComplete();
					MishikkouComplete.SetXElementValues(src_0111);
				}
			}
		}
		
		private object[] GetXElementValues() {
			var result_0100 = new List<object>();
			// Each section is written only when it is non-null or non-empty, so after a reload,
			// members that were empty come back null or as empty lists.
			if (_extra != null && ExtraData.Count > 0) {
				result_0100.Add(new XElement("ExtraData", ExtraData.GetXElementValues()));
			}
			if (SubmitInformation != null) {
				result_0100.Add(new XElement("SubmitInformation", SubmitInformation.GetXElementValues()));
			}
			if (_colIshiKakunin.Count > 0) {
				result_0100.Add(new XElement("IshiKakuninResponses", _colIshiKakunin.GetXElementValues()));
			}
			if (_jokyoShokaiList.Count > 0) {
				result_0100.Add(new XElement("ShoriJokyoShokaiTraces", _jokyoShokaiList.GetXElementValues()));
			}
			if (TotatsuJoho != null) {
				result_0100.Add(new XElement("TotatsuJoho", TotatsuJoho.GetXElementValues()));
			}
			if (JuryoJoho != null) {
				result_0100.Add(new XElement("JuryoJoho", JuryoJoho.GetXElementValues()));
			}
			if (_nofuJohoResponses.Count > 0) {
				result_0100.Add(new XElement("NofuJohoResponses", _nofuJohoResponses.GetXElementValues()));
			}
			if (Oshirases.Count > 0) {
				result_0100.Add(new XElement("Oshirases", Oshirases.GetXElementValues()));
			}
			if (Kobunsho != null) {
				result_0100.Add(new XElement("Kobunsho", Kobunsho.GetXElementValues()));
			}
			if (TetsuzukiComplete != null) {
				result_0100.Add(new XElement("TetsuzukiComplete", TetsuzukiComplete.GetXElementValues()));
			}
			if (Mishikkou != null) {
				result_0100.Add(new XElement("Mishikkou", Mishikkou.GetXElementValues()));
			}
			if (MishikkouComplete != null) {
				result_0100.Add(new XElement("MishikkouComplete", MishikkouComplete.GetXElementValues()));
			}
			return result_0100.ToArray();
		}
		
		/// <summary>
		/// ファイル名
		/// </summary>
		public string FileName { get; set; }
		/// <summary>
		/// ファイルが生成されているディレクトリを取得
		/// </summary>
		/// <returns></returns>
		private string GetFileDirectory()
		{
			// Path.GetDirectoryName returns "" for a bare file name, which makes every derived
			// path relative to the current directory.
			return Path.GetDirectoryName(FileName);
		}
		/// <summary>
		/// 任意の文字列格納領域
		/// </summary>
		public KVStringSet ExtraData {
			get { return _extra; }
		}
		/// <summary>
		/// 申請情報
		/// </summary>
		public ShinseiAnkenSubmitInformation SubmitInformation { get; set; }
		
		/// <summary>
		/// 申請番号
		/// </summary>
		public string ShinseiBango {
			// Returns null when there is no SubmitInformation; otherwise returns its normalized
			// number, which is never null.
			get {
				if (SubmitInformation != null) {
					return SubmitInformation.ShinseiBango;
				}
				else {
					return null;
				}
			}
		}
		/// <summary>
		/// 連件確認のトレースを取得します。
		/// </summary>
		/// <returns></returns>
		public RenkenIshiKakuninResponse[] GetIshiKakuninResponses() {
			// ToArray builds a new array, so changing that array does not touch the trace, but the
			// items themselves are shared.
			return _colIshiKakunin.ToArray();
		}
		/// <summary>
		/// 連件確認トレースを追加します。
		/// </summary>
		/// <param name="response"></param>
		public void AddRenkenIshiKakuninResponse(RenkenIshiKakuninResponse response) {
			// A null response is ignored without any error.
			if (response != null) {
				_colIshiKakunin.Add(response);
			}
		}
		/// <summary>
		/// 処理状況照会結果をとります。
		/// </summary>
		/// <returns></returns>
		public ShinseiAnkenShoriJokyoShokai[] GetShoriJokyoShokais() {
			return _jokyoShokaiList.ToArray();
		}
		/// <summary>
		/// 処理状況照会結果を追加します。
		/// </summary>
		/// <param name="shokai"></param>
		public void AddShoriJokyoShokai(ShinseiAnkenShoriJokyoShokai shokai) {
			if (shokai != null) {
				_jokyoShokaiList.Add(shokai);
			}
		}
		/// <summary>
		/// 最終の処理状況照会結果を取得する
		/// </summary>
		/// <returns></returns>
		public ShinseiAnkenShoriJokyoShokai GetLastJokyo() {
			// Returns the most recently added result in insertion order, which is not necessarily
			// the latest by date.
			if (_jokyoShokaiList.Count < 1) {
				return null;
			}
			return _jokyoShokaiList[_jokyoShokaiList.Count - 1];
		}
		
		/// <summary>
		/// 到達通知情報
		/// </summary>
		public ShinseiAnkenTotatsuJoho TotatsuJoho { get; set; }
		public string GetTotatsuTsuchiFullPath() {
			// The arrival notice is expected to sit beside the trace file, under a fixed name.
			return Path.Combine(GetFileDirectory(), "TotatsuTsuchi.html");
		}
		public bool HasTotatsuTsuchiFile() {
			return File.Exists(GetTotatsuTsuchiFullPath());
		}
		/// <summary>
		/// 登記申請書受領通知
		/// </summary>
		public ShinseiAnkenJuryoJoho JuryoJoho { get; set; }
		/// <summary>
		/// 納付情報送付結果
		/// </summary>
		public ShinseiAnkenNofuJohoResponseCollection NofuJohoResponses {
			get { return _nofuJohoResponses; }
		}
		/// <summary>
		/// 最終の納付情報送付結果を取得します。
		/// </summary>
		/// <returns></returns>
		public ShinseiAnkenNofuJohoResponse GetLastNofuJohoResponse() {
			if (_nofuJohoResponses != null && _nofuJohoResponses.Count > 0)
				return _nofuJohoResponses[_nofuJohoResponses.Count - 1];
			else
				return null;
		}
		/// <summary>
		/// お知らせ返信
		/// </summary>
		public ShinseiAnkenOshiraseCollection Oshirases {
			get { return _oshiraseCol; }
		}
		/// <summary>
		/// 指定通番のおしらせテンプ添付書面のファイルがローカルにない場合、falseを返す
		/// </summary>
		/// <param name="oshiraseTsuban"></param>
		/// <returns></returns>
		public bool HasOshiraseTempu(int oshiraseTsuban) {
			string path = GetOshiraseTempuFullPath(oshiraseTsuban);
			return File.Exists(path);
		}
		/// <summary>
		/// おしらせテンプ添付書面を保存する
		/// </summary>
		/// <param name="oshiraseTsuban"></param>
		/// <param name="data"></param>
		public void SaveOshiraseTempu(int oshiraseTsuban, byte[] data) {
			// 既に旧zipや展開ディレクトリがあったら、"__"を付加して保全する。
			var zipFullPath = GetOshiraseTempuFullPath(oshiraseTsuban);
			// Moves an old zip aside by appending "__" until the name is free. For example, if
			// OshiraseTempu_3.zip and OshiraseTempu_3.zip__ both exist, the old file becomes
			// OshiraseTempu_3.zip____. If the rename fails, the method stops with a wrapped
			// exception before writing anything.
			if (File.Exists(zipFullPath)) {
				try {
					string renamedPath = zipFullPath;
					while (File.Exists(renamedPath)) {
						renamedPath += "__";
					}
					File.Move(zipFullPath, renamedPath);
				} catch (Exception ex) {
					var msg = String.Format("既に{0}ファイルが存在し" +
					                        "、これをリネーム処理ができないので処理を中断しました", zipFullPath);
					throw new Exception(msg, ex);
				}
			}
			// The new zip is written before the extraction folder is checked, so if the folder
			// rename below fails, the new zip is already on disk.
			File.WriteAllBytes(zipFullPath, data);
			
			var expandDirFullPath = GetOshiraseTempuExpandDirFullPath(oshiraseTsuban);
			// Uses the same "__" renaming for the old extraction folder, so OshiraseTempu_3
			// becomes OshiraseTempu_3__.
			if (Directory.Exists(expandDirFullPath)) {
				try {
					string renamedPath = expandDirFullPath;
					while (Directory.Exists(renamedPath)) {
						renamedPath += "__";
					}
					Directory.Move(expandDirFullPath, renamedPath);
				} catch (Exception ex) {
					var msg = String.Format("既に{0}フォルダが存在し" +
					                        "、これをリネーム処理ができないので処理を中断しました", expandDirFullPath);
					throw new Exception(msg, ex);
				}
			}
			// Extracts the new zip into the folder path that was just freed.
			KobunshoArchive.ExpandKobunshoZip(zipFullPath, expandDirFullPath);
		}
		/// <summary>
		/// おしらせテンプ添付書面を読み込む
		/// </summary>
		/// <param name="oshiraseTsuban"></param>
		/// <returns></returns>
		public byte[] LoadOshiraseTempu(int oshiraseTsuban) {
			// Throws if the zip is absent; HasOshiraseTempu checks the same path.
			return File.ReadAllBytes(GetOshiraseTempuFullPath(oshiraseTsuban));
		}
		/// <summary>
		/// おしらせテンプ添付書面展開先ディレクトリ情報を示すSdsSubmitFolderInfoインスタンスを返します
		/// </summary>
		/// <param name="oshiraseTsuban"></param>
		/// <returns></returns>
		public SdsSubmitFolderInfo GetOshiraseTempuExpandDirInfo(int oshiraseTsuban) {
			var result = new SdsSubmitFolderInfo(SdsSubmitItemShubetsu.OshiraseTempuFile, GetOshiraseTempuExpandDirFullPath(oshiraseTsuban), string.Empty);
			return result;
		}
		private string GetOshiraseTempuExpandDirFullPath(int oshiraseTsuban) {
			string fileName = string.Format("OshiraseTempu_{0}", oshiraseTsuban);
			return Path.Combine(GetOshiraseTempuDir(), fileName);
		}
		private string GetOshiraseTempuFullPath(int oshiraseTsuban) {
			string fileName = string.Format("OshiraseTempu_{0}.zip", oshiraseTsuban);
			return Path.Combine(GetOshiraseTempuDir(), fileName);
		}
		/// <summary>
		/// Returns the trace file's directory; every attachment and Kobunsho path in this class is
		/// built from it.
		/// </summary>
		private string GetOshiraseTempuDir() {
			string result = Path.GetDirectoryName(FileName);
			return result;
		}
		/// <summary>
		/// 未執行通知
		/// </summary>
		public ShinseiAnkenOshirase Mishikkou { get; set; }
		/// <summary>
		/// 未執行通知返信
		/// </summary>
		public ShinseiAnkenMishikkouComplete MishikkouComplete { get; set; }
		/// <summary>
		/// 公文書情報
		/// </summary>
		public ShinseiAnkenKobunsho Kobunsho {
			get { return _kobunsho; }
		}
		/// <summary>
		/// 公文書ZIPファイル存在チェック
		/// </summary>
		/// <returns></returns>
		public bool HasKobunshoZipFile() {
			return File.Exists(KobunshoZipFullPath);
		}
		/// <summary>
		/// ダウンロードされた公文書ZIPファイルに対する処理を実行する
		/// </summary>
		/// <param name="kobunshoZipData"></param>
		public void SetDownloadedKobunshoZip(byte[] kobunshoZipData) {
			// Null or empty data is rejected before anything is written to disk.
			if (kobunshoZipData == null || kobunshoZipData.Length < 1) {
				throw new ArgumentNullException("kobunshoZipData");
			}
			// Steps run in order: save the zip, extract it into the Kobunsho folder, open that
			// folder, then replace _kobunsho with a new record stamped with the current time.
			// Unlike the Oshirase attachments, an existing folder is not renamed first. The new
			// record is only persisted on the next Save.
			KobunshoArchive.SaveKobunshoZip(KobunshoZipFullPath, kobunshoZipData);
			KobunshoArchive.ExpandKobunshoZip(KobunshoZipFullPath, KobunshoExpandDirFullPath);
			var kbsArcv = KobunshoArchive.Open(KobunshoExpandDirFullPath);
			_kobunsho = new ShinseiAnkenKobunsho();
			_kobunsho.ActionDate = DateTime.Now;
			// When the archive has no information, DataSetInformations keeps its default;
			// otherwise it receives the result of MakeClone.
			if (kbsArcv.KobunshoInformations != null) {
				_kobunsho.DataSetInformations = kbsArcv.KobunshoInformations.MakeClone();
			}
		}
		/// <summary>
		/// 公文書ZIPファイルの絶対パス
		/// </summary>
		public string KobunshoZipFullPath {
			get {
				return Path.Combine(GetOshiraseTempuDir(), "Kobunsho.zip");
			}
		}
		/// <summary>
		/// 公文書ZIPファイル展開ディレクトリの絶対パス
		/// </summary>
		public string KobunshoExpandDirFullPath {
			get {
				return Path.Combine(GetOshiraseTempuDir(), "Kobunsho");
			}
		}
		/// <summary>
		/// 手続き完了
		/// </summary>
		public ShinseiAnkenTetsuzukiComplete TetsuzukiComplete { get; set; }
		
		/// <summary>
		/// 一括管理フォルダへのバックアップ。
		/// </summary>
		public void SaveBackup() {
			// Passes this instance's _id and the trace file's directory to the shared mirror
			// executer.
			AnkenMirrorExecuter.Instance.DoAnkenMirror(_id, this.GetOshiraseTempuDir());
		}
	}
}
