/*
 * YoshikiJoho wraps one procedure form folder opened as an SdsShinseiFolder, reads its procedure
 * ID, names and template version from the folder's index data, copies its submittable files and
 * lazily opens its PackageRule.xml. YoshikiManager asks ResourceUpdateManager.Instance for the
 * newest folder or template version for a procedure ID. It then builds a YoshikiJoho over that
 * folder and rejects it unless the folder reports the same ID.
 */
namespace Legal.G2Bridge.Tokinet.DataModel.Yoshiki
{
	using System;
	using System.IO;
	using System.Collections.Generic;

	using Legal.FENROBEX.Tokinet.DataModel;
	using Legal.FENROBEX.Tokinet.DataModel.Rule;

	/// <summary>
	/// 手続様式を表すクラスです
	/// </summary>
	class YoshikiJoho : IYoshiki
	{
		#region インスタンス変数
		/// <summary>
		/// Opened once in the constructor and read by every member.
		/// </summary>
		SdsShinseiFolder _snfolder;

		/// <summary>
		/// Stays null until PackageRule is first read.
		/// </summary>
		SdsPackageRule _pkgRule;
		#endregion

		/// <summary>
		/// <see cref="YoshikiJoho"/>クラスのインスタンスを初期化します
		/// </summary>
		/// <param name="folderPath">手続様式フォルダのパス</param>
		internal YoshikiJoho(string folderPath)
		{
			// The folder is opened eagerly, so a bad path fails when the object is constructed.
			_snfolder = SdsShinseiFolder.Open(folderPath);
		}

		private SdsShinseiFolder YoshikiFolder { get { return _snfolder; } }

		private string GetPackageRuleFullPath()
		{
			return YoshikiFolder.MakeFullPath("PackageRule.xml");
		}

		#region IYoshiki メンバー

		/// <summary>
		/// 手続IDを取得します
		/// </summary>
		public string TetsuzukiID
		{
			// Each of these getters reads through IndexRdf.KanriJoho on every access; nothing is
			// cached here.
			get { return YoshikiFolder.IndexRdf.KanriJoho.TetsuzukiID; }
		}

		/// <summary>
		/// 手続名称を取得します
		/// </summary>
		public string TetsuzukiMeisho
		{
			get { return YoshikiFolder.IndexRdf.KanriJoho.TetsuzukiMeisho; }
		}

		/// <summary>
		/// 様式部分の名称を取得します
		/// </summary>
		public string TetsuzukiYoshikiMeisho
		{
			get { return YoshikiFolder.IndexRdf.KanriJoho.TetsuzukiYoshikiMeisho; }
		}

		/// <summary>
		/// テンプレートのバージョンを取得します
		/// </summary>
		public string TemplateVersion
		{
			get { return YoshikiFolder.IndexRdf.KanriJoho.TemplateVersion; }
		}

		#endregion

		#region IYoshiki メンバー


		/// <summary>
		/// 提出可能な全てのファイルをコピーします
		/// </summary>
		/// <param name="targetDir">コピー先</param>
		public void CopySubmitItems(string targetDir)
		{
			// フォルダが無ければ作る
			if (!Directory.Exists(targetDir))
				Directory.CreateDirectory(targetDir);

			// 提出可能なファイル一覧を取得
			SdsSubmitShinseiItemCollection sitms = YoshikiFolder.GetSubmitItems();
			// Each file keeps its RelPath under targetDir, so the submit items' folder layout is
			// reproduced.
			IEnumerable<SdsSubmitFileInfo> fls = sitms.GetAllFileInfo();
			foreach (SdsSubmitFileInfo fl in fls)
			{
				string destFullPath = Path.Combine(targetDir, fl.RelPath);
				string destDir = Path.GetDirectoryName(destFullPath);

				// Needed for each file because RelPath can point into subfolders that do not exist
				// yet.
				if (!Directory.Exists(destDir))
					Directory.CreateDirectory(destDir);

				// Overwrite is true, so files already in the target are replaced.
				File.Copy(fl.FullPath, destFullPath, true);
			}
		}

		/// <summary>
		/// パッケージ定義ファイルを取得します
		/// </summary>
		public ISdsPackageRule PackageRule
		{
			get
			{
				// Opened on first access and reused afterwards; there is no lock around this
				// check.
				if (_pkgRule == null)
					_pkgRule = SdsPackageRule.Open(GetPackageRuleFullPath());

				return _pkgRule;
			}
		}

		#endregion

		public void ExtractTo(string destinationDir) {
			YoshikiFolder.CloneCopyTo(destinationDir);
		}
	}

	/// <summary>
	/// 手続の様式ファルを管理するインターフェイスを表しています
	/// </summary>
	public class YoshikiManager : IYoshikiManager {
		///<inheritdoc/>
		public IYoshiki GetLatestYoshikiByTetsuzukiID(string tetsuzukiID) {
			string path = this.GetLastestYoshikiFolder(tetsuzukiID);

			YoshikiJoho yj = new YoshikiJoho(path);
			// string.Equals here is ordinal and case-sensitive, so a folder reporting the ID with
			// any difference is rejected.
			if (yj.TetsuzukiID.Equals(tetsuzukiID) == false)
				throw new Exception("手続様式が得られませんでした");

			return yj;
		}

		///<inheritdoc/>
		public string GetLatestTemplateVersionByTetsuzukiID(string tetsuzukiID) {
			return ResourceUpdateManager.Instance.GetLatestTemplateVersionByTetsuzukiID(tetsuzukiID);
		}

		/// <summary>
		/// 最新のリソースフォルダを取得します
		/// </summary>
		/// <returns>最新のリソースフォルダ</returns>
		public string GetLastestResouceFolder() {
			// Always asks for the newest folder of the DownloadResourceType.Yoshiki resource type.
			return ResourceUpdateManager.Instance.GetLastestResouceFolder(DownloadResourceType.Yoshiki);
		}

		/// <summary>
		/// 指定した手続の最新様式のフォルダを取得します
		/// </summary>
		/// <param name="tetsuzukiID">手続ID</param>
		/// <returns>指定した手続の最新様式フォルダのパス</returns>
		public string GetLastestYoshikiFolder(string tetsuzukiID) {
			return ResourceUpdateManager.Instance.GetLastestYoshikiFolder(tetsuzukiID);
		}
	}
}
