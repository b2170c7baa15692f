/*
 * Builds the attribute record for one exported claim-form XML and moves it to and from an info
 * XML. Load sets fixed category codes, the source and stylesheet paths, a 14-character stamp cut
 * from the file name, the signature flag, and the applicant's name and address read from the
 * parsed form. Create and Import pass the whole object to ExportUtil. ImportUtil.LoadInfoXML
 * builds this class for a form whose YousikiKubun is "2" and calls only Import on it.
 */
using System;
using Legal.Sikibetu.KeyPair;
using Legal.Sikibetu.Kenrisya.Model;
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.ExportData.Model
{
	/// <summary>
	/// エキスポートする際の届出情報格納用クラス。
	/// ItokodeInfoらにより作成されたXMLファイルコンテナよりロードする。
	/// </summary>
	public class ExportTodokedeInfo : IExportInfo
	{
		TSJTodokedeData _TodokedeData = null;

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
			KankeiYoshikiKubun = "2";
			ShoriJokyoKubun = "4";

			this.SrcFilePath = filepath;
			this.SrcFileName = System.IO.Path.GetFileName(filepath);

			this.StyleSheetFilePath = sspath;
			this.StyleSheetFileName = System.IO.Path.GetFileName(sspath);

			// The stamp is whatever follows the first underscore, with ".xml" removed. The name is
			// lowercased first, so ".XML" is removed too. For claimform_ plus 14 characters plus
			// .xml, as TSJKenrisyaRequestCtx.Exec names its files, st ends up as those 14
			// characters. With no underscore, IndexOf gives -1 and the whole name is kept.
			string st = System.IO.Path.GetFileName(filepath).ToLower();

			st = st.Substring(st.IndexOf("_") + 1);
			st = st.Replace(".xml", string.Empty);

			// Any other length is replaced by the string SikibetuUtil builds for
			// DateTime.MinValue, so both date properties still get a value.
			if (st.Length != 14)
			{
				st = SikibetuUtil.GetDateTimeStrDateAndTime(DateTime.MinValue);
			}

			TSJTodokedeData tc = new TSJTodokedeData();

			tc = SikibetuUtil.LoadClaimform(filepath);

			// Both keys are left empty, and ImportUtil.LoadInfoXML registers a key pair only when
			// both keys read back are non-empty.
			KeyPairPublicKey = string.Empty;
			KeyPairPrivateKey = string.Empty;

			// 件名
			Kemmei = "登記識別情報通知取得用届出様式";

			// 署名の有無
			if (tc.IsSigned)
			{
				ShomeiUmuFlag = "1";
			}
			else
			{
				ShomeiUmuFlag = "0";
			}

			// 申請者
			// 依頼者として扱わない

			// 代理人
			// 依頼者として扱わない

			// 作成日時
			SakuseiNichiji = SikibetuUtil.DateStrToNormalDateFormat(st);
			SaishuKoshinNichiji = SikibetuUtil.DateStrToNormalDateFormat(st);

			ShinseishaShimei = tc.KenrisyaSimei;
			ShinseishaJusho = tc.KeinrisyaJuusyo;

			BukkenKensu = "0";

			_TodokedeData = tc;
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
