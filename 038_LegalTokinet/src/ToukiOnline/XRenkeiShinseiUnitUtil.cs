/*
 * Imports finished online-application cases into new case folders. ImportShinseiUnit creates a
 * GUID-named work folder and writes an empty session file there through makeImportSessionFile. It
 * then runs LtokinetExchanger.exe with the OlAnkenImport action, waits for it to exit and reloads
 * the same session file as the result. If the first Results element has State "0", each Result
 * element is built by MakeImportShinseiUnit into its own fresh GUID folder, and the folders of
 * failed units are deleted and skipped. The paths of the folders that were built are returned, or
 * null when the session file or the state check fails.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Diagnostics;
using JalsaLia.Util.IO;
using Legal.FENROBEX.Tokinet.DataModel;

using Legal.Tokinet.ToukiOnline.ShinseiEditor;
using Legal.Tokinet.ToukiOnline;
using Legal.Tokinet.ToukiOnline.YoshikiSelect;
using JalsaLia.Util.Logging;
using Legal.Tokinet.OnlineShinsei.Shinsei;

#endregion

namespace Legal.Tokinet.ToukiOnline
{
	/// <summary>
	/// オンライン申請事件ノードのインポートを扱う
	/// </summary>
	public class XRenkeiShinseiUnitUtil
	{
		private static JalsaLia.Util.Logging.ILog Log =
			JalsaLia.Util.Logging.Logger.GetLog(typeof(XRenkeiShinseiUnitUtil));

		#region シングルトン
		/// <summary>
		/// クラスのインスタンスを取得します。
		/// </summary>
		public static XRenkeiShinseiUnitUtil Instance
		{
			get
			{
				// Created on first access and reused afterwards.
				if (_instance == null)
				{
					// インスタンスを生成する
					_instance = new XRenkeiShinseiUnitUtil();
				}

				return _instance;
			}
		}
		private static XRenkeiShinseiUnitUtil _instance = null;
		#endregion

		/// <summary>
		/// オンライン申請の処理が終了している、未インポートの事件フォルダパスを配列で取得
		/// </summary>
		/// <returns></returns>
		public string[] ImportShinseiUnit()
		{
			// Each import call gets its own work folder for the session file and the exchanger's
			// files.
			string tempBaseFolder = OLShinseiIchiranUtility.GetOLShinseiTempFolder();
			string tempFolder;
			tempFolder = Path.Combine(tempBaseFolder, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(tempFolder);

			string sessionFile = this.makeImportSessionFile(tempFolder);
			if (string.IsNullOrEmpty(sessionFile))
			{
				// An empty path means the session file could not be written.
				return null;
			}

			// The exchanger gets the session path and the work folder, and afterwards the same
			// path is read back as the result document.
			using (Process p = Process.Start(
				Path.Combine(AnkenUtility.Instance.StartupDirPath, "LtokinetExchanger.exe"),
				"/Action=OlAnkenImport " +
				"/SessionFile=\"" + sessionFile + "\" " +
				"/WorkDir=\"" + tempFolder + "\""))
			{
				// Blocks with no timeout until the exchanger exits.
				p.WaitForExit();
			}

			// 結果のセッションファイルを取得
			XDocument resultsDoc = XDocument.Load(sessionFile);

			if (resultsDoc != null)
			{
				// 必ず先頭の1つ
				bool success = false;
				// Only the first Results element is looked at: a missing State, an empty State or
				// any value other than "0" leaves success false and the loop stops.
				foreach (XElement results in resultsDoc.Descendants("Results"))
				{
					if (results.Element("State") == null) break;
					string state = results.Element("State").Value;
					if (string.IsNullOrEmpty(state)) break;
					if (state != "0") break;

					success = true;
					break;
				}

				// エラーが1件でもあれば終了
				if (!success) return null;

				XElement resultElm = new XElement("Results");
				List<string> folderList = new List<string>();

				// All case folders of one import share one parent GUID folder, separate from the
				// work folder.
				string tempJigyo = Path.Combine(OLShinseiIchiranUtility.GetOLShinseiTempFolder(), Guid.NewGuid().ToString("N"));
				foreach(XElement resultUnit in resultsDoc.Descendants("Result"))
				{
					string tempKoteiPath = Path.Combine(tempJigyo, Guid.NewGuid().ToString("N"));
					Directory.CreateDirectory(tempKoteiPath);
					// A null return means the unit was rejected or failed, so its half-built
					// folder is removed.
					XElement shinseiUnit = MakeImportShinseiUnit(tempKoteiPath, resultUnit);
					if (shinseiUnit == null)
					{
						// ダメだったらおしまい．
						Directory.Delete(tempKoteiPath,true);
						continue;
					}

					resultElm.Add(shinseiUnit);
					folderList.Add(tempKoteiPath);
				}

				// This is an empty array when the state is "0" but there are no Result elements or
				// every unit was skipped.
				return folderList.ToArray();
			}

			return null;
		}


		/// <summary>
		/// 申請単位ファイルを作る
		/// </summary>
		/// <param name="ankenFolder">事件フォルダパス</param>
		/// <param name="result">結果のXMLノード</param>
		/// <returns>申請単位ファイルのエレメント　nullのとき失敗．</returns>
		private XElement MakeImportShinseiUnit(string ankenFolder, XElement result)
		{
			// The returned element carries the folder and a state label, but the caller only
			// checks it for null.
			XElement element = new XElement("ShinseiUnit");

			// 事件フォルダパス
			element.Add(new XElement("フォルダ", ankenFolder));

			try
			{
				#region 申請ファイル作成
				// --- 申請ファイル ---
				ShinseiEditCtx shinseiFile = new ShinseiEditCtx();
				shinseiFile.SetAnkenFolderPath(ankenFolder);

				
				// --- アンケンファイル ---
				AnkenCtx ankenCtx = new AnkenCtx();
				// A missing child element throws here, and the outer catch turns that into null.
				ankenCtx.AnkenMei = result.Element("AnkenMei").Value;
				ankenCtx.TetsudukiId = result.Element("TetsudukiID").Value;
				ankenCtx.NofuFurigana = result.Element("Nofusya").Value;
				ankenCtx.Status = AnkenStatus.SakuseiChuu;

				{
					// The procedure ID prefix picks a category label, and an ID matching none of
					// the prefixes leaves the label empty.
					string yoshikiID = ankenCtx.TetsudukiId;
					string signs = string.Empty;
					if (yoshikiID.StartsWith("HM05", StringComparison.OrdinalIgnoreCase) == true)
					{
						signs = "申請";
					}
					else if (yoshikiID.StartsWith("HM06", StringComparison.OrdinalIgnoreCase) == true)
					{
						signs = "申請";
					}
					else if (yoshikiID.StartsWith("HM07", StringComparison.OrdinalIgnoreCase) == true)
					{
						signs = "後見";
					}
					else if (yoshikiID.StartsWith("HM08", StringComparison.OrdinalIgnoreCase) == true)
					{
						signs = "債権";
					}
					else if (yoshikiID.StartsWith("HM09", StringComparison.OrdinalIgnoreCase) == true)
					{
						signs = "供託";
					}
					else if (yoshikiID.StartsWith("HM10", StringComparison.OrdinalIgnoreCase) == true)
					{
						signs = "電子公証";
					}
					else if (yoshikiID.StartsWith("HM12", StringComparison.OrdinalIgnoreCase) == true)
					{
						signs = "動産";
					}
					else if (yoshikiID.StartsWith("信託目録", StringComparison.OrdinalIgnoreCase) == true)
					{
						signs = "目録";
					}

					// A non-empty initial application number marks a correction: an HM05 ID
					// becomes "補正", while an HM07 ID becomes "後見補正".
					if (string.IsNullOrEmpty(result.Element("ShokaiShinseiBangou").Value) == false)
					{
						if (signs == "申請")
						{
							signs = "補正";
						}
						else
						{
							signs += "補正";
						}
					}

					// 書式を取り下げている場合、作成しない
					YoshikiInfoCollection yCol = new YoshikiInfoCollection(ShinseiType.NoSelect);
					// A withdrawn form gets the withdrawal suffix in the same way as a correction.
					if (yCol.IsTorisage(ankenCtx.TetsudukiId) == true)
					{
						if (signs == "申請")
						{
							signs = "取下";
						}
						else
						{
							signs += "取下";
						}
					}

					// Any correction or withdrawal is rejected here, so only plain cases are
					// imported; for example, an HM08 ID with no initial number that is not
					// withdrawn keeps the name "債権".
					if (signs.Contains("補正") || signs.Contains("取下"))
						return null;

					ankenCtx.TetsudukiMei = signs;
				}
				
				
				// "2" and "3" copy the application folder and set the status to SakuseiZumi with
				// the labels 作成済 and 未送信, "1" keeps SakuseiChuu with the label 作成中, and any other
				// value rejects the unit.
				string statusJyotai = result.Element("ShoriJokyoKubun").Value;
				if (statusJyotai == "2" || statusJyotai == "3")
				{
					// 申請フォルダのコピー
					IOUtils.CopyDirectory(result.Element("ShinseiFolder").Value, shinseiFile.ShinseiFolder);
					if (statusJyotai == "2")
					{
						// ステータスファイルの更新
						ankenCtx.Status = AnkenStatus.SakuseiZumi;
						element.Add(new XElement("状態", "作成済"));
					}
					else
					{
						// ステータスファイルの更新
						ankenCtx.Status = AnkenStatus.SakuseiZumi;
						element.Add(new XElement("状態", "未送信"));
					}
				}
				else if (statusJyotai == "1")
				{
					//作成中
					element.Add(new XElement("状態", "作成中"));
				}
				else
				{
					//その他の場合は作成しない。
					return null;
				}

				// Every accepted unit also gets a copy of the application folder in
				// LglShinseiFolder, and the image scan below reads from that copy.
				IOUtils.CopyDirectory(result.Element("ShinseiFolder").Value, shinseiFile.LglShinseiFolder);

				// 申請フォルダ内の外字画像を外字フォルダにコピーする。
				foreach(string bmpFile in Directory.GetFiles(shinseiFile.LglShinseiFolder, "*.bmp"))
				{
					// The external-font folder is created only when at least one image is found.
					if (Directory.Exists(shinseiFile.ExtFontsFolder) == false)
					{
						Directory.CreateDirectory(shinseiFile.ExtFontsFolder);
					}

					// Without the overwrite flag, an existing file of the same name makes
					// File.Copy throw, and that rejects the unit.
					File.Copy(bmpFile, Path.Combine(shinseiFile.ExtFontsFolder, Path.GetFileName(bmpFile)));
				}
				foreach (string pngFile in Directory.GetFiles(shinseiFile.LglShinseiFolder, "*.png"))
				{
					if (Directory.Exists(shinseiFile.ExtFontsFolder) == false)
					{
						Directory.CreateDirectory(shinseiFile.ExtFontsFolder);
					}

					// PNG images overwrite any existing file of the same name.
					File.Copy(pngFile, Path.Combine(shinseiFile.ExtFontsFolder, Path.GetFileName(pngFile)), true);
				}
				// ------------------------------------------------------------------------------
							

				// --- 添付書類フォルダのコピー ---
				IOUtils.CopyDirectory(result.Element("TempuFolder").Value, shinseiFile.TenpuShoruiFolder);
				
				// When Open returns null, the form name is left unset and the import goes on.
				SdsShinseiFolder shinseiFolder = SdsShinseiFolder.Open(shinseiFile.LglShinseiFolder);

				if (shinseiFolder != null)
				{
					ankenCtx.YoshikiMei = shinseiFolder.IndexRdf.KanriJoho.TetsuzukiYoshikiMeisho;
				}

				// アンケン情報ファイルの更新
				XDocument ankenShinseiUnit = XDocument.Load(Path.Combine(shinseiFile.LglShinseiFolder, ankenCtx.TetsudukiId + ".xml"));
				// The index XML is named after the procedure ID; if that file is missing, Load
				// throws and the unit is rejected.
				if (ankenShinseiUnit != null) AnkenCtxManager.Instance.UpdateFromXml(ankenShinseiUnit, ankenCtx);
				// The case info file is written last, so it only appears after every copy has
				// succeeded.
				AnkenCtxManager.Instance.CreateAnkenInfoXml(ankenFolder, ankenCtx);
				return element;
				#endregion
			}
			catch
			{
				// Any failure yields null, and the caller then deletes the unit's folder.
				return null;
			}
		}

		/// <summary>
		/// オンライン申請開始指示・終了確認・情報照会開始指示・終了確認を行うセッションファイルを作る
		/// </summary>
		/// <param name="workDir">作業フォルダ</param>
		/// <returns>セッションファイルパス</returns>
		private string makeImportSessionFile(string workDir)
		{
			try
			{
				// The Requests element stays empty, so the file holds only the bare session
				// structure for the exchanger to fill in.
				XDocument session = new XDocument();
				XElement sessionElm = new XElement("ExportSession");
				XElement requestsElm = new XElement("Requests");

				sessionElm.Add(requestsElm);
				session.Add(sessionElm);

				// A GUID name without an extension keeps the file name unique within the work
				// folder.
				string sessionFile = Path.Combine(workDir, Guid.NewGuid().ToString("N"));

				//セッションファイル名は作業フォルダ内で一意なファイル名とする
				session.Save(sessionFile);
				return sessionFile;
			}
			catch
			{
			}

			// The empty string is the failure signal that ImportShinseiUnit checks with
			// IsNullOrEmpty.
			return string.Empty;
		}
	}
}
