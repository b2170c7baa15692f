/*
 * Represents one document record as typed properties over the key/value bag held by EntityBase.
 * Every getter and setter reads or writes one fixed bag key, so an entity built from a database
 * record exposes that record's columns directly, and ToKVBag can write them back. Bag keys mix
 * ASCII and Japanese column names; IDs, dates and the delete flag go through the int, date and
 * bool accessors. The entity can also produce a SyoruiAccessor carrying an external anchor to
 * itself, and it opens its file by delegating to DocumentDA.
 */
using System;
using System.Collections.Generic;
using System.IO;

using JalsaLia.Util;
using JalsaLia.ExternalAccess.Anchor;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;

namespace JalsaLia.JALBEVIK.Document.Model
{
	/// <summary>
	/// 文書エンティティクラスです。
	/// </summary>
	public class DocumentEntity : EntityBase
	{
		#region コンストラクタ
		/// <summary>
		/// Starts with an empty bag. DocumentDA.Create fills in the ID, number and dates
		/// afterwards.
		/// </summary>
		public DocumentEntity()
		{
		}

		/// <summary>
		/// DocumentDA passes query records here, and AccessorToEntity passes null when it has no
		/// record.
		/// </summary>
		public DocumentEntity( IKVBag kvb ) : base( kvb )
		{
		}
		#endregion ////////////

		#region プロパティ＜Document＞
		/// <summary>
		/// 文書ID
		/// </summary>
		public int DocumentID
		{
			get { return getValueInt("documentid"); }
			set { setValueInt("documentid", value); }
		}
		
		/// <summary>
		/// 登録日
		/// </summary>
		public DateTime CreateDate
		{
			// The creation date lives in the DocumentDate column, not in a column named after the
			// property.
			get { return getValueDate("DocumentDate"); }
			set { setValueDate("DocumentDate", value ); }
		}
		/// <summary>
		/// 更新日
		/// </summary>
		public DateTime Update
		{
			get { return getValueDate("DocumentUpdate"); }
			set { setValueDate("DocumentUpdate", value); }
		}

		/// <summary>
		/// 削除されたデータであるか
		/// </summary>
		public bool Deleted
		{
			// The same DocumentDelFlag column that DocumentDA's not-deleted query option tests.
			get { return GetValueBool("DocumentDelFlag"); }
			set { SetValueBool("DocumentDelFlag", value); }
		}

		/// <summary>
		/// 格納起点ID
		/// </summary>
		public int BaseID
		{
			// BaseID is the column matched by DocumentDA.GetBaseDocumentList.
			get { return getValueInt("BaseID"); }
			set { setValueInt("BaseID", value); }
		}

		/// <summary>
		/// 格納フォルダID
		/// </summary>
		public int FolderID
		{
			get { return getValueInt("FolderID"); }
			set { setValueInt("FolderID", value); }
		}

		/// <summary>
		/// 格納枝番ID
		/// </summary>
		public int AttendID
		{
			get { return getValueInt("AttendID"); }
			set { setValueInt("AttendID", value); }
		}

		/// <summary>
		/// 拡張子
		/// </summary>
		public string FileExt
		{
			get { return getValueString("FileExt"); }
			set { setValueString("FileExt", value); }
		}

		/// <summary>
		/// 置換変数一覧
		/// </summary>
		public string VariableMap
		{
			get { return getValueString("変数一覧"); }
			set { setValueString("変数一覧", value); }
		}
		/// <summary>
		/// 文書分類
		/// </summary>
		public string Category
		{
			get { return getValueString("文書分類"); }
			set { setValueString("文書分類", value); }
		}
		/// <summary>
		/// 文書番号
		/// </summary>
		public string DocumentNo
		{
			// Filled by DocumentDA.Create from the "文書番号" numbering sequence, which has the same
			// name as this key.
			get { return getValueString("文書番号"); }
			set { setValueString("文書番号", value); }
		}
		/// <summary>
		/// 文書タイトル
		/// </summary>
		public string Title
		{
			get { return getValueString("文書タイトル"); }
			set { setValueString("文書タイトル", value); }
		}
		/// <summary>
		/// 文書メモ
		/// </summary>
		public string Memo
		{
			get { return getValueString("文書メモ"); }
			set { setValueString("文書メモ", value); }
		}
		/// <summary>
		/// 文書送付先
		/// </summary>
		public string SendTarget
		{
			get { return getValueString("文書送付先"); }
			set { setValueString("文書送付先", value); }
		}
		/// <summary>
		/// 文書作成者ID
		/// </summary>
		public int CreatorID
		{
			get { return getValueInt("文書作成者ID"); }
			set { setValueInt("文書作成者ID", value); }
		}
		/// <summary>
		/// 文書作成者名
		/// </summary>
		public string CreatorName
		{
			get { return getValueString("文書作成者名"); }
			set { setValueString("文書作成者名", value); }
		}
		/// <summary>
		/// 文書更新者ID
		/// </summary>
		public int UpdaterID
		{
			get { return getValueInt("文書更新者ID"); }
			set { setValueInt("文書更新者ID", value); }
		}
		/// <summary>
		/// 文書更新者名
		/// </summary>
		public string UpdaterName
		{
			get { return getValueString("文書更新者名"); }
			set { setValueString("文書更新者名", value); }
		}
		#endregion

		#region メソッド：アクセサ変換

		/// <summary>
		/// SyoruiAccessorに変換します。
		/// </summary>
		/// <returns></returns>
		public SyoruiAccessor ToSyoruiAccessor()
		{
			// The anchor identifies this document to external callers. "documentid" holds the ID,
			// and "sid" joins ID and title, so ID 12 titled "Plan" gives "(12)Plan".
			SyoruiAccessor acc = new SyoruiAccessor();

			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add( "documentid", this.DocumentID.ToString() );
			dict.Add( "sid", "(" + this.DocumentID.ToString() + ")" + this.Title );
			acc.Anchor = new ExternalAnchor( "LTADApps", "document", dict );

			acc.Bunrui = this.Category;
			acc.CreateDate = this.CreateDate;

			if ( !FileExt.IsBlank() )
			{
				// Dots are stripped, so ".pdf" becomes "pdf". A blank extension leaves FileType
				// unset.
				acc.FileType = this.FileExt.Replace(".", "");
			}

			acc.Title = this.Title;

			return acc;
		}

		#endregion ////////////
		#region メソッド：ファイル操作
		/// <summary>
		/// 文書ファイルストリームを開きます。
		/// </summary>
		/// <returns></returns>
		public Stream OpenDocumentStream()
		{
			// Uses a fresh DocumentDA on each call and passes the ID as its decimal string.
			DocumentDA da = new DocumentDA();
			return da.OpenDocumentStream( this.DocumentID.ToString() );
		}
		#endregion ////////////

	}
}
