/*
 * Imports an export ZIP by unpacking it into a random temp folder, reading export.xml into
 * _Export, and then unpacking each form ZIP listed there into a second temp folder. For each form
 * it reads info.xml, registers a key pair with KinkoUtil when both keys are present, and copies
 * offerform, claimform and rightspecific XML files into the ExtSyorui folder, listing the new
 * copies in ExtList. Callers reach the single instance through Instatnce and must call
 * RegisterExtSyoruiDir before Import, since the copy target comes from _ExtSyoruiDir. Both temp
 * folders are deleted on success and when an exception leaves the per-form block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Legal.Sikibetu.KeyPair;
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.ExportData.Model
{
	internal class ImportUtil
	{
		private static ImportUtil _Instance = null;

		/// <summary>
		/// エキスポートした際のXMLファイルから、エキスポートしたデータ情報を取得する。
		/// </summary>
		ExportExportCtx _Export;
		/// <summary>インポートした際のファイルのリスト</summary>
		List<string> _ExtList;

		/// <summary>インポートしたファイルのリスト</summary>
		public List<string> ExtList
		{
			get
			{
				// Import assigns a fresh list on each call, so a list fetched earlier keeps the
				// previous run's entries.
				if (_ExtList == null) { _ExtList = new List<string>(); }
				return _ExtList;
			}
		}

		public static ImportUtil Instatnce
		{
			get
			{
				if (_Instance == null) { _Instance = new ImportUtil(); }
				return _Instance;
			}
		}

		/// <summary>
		/// 外部入力書類を格納するディレクトリを登録する。
		/// </summary>
		/// <param name="extSyoruiDir">外部入力書類を格納するディレクトリ</param>
		public void RegisterExtSyoruiDir(string extSyoruiDir)
		{
			this._ExtSyoruiDir = extSyoruiDir;
		}


		/// <summary>
		/// インポート処理
		/// </summary>
		/// <param name="zippath">インポートデータが格納されたZIPファイルパス</param>
		/// <param name="docsetiD"></param>
		/// <returns>統合後の受付番号(共通使用しない)</returns>
		public Int64 Import(string zippath, string docsetiD)
		{
			Int64 ret = -1;

			// 統合元の物件ID
			_DocsetID = docsetiD;

			// 外部入力書類リストを初期化
			this._ExtList = new List<string>();

			//
			// インポートされたZIPファイルを半解凍
			//
			string tmppath = System.IO.Path.Combine(
				System.IO.Path.GetTempPath(),
				System.IO.Path.GetRandomFileName()
				);

			// GetRandomFileName gives each run its own folder under the temp path.
			ExportUtil.UnZip(zippath, tmppath); // 解凍

			//
			// Export.xmlから情報を取得
			//
			string exportxmlpath = System.IO.Path.Combine(tmppath, "export.xml");

			LoadExportXML(exportxmlpath);
			// _Exportにエキスポートした際の出力情報が格納される。

			//
			// 各々の様式のZIPファイルを解凍（外部データの）
			//
			foreach (ExportYousikiJouhou yousiki in _Export.YousikiList)
			{
				// FileName comes from export.xml, so the combined path is checked first. A name
				// like ..\x.zip, or an absolute path (which Path.Combine returns unchanged),
				// resolves outside tmppath, and that form is skipped.
				string yousikizippath = System.IO.Path.Combine(tmppath, yousiki.FileName);

				if (!IsUnderDirectory(yousikizippath, tmppath))
				{
					continue;
				}

				string tmppath2 = System.IO.Path.Combine(
				System.IO.Path.GetTempPath(),
					System.IO.Path.GetRandomFileName()
				);

				ExportUtil.UnZip(yousikizippath, tmppath2); // 解凍

				//
				// 中のファイルを探す
				//
				try
				{
					string infoxmlpath = System.IO.Path.Combine(tmppath2, "info.xml");

					LoadInfoXML(yousiki, infoxmlpath);

					// Only top-level XML files are scanned, and the name test below matches
					// anywhere in the lowercased full path.
					string[] files = System.IO.Directory.GetFiles(tmppath2, "*.xml");

					foreach (string s in files)
					{
						if (
							s.ToLower().Contains("offerform") ||
							s.ToLower().Contains("claimform") ||
							s.ToLower().Contains("rightspecific")
							)
						{
							// s is already a full path from GetFiles, so Combine returns it as is.
							string srcpath = System.IO.Path.Combine(tmppath2, s);
							string destpath = System.IO.Path.Combine(
								_ExtSyoruiDir,
								System.IO.Path.GetFileName(srcpath)
							);

							// A form already in ExtSyorui was imported before and is kept; any
							// other failure deletes the temp folders and passes the exception on
							// to the caller.
							if (System.IO.File.Exists(destpath)) { continue; }
							System.IO.File.Copy(srcpath, destpath);

							// Only files copied in this run are listed; files skipped because they
							// already exist are not.
							_ExtList.Add(destpath);
						}
					}
				}
				catch
				{
					System.IO.Directory.Delete(tmppath2, true);
					System.IO.Directory.Delete(tmppath, true);
					throw;
				}
				// 解凍したファイルの後始末
				System.IO.Directory.Delete(tmppath2, true);
			}

			// 実行ファイル解凍したファイルの後始末
			System.IO.Directory.Delete(tmppath, true);

			return ret;
		}

		/// <summary>
		/// パスが指定ディレクトリの配下にあるかを確認する
		/// </summary>
		/// <param name="path">確認するパス</param>
		/// <param name="baseDir">基準ディレクトリ</param>
		/// <returns>配下にある場合true</returns>
		private static bool IsUnderDirectory(string path, string baseDir)
		{
			// Appending a separator to the base keeps a sibling such as tmp\abc2 from matching
			// base tmp\abc. Both paths are normalised by GetFullPath and compared ignoring case.
			string basefull = System.IO.Path.GetFullPath(baseDir)
				.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
				+ System.IO.Path.DirectorySeparatorChar;
			string full = System.IO.Path.GetFullPath(path);

			return full.StartsWith(basefull, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// エキスポートした際の出力情報を読み込む
		/// </summary>
		/// <param name="filepath">XMLファイルパス</param>
		private void LoadExportXML(string filepath)
		{
			// _Export is created once and then reused, with each Import call loading a new
			// export.xml into it.
			if (_Export == null)
			{
				_Export = new ExportExportCtx();
			}

			_Export.Import(filepath);
		}

		/// <summary>
		/// 物件IDを調査依頼番号として扱う
		/// </summary>
		string _DocsetID = string.Empty;
		/// <summary>
		/// 外部入力書類を格納する場所
		/// </summary>
		string _ExtSyoruiDir = string.Empty;

		/// <summary>
		/// 入力された外部書類のエキスポートファイルから属性ファイルを読み込む
		/// </summary>
		/// <param name="yousiki">内部管轄の様式情報</param>
		/// <param name="filepath">エキスポートされた様式の属性XMLファイルパス</param>
		private void LoadInfoXML(ExportYousikiJouhou yousiki, string filepath)
		{

			IExportInfo imInfo = null;

			// YousikiKubun "1", "2" and "3" choose the info class. Any other value reads nothing
			// and registers no key, though the form's files are still copied.
			switch (yousiki.YousikiKubun)
			{
				case "1":
					imInfo = new ExportTeikyouInfo();
					break;
				case "2":
					imInfo = new ExportTodokedeInfo();
					break;
				case "3":
					imInfo = new ExportTokuteiFileInfo();
					break;
			}

			if (imInfo != null)
			{
				imInfo.Import(filepath);

				if (!string.IsNullOrEmpty(imInfo.KeyPairPublicKey) && !string.IsNullOrEmpty(imInfo.KeyPairPrivateKey))
				{
					Legal.Sikibetu.KeyPair.KeyPairCtx kpc = new KeyPairCtx();

					// The key pair is filed under the docset ID given to Import.
					kpc.DocsetID = this._DocsetID;

					kpc.PublicKey = imInfo.KeyPairPublicKey;
					kpc.PrivateKey = imInfo.KeyPairPrivateKey;
					kpc.SinseisyaJuusyo = imInfo.ShinseishaJusho;
					kpc.SinseisyaSimei = imInfo.ShinseishaShimei;

					KinkoUtil.Instance.SetKeyPair(kpc);
				}
			}
		}

		/// <summary>
		/// 金庫に届出により生成した鍵情報を保存する
		/// </summary>
		/// <param name="privatekey"></param>
		/// <param name="publickey"></param>
		private void RegisterToKinko(string privatekey, string publickey, string simei, string juusyo)
		{
			// Builds the same KeyPairCtx that LoadInfoXML builds inline, here from explicit
			// arguments, and passes it to KinkoUtil.
			Legal.Sikibetu.KeyPair.KeyPairCtx kc = new Legal.Sikibetu.KeyPair.KeyPairCtx();

			kc.DocsetID = this._DocsetID;
			kc.PublicKey = publickey;
			kc.PrivateKey = privatekey;
			kc.SinseisyaSimei = simei;
			kc.SinseisyaJuusyo = juusyo;

			KinkoUtil.Instance.SetKeyPair(kc);
		}
	}
}
