/*
 * Manages a document's files on disk without touching the database. Each document ID maps to its
 * own folder under the storage data path, split into a 4\2\2\2 digit tree from the zero-padded ID.
 * That folder holds one file per revision, named by the three-digit revision and the extension,
 * plus an "inf" control file recording the current revision and extension, and an "editlog" file
 * that gains one line per upload. Uploading saves the new revision file first, updates the control
 * file only after that save succeeds, and then logs the edit; reading resolves the current
 * revision's file from the control file. Control data is stored as key="value" pairs written back
 * to back and parsed by a small character state machine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using JalsaLia.Util;
using JalsaLia.Util.IO;
using JalsaLia.Util.Logging;

using JalsaLia.JALBEVIK.Document.Model;

using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.G2Storage;

namespace JalsaLia.JALBEVIK.Document.Model
{
	/// <summary>
	/// ドキュメントファイル情報クラスです。
	/// </summary>

	/*
	 * 注意：このクラスではDBへのアクセスは行いません！
	 */
	public class DocumentFileInfo
	{
		#region 静的変数
		//log
		private static ILog _log = Logger.GetLog(typeof(DocumentFileInfo));
		#endregion ////////////
		#region 定数

		//ドキュメント管理ファイル名
		private const string FILE_EDITLOG = "editlog";		//DocumentInfo編集ログ
		private const string FILE_INF = "inf";				//ドキュメント制御情報(編集情報,リビジョン情報)

		#endregion ////////////
		#region 変数

		//--ドキュメント情報--
		private string					_basepath		= string.Empty;			//ドキュメント全体のベースパス
		/// <summary>
		/// Kept as the raw string. It is converted to a number only when the folder path is built.
		/// </summary>
		private string					_documentid		= string.Empty;			//コントロールドキュメントのID

		#endregion ////////////
		#region プロパティ・コンストラクタ

		public DocumentFileInfo( string documentid )
		{
			// Fixed at construction, so a later change to StorageSetting.LglDataPath does not
			// affect this instance.
			_basepath = Path.Combine(StorageSetting.LglDataPath, @"USERDATA\FILES" );	//実ファイル保存場所・ベースパス
			_basepath = Path.Combine( _basepath, "Document" );	//ドキュメント用のサブフォルダ
			_documentid = documentid;
		}

		#endregion ////////////
		#region メソッド・プロパティ

		/// <summary>
		/// ドキュメント管理サーバ上のファイル名を取得します。
		/// </summary>
		/// <returns></returns>
		public string GetRemoteFileName()
		{
			string fileName = string.Empty;
			try
			{
				IKVBag finfo = getFileInfo();
				// With revision 7 and extension "pdf" in the control file, the name is "007.pdf"
				// inside the document folder.
				int rev = CastUtility.ToInt( finfo["revision"] );

				fileName = Path.Combine(getRemotePath(), rev.ToString("000") + "." + finfo["fileext"] );
			}
			catch ( Exception e )
			{
				// Read errors land here and leave the name empty. A missing control file makes
				// getFileInfo return null, so the indexer above throws.
				_log.Write( e );
			}

			// Callers get an empty string rather than a path whenever the resolved file is absent.
			if ( !FileUtility.FileExists( fileName ) )
			{
				return string.Empty;
			}
			return fileName;
		}

		#endregion ////////////
		#region メソッド

		/// <summary>
		/// ドキュメントファイルをストリームからリモートにアップロードします。
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="sr"></param>
		/// <returns></returns>
		public bool UploadFile( DocumentEntity entity, Stream sr )
		{

			// Without content nothing is read or written, and the call reports failure.
			if ( sr == null )
			{
				return false;
			}

			string fileName = string.Empty;

			//ファイル情報読みとり
			try
			{
				IKVBag kvb = getFileInfo();
				if ( kvb == null )
				{
					//編集情報ファイルが存在していない時

					if ( entity == null )
					{
						throw new Exception("保存するファイルの管理情報が得られません\n(DocumentEntity==null)");
					}

					// With no control file yet, the entity is required, and the bag starts at
					// revision "0", which the increment below turns into 1.
					kvb = new KVBag();
					kvb.SetValue( "revision", "0" );
				}

				// An unreadable revision falls back to -1 and restarts at 1. Any other value is
				// incremented, so "4" becomes 5 and the file 005.<ext>.
				int rev = CastUtility.ToInt( kvb["revision"], -1 );
				if ( rev == -1 )
				{
					rev = 1;	//対象ファイルが無いなら1からスタート
				}
				else
				{
					rev++;
				}

				//拡張子の決定
				string ext = entity.FileExt;
				// The entity's extension wins. The previous revision's extension is used only when
				// the entity has none, and with neither the upload stops before anything is
				// written.
				if ( ext.IsBlank() )
				{
					ext = kvb["fileext"];
				}
				if ( ext.IsBlank() )
				{
					return false;
				}
				if ( ext.Contains(".") )
				{
					ext = ext.Replace( ".", "" );
				}
				kvb.SetValue( "fileext", ext );

				// 保存ファイル名
				fileName = Path.Combine(getRemotePath(), rev.ToString("000")+"."+ext);

				//ファイル保存
				if ( !FileUtility.SaveBinaryStream(sr, fileName) )
				{
					// Throwing here skips the control-file update, so the recorded revision stays
					// at the last successful save.
					throw new IOException( "ファイルの保存に失敗しました\n" + fileName );
				}

				//ファイルをセーブしてから管理情報を更新する
				kvb.SetValue("revision", rev.ToString());
				setFileInfo( kvb );

				//--編集ログの記録--
				kvb = new KVBag();
				kvb.SetValue( "revision", rev.ToString() );		//新リビジョン値
                // Uploads through this method are logged with staff ID "0" and a fixed staff
                // label.
                kvb.SetValue("staffid", "0");
                kvb.SetValue("staff", "<カルテシステム経由>");
				kvb.SetValue( "register", DateTime.Now.ToString( "yyyy/MM/dd HH:mm:ss" ) );
				FileInfo fInfo = new FileInfo(fileName);
				// The log records the registration time and also the saved file's own last-write
				// time and size in bytes.
				kvb.SetValue( "update", fInfo.LastWriteTime.ToString( "yyyy/MM/dd HH:mm:ss" ) );
				kvb.SetValue( "size", fInfo.Length.ToString() );

				appendEditLog( kvb );

			}
			catch ( Exception e )
			{
				_log.Write( e );
				// Every failure inside the upload, including the thrown save error, ends here as a
				// logged false.
				return false;
			}
			return true;
		}

		//編集情報ファイルの読みとり
		private IKVBag getFileInfo()
		{
			// A missing control file yields null, which UploadFile treats as a first upload.
			string fileName = Path.Combine(getRemotePath(), FILE_INF);
			if ( !FileUtility.FileExists(fileName) )
			{
				return null;
			}
			return loadKVBag( fileName );
		}
		//編集情報ファイルの書きだし
		private bool setFileInfo( IKVBag kvb )
		{
			string fileName = Path.Combine(getRemotePath(), FILE_INF);
			return saveKVBag( fileName, kvb );
		}
		//編集情報ログファイルの書きだし
		private bool appendEditLog( IKVBag kvb )
		{
			if ( kvb == null ) { return false; }

			try
			{
				//--ファイル名--
				//文書ディレクトリ
				string fileName = Path.Combine(getRemotePath(), FILE_EDITLOG);
				//--Data--
				string data = toKVBagString( kvb );

				// Opened in append mode, so each call adds one line after the earlier entries. The
				// encoding matches the one used to read and write the control file.
				using( TextWriter writer = new StreamWriter(fileName, true, FileUtility.FileEncoding) )
				{
					writer.WriteLine( data );
				}
			}
			catch ( Exception e )
			{
				_log.Write( e );
				return false;
			}
			return true;
		}

		#endregion ////////////
		#region プライベートメソッド

		/// <summary>
		/// ドキュメントのリモートパスを取得します。
		/// </summary>
		/// <returns></returns>
		private string getRemotePath()
		{
			// For example, ID 123 becomes <base>\0000\00\01\23.
			string fileName = Path.Combine(_basepath, toHashString(_documentid));
			return fileName;
		}
		/// <summary>
		/// 数字文字列をハッシュ文字列に変換します。
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private string toHashString( string source )
		{
			int num = CastUtility.ToInt(source);
			return toHashString( num );
		}
		/// <summary>
		/// 数値データをハッシュ文字列に変換します。
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private string toHashString(int source)
		{
			/*
			 *	10桁の数字を上から4桁\2桁\2桁\2桁のパスに分割
			 *  ＞0001\22\44\55
			*/

			string str = source.ToString("0000000000");

			// Padding to ten digits covers every non-negative int; the result is then cut 4-2-2-2,
			// so 12345 gives "0000012345" and then 0000\01\23\45.
			string result = str.Substring(0, 4) + @"\";
			result = result + str.Substring(4, 2) + @"\";
			result = result + str.Substring(6, 2) + @"\";
			result += str.Substring(8, 2);
			return result;
		}

		/// <summary>
		/// KVBagを読み込みます。
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		private IKVBag loadKVBag( string fileName )
		{
			if ( !FileUtility.FileExists( fileName ) )
			{
				return null;
			}

			IKVBag kvb = new KVBag();
			try
			{
				//--文字列で読み込み--
				string data = string.Empty;
				using ( StreamReader sr = new StreamReader(fileName, FileUtility.FileEncoding) )
				{
					data = sr.ReadToEnd();
				}

				//--KVBagに格納--
				string key = string.Empty;
				string val = string.Empty;

				// Parser states: "key" collects characters up to "=", "connector" skips blanks
				// after it, "quote" reads to the next double quote, and "value" reads an unquoted
				// value up to the next blank.
				string mode = "key";	//解析中のモード

				#region パーズ
				// revision="3"fileext="pdf" gives revision→3 and fileext→pdf. The text after a
				// closing quote starts the next key directly, which matches how toKVBagString
				// writes pairs with no separator. A double quote inside a value ends the value
				// there.
				for ( int i = 0; i < data.Length; i++ )
				{
					string chr = data.Substring( i, 1 );

					switch ( mode )
					{
						case "key":
							if ( chr == "=" )
							{
								mode = "connector";
							}
							else
							{
								// Every other character becomes part of the key, including spaces
								// or line breaks before "=".
								key += chr;
							}
							break;
						case "connector":
							if ( chr.IsBlank() ) { break; }
							
							if ( chr == "\"" )
							{
								mode = "quote";
							}
							else
							{
								mode = "value";
								val += chr;
							}
							break;
						case "value":
							if ( !chr.IsBlank() )
							{
								val += chr;
							}
							else
							{
								//データセットして改行
								kvb.Add( key, val );
								key = string.Empty;
								val = string.Empty;

								mode = "key";
							}
							break;
						case "quote":
							if ( chr == "\"" )
							{
								//データセットして改行
								kvb.Add( key, val );
								key = string.Empty;
								val = string.Empty;

								mode = "key";
							}
							else
							{
								val += chr;
							}
							break;
					}
				}

				// Flushes a final pair the loop did not complete, such as an unquoted value that
				// ends at end of file, or an unclosed quote.
				if ( !key.IsBlank() )
				{
					kvb.Add( key, val );
				}
				#endregion

			}
			catch ( Exception e )
			{
				_log.Write( e );
				// Any read or parse exception discards the partial results and returns null.
				return null;
			}
			return kvb;
		}

		/// <summary>
		/// KVBagを保存します。
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="kvb"></param>
		/// <returns></returns>
		private bool saveKVBag( string fileName, IKVBag kvb )
		{
			if ( kvb == null )
			{
				return false;
			}
			// Nothing is written when FileUtility.ProveFileAccess rejects the path.
			if ( !FileUtility.ProveFileAccess( fileName ) )
			{
				return false;
			}

			try
			{
				//--KVBagを文字列に変換--
				string data = toKVBagString( kvb );

				// Overwrites the whole control file rather than appending to it.
				using( TextWriter writer = new StreamWriter(fileName, false, FileUtility.FileEncoding) )
				{
					writer.Write( data );
				}
			}
			catch ( Exception e )
			{
				_log.Write( e );
				return false;
			}
			return true;
		}
		/// <summary>
		/// KVBagを文字列化します。
		/// </summary>
		/// <param name="kvb"></param>
		/// <returns></returns>
		private string toKVBagString( IKVBag kvb )
		{
			string data = string.Empty;
			if ( kvb == null )
			{
				return string.Empty;
			}

			foreach ( KeyValuePair<string, string> pair in kvb )
			{
				// Pairs are concatenated with no separator, e.g. revision="5"fileext="pdf".
				// loadKVBag relies on the closing quote to find where the next key begins.
				data = data + pair.Key + "=\"" + pair.Value + "\"";
			}

			return data;
		}
		#endregion ////////////


	}
}
