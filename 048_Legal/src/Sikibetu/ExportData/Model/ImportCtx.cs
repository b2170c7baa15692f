/*
 * Wraps an import for one session directory. Init records the directory and docset ID and creates
 * its ExtSyorui subfolder, then Import hands the first ZIP in that directory, with the docset ID,
 * to the shared ImportUtil.
 */
using System;

using System.IO;
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.ExportData.Model
{
	public class ImportCtx
	{
		/// <summary>作業ディレクトリ</summary>
		string _SessionDir = string.Empty;
		/// <summary>外部入力書類格納ディレクトリ</summary>
		string _ExtSyoruiDir = string.Empty;
		/// <summary>物件ID</summary>
		string _DocsetID = string.Empty;

		public void Init(string sessiondir, string docsetid)
		{
			this._SessionDir = sessiondir;
			_ExtSyoruiDir = System.IO.Path.Combine(_SessionDir, "ExtSyorui");
			if ( ! Directory.Exists(_ExtSyoruiDir)) Directory.CreateDirectory(_ExtSyoruiDir);
			_DocsetID = docsetid;
		}

		public Int64 Import()
		{
			ImportUtil ic = ImportUtil.Instatnce;

			ic.RegisterExtSyoruiDir(_ExtSyoruiDir);
			// 金庫へのAccessIDのセットは行わない

			string zippath = string.Empty;

			//
			// エクスポートデータが格納されたZIPを探す
			//
			string[] zips = Directory.GetFiles(_SessionDir, "*.zip");

			// Only the first path Directory.GetFiles returns is used; with no ZIP, zippath stays
			// empty and is still passed on.
			foreach (string s in zips)
			{
				zippath = s; break;
			}

			//
			// インポート処理を行う
			//
			string expectd = string.Empty;

			expectd = _DocsetID; // 物件IDが統合元受付番号となる。

			ic.Import(zippath, expectd);

			return 0;
		}
	}
}
