/*
 * Builds the attribute record for one exported rightspecific XML in the same shape as
 * ExportTodokedeInfo, and ImportUtil.LoadInfoXML builds it for YousikiKubun "3". Load differs in a
 * few ways: it uses category code "3", always marks the file unsigned, reads the name and address
 * through SikibetuUtil.LoadRightspecific, and keeps no reference to the parsed data. Create and
 * Import pass the object to ExportUtil to write or read the info XML.
 */
using System;
using System.IO;
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.ExportData.Model
{
	/// <summary>
	/// エキスポートする際の届出情報格納用クラス。
	/// ItokodeInfoらにより作成されたXMLファイルコンテナよりロードする。
	/// </summary>
	public class ExportTokuteiFileInfo : IExportInfo
	{
		/// <summary>公開鍵</summary>
		public string KeyPairPublicKey { get; set; }
		/// <summary>秘密鍵</summary>
		public string KeyPairPrivateKey { get; set; }

		/// <summary>関係様式区分</summary>
		public string KankeiYoshikiKubun { get; set; }
		/// <summary>処理状況区分</summary>
		public string ShoriJokyoKubun { get; set; }


		/// <summary>件名</summary>
		public string Kemmei { get; set; }
		/// <summary>署名の有無</summary>
		public string ShomeiUmuFlag { get; set; }
		/// <summary>作成日時</summary>
		public string SakuseiNichiji { get; set; }
		/// <summary>最終更新日時</summary>
		public string SaishuKoshinNichiji { get; set; }
		/// <summary>申請者氏名</summary>
		public string ShinseishaShimei { get; set; }
		/// <summary>申請者住所</summary>
		public string ShinseishaJusho { get; set; }
		/// <summary>物件数</summary>
		public string BukkenKensu { get; set; }

		/// <summary>元ファイル名</summary>
		public string SrcFileName { get; set; }
		/// <summary>元ファイルパス</summary>
		public string SrcFilePath { get; set; }

		/// <summary>スタイルシートファイル名</summary>
		public string StyleSheetFileName { get; set; }
		/// <summary>スタイルシートファイルパス</summary>
		public string StyleSheetFilePath { get; set; }

		/// <summary>
		/// XMLファイルからロードして、情報クラスを初期化する。
		/// </summary>
		/// <param name="filepath">XMLファイルパス</param>
		/// <param name="sspath">スーテートシートパス</param>
		public void Load(string filepath, string sspath)
		{
			KeyPairPublicKey = string.Empty;
			KeyPairPrivateKey = string.Empty;

			KankeiYoshikiKubun = "3";
			ShoriJokyoKubun = "4";

			this.SrcFilePath = filepath;
			this.SrcFileName = System.IO.Path.GetFileName(filepath);

			this.StyleSheetFilePath = sspath;
			this.StyleSheetFileName = System.IO.Path.GetFileName(sspath);

			// The stamp follows the same rule as for the claim form: the text after the first
			// underscore, minus ".xml". For example, rightspecific_ plus a 14-character stamp
			// gives that stamp, and any other length falls back to the DateTime.MinValue string.
			string st = System.IO.Path.GetFileName(filepath).ToLower();

			st = st.Substring(st.IndexOf("_") + 1);
			st = st.Replace(".xml", string.Empty);

			if (st.Length != 14)
			{
				st = SikibetuUtil.GetDateTimeStrDateAndTime(DateTime.MinValue);
			}

			// The parsed file supplies only the applicant's name and address below; its
			// KenrisyaSikibetu value is not copied into this record.
			Legal.Sikibetu.Kenrisya.Model.TSJTokuteiFileData tc = SikibetuUtil.LoadRightspecific(filepath);


			// 件名
			Kemmei = "取得者特定ファイル";

			// 署名の有無
			ShomeiUmuFlag = "0";

			// 申請者
			// 依頼者として扱わない

			// 代理人
			// 依頼者として扱わない

			// 作成日時
			SakuseiNichiji = SikibetuUtil.DateStrToNormalDateFormat(st);
			// Creation and last-update times are always the same value here, both taken from the
			// file-name stamp.
			SaishuKoshinNichiji = SikibetuUtil.DateStrToNormalDateFormat(st);

			ShinseishaShimei = tc.KenrisyaSimei;
			ShinseishaJusho = tc.KenrisyaJuusyo;

			BukkenKensu = "0";
		}

		/// <summary>
		/// インスタンスからXMLを作成する。
		/// </summary>
		/// <param name="filepath">作成先XMLファイルパス</param>
		public void Create(string filepath)
		{
			ExportUtil.CreateInfoXML(this, filepath);
		}

		/// <summary>
		/// XMLファイルから、インスタンスを作成する。
		/// </summary>
		/// <param name="filepath"></param>
		public void Import(string filepath)
		{
			ExportUtil.ImportInfoXML(this, filepath);
		}
	}
}
