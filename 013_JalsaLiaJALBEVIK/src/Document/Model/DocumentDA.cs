/*
 * Reads and writes document records in the "Document" table over the "NgmMain" pooled connection,
 * and converts between those records (DocumentEntity) and the external SyoruiAccessor form.
 * Queries are built by merging small expression lists, one from each option builder, into a
 * QueryCondition. Get and GetBaseDocumentList both merge the not-deleted option with an ID or
 * base-ID filter. When file content is supplied, saving goes through DocumentFileInfo first, and
 * the table row is written only after the upload succeeds. New entities get their ID and document
 * number from the shared numbering services, and today's date as both their created and updated
 * dates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JalsaLia.Database;
using JalsaLia.Util;
using JalsaLia.Util.IO;
using JalsaLia.Util.Logging;

using Legal.G2Bridge.G2Storage;
using G2Serv = Legal.G2Bridge.G2Storage.G2Serv;

using JalsaLia.ExternalAccess.Anchor;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;

namespace JalsaLia.JALBEVIK.Document.Model
{
	/// <summary>
	/// ドキュメントデータアクセスクラスです。
	/// </summary>
	public class DocumentDA : IDocumentConditionProvider
	{
		private static ILog _log = Logger.GetLog(typeof(DocumentDA));

		#region 定数宣言
		//----------------------------------------------
		//定数の宣言
		//----------------------------------------------
		private const string CONNECTION_NAME = "NgmMain";

		/// <summary>
		/// Table name used for queries and writes. It is also the key under which new document IDs
		/// are numbered in Create.
		/// </summary>
		private const string TBL_DOCUMENT = "Document";
		#endregion

		#region メソッド：Create

		/// <summary>
		/// Documentエンティティを生成します。
		/// </summary>
		/// <returns></returns>
		public static DocumentEntity Create( SyoruiAccessor accs )
		{
			DocumentEntity result = null;
			// A null accessor gives a blank entity; otherwise the accessor's fields are copied
			// over. In both cases the numbering below overwrites the ID, number and dates.
			if ( accs == null )
			{
				//パラメータなし
				result = new DocumentEntity();
			}
			else
			{
				//パラメータあり
				result = AccessorToEntity( accs );
			}

			//IDの採番
			string id = G2Serv.NgmIdServ.Instance.GetNextIDStr( TBL_DOCUMENT );
			// The ID service returns a string, so it is converted to int for the entity's
			// DocumentID.
			result.DocumentID = CastUtility.ToInt( id );
			//文書番号の採番
			result.DocumentNo = G2Serv.NgmNoServ.Instance.GetNextNo( "文書番号" );
			//日付
			DateTime now = DateTime.Today;
			// DateTime.Today carries no time of day, so both dates are stored as midnight of the
			// current day. This replaces any CreateDate copied from the accessor.
			result.CreateDate = now;
			result.Update = now;

			return result;
		}
		#endregion

		#region メソッド：IDocumentConditionProvider メンバ
		/// <summary>
		/// 指定された文書IDの文書情報を取得します。
		/// </summary>
		/// <param name="documentid"></param>
		/// <returns></returns>
		public DocumentEntity Get( string documentid )
		{
			// Merges the not-deleted filter with an ID filter and reads one record. The record is
			// wrapped as-is in a DocumentEntity.
			QueryCondition cond = new QueryCondition();
			cond.TableName = TBL_DOCUMENT;

			cond.MergeExpressions( GetNoDeletedOption() );
			cond.MergeExpressions( GetSpecificIDCondition(documentid) );

			IDBProvider provider = GetProvider();
			IKVBag kvb = provider.GetSingleRecord( cond );

			DocumentEntity result = new DocumentEntity( kvb );
			return result;
		}

		/// <summary>
		/// 文書情報を登録、更新します。
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="sr"></param>
		/// <returns></returns>
		public bool Set( DocumentEntity entity, Stream sr )
		{
			// Returns false for a null entity, for a failed upload, and when writing the row
			// throws. Exceptions are logged, not rethrown.
			bool result = false;

			if ( entity == null ) { return false; }

			// File content is optional. With no stream only the table row is written. With a
			// stream the file is uploaded first, so a row is never updated for content that failed
			// to store.
			if ( sr != null )
			{
				DocumentFileInfo finfo = new DocumentFileInfo( entity.DocumentID.ToString() );
				if ( !finfo.UploadFile(entity, sr) )
				{
					//ファイルの保存に失敗したら以下の動作は行わない
					return false;
				}
			}
			try
			{
				// Only the date part is kept, as in Create.
				entity.Update = DateTime.Today;

				IKVBag kvb = entity.ToKVBag();
				IDBProvider provider = GetProvider();
				result = provider.Set( TBL_DOCUMENT, kvb );
			}
			catch (Exception e)
			{
				_log.Write( e );
			}
			return result;
		}

		/// <summary>
		/// 指定された起点に属する文書情報リストを取得します。
		/// </summary>
		/// <param name="baseid"></param>
		/// <returns></returns>
		public IList<DocumentEntity> GetBaseDocumentList(string baseid)
		{
			QueryCondition cond = new QueryCondition();
			cond.TableName = TBL_DOCUMENT;

			// Same not-deleted filter as Get, combined with a BaseID match so only that base's
			// documents come back.
			cond.MergeExpressions( GetNoDeletedOption() );
			cond.MergeExpressions( GetBaseDocumentOption(baseid) );

			return GetList(cond);
		}

		/// <summary>
		/// 文書情報リストを取得します。
		/// </summary>
		/// <param name="cond"></param>
		/// <returns></returns>
		public IList<DocumentEntity> GetList( QueryCondition cond )
		{
			// Converts every record of the result into an entity, in result order. An empty result
			// gives an empty list, not null.
			IList<DocumentEntity> entlist = new List<DocumentEntity>();

			IDBProvider provider = GetProvider();
			IKVBagList kvbl = provider.Get( cond );

			foreach ( IKVBag kvb in kvbl )
			{
				DocumentEntity entity = new DocumentEntity( kvb );
				entlist.Add( entity );
			}

			return entlist;
		}
		#endregion

		#region プライベートメソッド
		/// <summary>
		/// DB接続を取得します。
		/// </summary>
		/// <returns></returns>
		private IDBProvider GetProvider()
		{
			IDBProvider provider = null;
			try
			{
				// When the pool throws, the error is logged and null is returned, so callers
				// receive a null provider rather than the exception.
				provider = G2ConnectionPool.Instance.GetProvider( CONNECTION_NAME );
			}
			catch ( Exception e )
			{
				_log.Write( e, "Documentテーブルへの接続取得に失敗" );
			}
			return provider;
		}
		#endregion ////////////

		#region 型変換

		/// <summary>
		/// AccessorをEntityに変換します。
		/// </summary>
		/// <param name="ac"></param>
		/// <returns></returns>
		public static DocumentEntity AccessorToEntity( SyoruiAccessor ac )
		{
			return AccessorToEntity( null, ac );
		}

		/// <summary>
		/// AccessorをEntityに変換します。
		/// </summary>
		/// <param name="kvb"></param>
		/// <param name="ac"></param>
		/// <returns></returns>
		public static DocumentEntity AccessorToEntity( IKVBag kvb, SyoruiAccessor ac )
		{
			// A null accessor yields null. Otherwise the entity starts from the given bag, or from
			// none, and only category, title, extension and creation date are copied over.
			if ( ac == null ) { return null; }

			DocumentEntity entity = new DocumentEntity( kvb );
			try
			{
				entity.Category = ac.Bunrui;
				entity.Title = ac.Title;

				if ( !ac.FileType.IsBlank() )
				{
					// Stored without dots, so ".docx" becomes "docx". A blank file type leaves the
					// entity's extension untouched.
					entity.FileExt = ac.FileType.Replace( ".", "" );
				}
				if ( ac.CreateDate.HasValue )
				{
					entity.CreateDate = ac.CreateDate.Value;
				}
			}
			catch ( Exception e )
			{
				// A failure part-way leaves the fields already copied in place, and the partly
				// filled entity is still returned.
				_log.Write( e, "型変換エラーが発生しました" );
			}
			return entity;
		}

		/// <summary>
		/// EntityをAccessorに変換します。
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		public static SyoruiAccessor ToSyoruiAccessor( DocumentEntity entity )
		{
			if ( entity == null ) { return null; }

			SyoruiAccessor acc = new SyoruiAccessor();
			try
			{
				Dictionary<string, string> dict = new Dictionary<string, string>();
				// Unlike DocumentEntity.ToSyoruiAccessor, this anchor carries an empty parameter
				// dictionary, and FileExt is copied without removing dots.
				acc.Anchor = new ExternalAnchor( "LTADApps", "document", dict );

				acc.Title = entity.Title;
				acc.Bunrui = entity.Category;
				acc.CreateDate = entity.CreateDate;
				acc.FileType = entity.FileExt;

			}
			catch ( Exception e )
			{
				_log.Write( e, "型変換エラーが発生しました" );
			}
			return acc;
		}
		#endregion

		#region ファイル操作

		/// <summary>
		/// ドキュメントファイルをストリームで開きます。
		/// </summary>
		/// <param name="documentid"></param>
		/// <returns></returns>
		public Stream OpenDocumentStream( string documentid )
		{
			//パスを求める
			string dir = getHashDirectoryPath( documentid );
			if ( !Directory.Exists(dir) ) { return null; }

			//ファイル名
			string fileName = string.Empty;	//このクラスではパスがわからない

			Stream stream = File.OpenRead( fileName );
			return stream;
		}

		#endregion ////////////

		#region <<QueryCondition要素>>
		/// <summary>
		/// 削除されていないデータ
		/// </summary>
		/// <returns></returns>
		public IList<QueryExpression> GetNoDeletedOption()
		{
			// Each option builder returns a one-element list, so its result can be passed straight
			// to QueryCondition.MergeExpressions and several can be combined.
			List<QueryExpression> result = new List<QueryExpression>();

			QueryExpression exp = QueryExpression.Create( "DocumentDelFlag", QueryOperator.NumEqual, "1", true );
			result.Add( exp );

			return result;
		}

		/// <summary>
		/// 指定されたIDのデータ
		/// </summary>
		/// <param name="documentid"></param>
		/// <returns></returns>
		public IList<QueryExpression> GetSpecificIDCondition( string documentid )
		{
			List<QueryExpression> result = new List<QueryExpression>();

			// The ID string goes into the expression unconverted, paired with a numeric-equality
			// operator.
			QueryExpression exp = QueryExpression.Create( "DocumentID", QueryOperator.NumEqual, documentid );
			result.Add( exp );

			return result;
		}

		/// <summary>
		/// 起点に属する文書データ
		/// </summary>
		/// <returns></returns>
		public IList<QueryExpression> GetBaseDocumentOption(string baseid)
		{
			List<QueryExpression> result = new List<QueryExpression>();

			QueryExpression exp = QueryExpression.Create( "BaseID", QueryOperator.NumEqual, baseid );
			result.Add( exp );

			return result;
		}

		#endregion ////////////
		#region プライベートメソッド

		/// <summary>
		/// 指定されたドキュメントIDのパスを取得します。
		/// </summary>
		/// <param name="documentid"></param>
		/// <returns></returns>
		private string getHashDirectoryPath( string documentid )
		{
			string hashDir = string.Empty;

			int did = CastUtility.ToInt( documentid );

			return hashDir;
		}
		#endregion ////////////
	}
}
