/*
 * Copies bitmaps embedded as assembly resources into a fixed folder under the temp path and
 * reports whether a given code has a file there. Extraction runs lazily on the first ExistsCache
 * call through ValidateInit, guarded by the static _bInit flag. GetUdcBmpCacheFilePath does not
 * trigger extraction, so it finds only files already written. Resource names qualify when they
 * contain eight hex digits followed by .bmp, in either case, and those digits become the code and
 * the file name.
 */
using System;
using System.IO;
using Legal.ToukiJouhouService.DataModel;
using System.Drawing.Imaging;
using JalsaLia.Util;
using System.Text.RegularExpressions;
using System.Reflection;
using JalsaLia.Util.IO;
using JalsaLia.Util.Logging;

namespace Legal.ToukiJouhouService.UDC
{
	/// <summary>
	/// TJSはクライアント固有の外字ファイル（拡張スタイルで汎用名称の場合はsharedディレクトリにあるもの）、
	/// または動的に取得したUdcパターンデータから外字ビットマップを一時フォルダにキャッシュとして作成して出力するようになってるが、
	/// http://www10.fenrobex.go.jp/141/141_document.pdf
	/// で指定されているような旧http://houmukyoku.fenrobex.go.jp/homu/telegram/temp/JyibitmapS.zip
	/// のような組み込み用の外字データをプログラムと一緒に配布したいケースがある。
	/// よって、このビットマップデータをあらかじめ設定しておき、それらを優先的に使用する仕組みを作る。
	/// </summary>
	static class BuiltinUdcBmp
	{
		public static bool ExistsCache( string udcCode )
		{
			ValidateInit();
			string bmpFile = MakeUdcBmpCacheFilePath( udcCode );
			return File.Exists( bmpFile );
		}
		public static string GetUdcBmpCacheFilePath( string udcCode )
		{
			string file = MakeUdcBmpCacheFilePath( udcCode );
			if( File.Exists( file ) )
				return file;
			throw new Exception( "指定の外字ビットマップのキャッシュはありません" );
		}

		#region privates
		
		private static ILog Log = Logger.GetLog( typeof( BuiltinUdcBmp ) );
		/// <summary>
		/// Once set, ValidateInit returns immediately for the rest of the process.
		/// </summary>
		private static bool _bInit = false;

		/// <summary>
		/// TJS 外字ビットマップのキャッシュフォルダを返す。
		/// </summary>
		private static string GetUdcBmpCacheDir()
		{
			// 2008/08/06 キャッシュ場所を変更（UAC等の影響）
			return Path.Combine( Path.GetTempPath(), "Legal\\TJS\\BuiltinUdc" );
		}

		/// <summary>
		/// Builds the path as the cache folder plus the code plus ".bmp"; e.g. code "1a2b3c4d" maps
		/// to a file named "1a2b3c4d.bmp" in that folder.
		/// </summary>
		private static string MakeUdcBmpCacheFilePath( string udcCode )
		{
			string bmpFile = udcCode + ".bmp";
			return Path.Combine( GetUdcBmpCacheDir(), bmpFile );
		}

		private static void ValidateInit()
		{
			if( _bInit )
				return;

			// If this check throws, the error is logged and _bInit stays false, so the check
			// reruns on the next call. A failure while copying is logged but still sets _bInit, so
			// copying is not retried.
			try
			{
				// キャッシュにない組み込み外字がなければコピー不要
				if( !ExistNewBuiltInImage() )
				{
					_bInit = true;
					return;
				}
			}
			catch( Exception e ) { Log.Write( e ); return; }

			try
			{
				// 内部に格納（プログラムに埋め込み）している外字ビットマップがあったらコピー
				string[] names = Assembly.GetAssembly( typeof( BuiltinUdcBmp ) ).GetManifestResourceNames();
				foreach( string name in names )
				{
					// The pattern is unanchored, so it finds the digits inside a qualified
					// resource name; e.g. "Some.Namespace.1a2b3c4d.bmp" yields "1a2b3c4d". It must
					// match the pattern in ExistNewBuiltInImage, and every qualifying resource is
					// rewritten, including ones already cached.
					Match match = Regex.Match( name, @"(?<code>[0-9a-f]{8})\.bmp", RegexOptions.IgnoreCase );
					if( match.Success )
					{
						string udcCode = match.Groups[ "code" ].Value;
						if( !String.IsNullOrEmpty( udcCode ) )
						{
							// バイナリリソースを取得
							using( Stream src = Assembly.GetAssembly( typeof( BuiltinUdcBmp ) ).GetManifestResourceStream( name ) )
							{
								string dstFile = MakeUdcBmpCacheFilePath( udcCode );
								using( Stream dst = IOUtils.GetOutputStream( dstFile ) )
									IOUtils.CopyStream( src, dst );
							}
						}
					}
				}
			}
			catch( Exception e ) { Log.Write( e ); }
			_bInit = true;
		}

		/// <summary>
		/// Returns true at the first embedded bitmap whose cache file is missing, and false when
		/// all exist, none are embedded, or an error was logged.
		/// </summary>
		static bool ExistNewBuiltInImage()
		{
			try
			{
				string[] names = Assembly.GetAssembly( typeof( BuiltinUdcBmp ) ).GetManifestResourceNames();
				foreach( string name in names )
				{
					Match match = Regex.Match( name, @"(?<code>[0-9a-f]{8})\.bmp", RegexOptions.IgnoreCase );
					if( match.Success )
					{
						string udcCode = match.Groups[ "code" ].Value;
						if( !String.IsNullOrEmpty( udcCode ) )
						{
							string cacheFile = MakeUdcBmpCacheFilePath( udcCode );
							if( !File.Exists( cacheFile ) )
								return true;
						}
					}
				}
			}
			catch( Exception e ) { Log.Write( e ); }
			return false;
		}
		#endregion privates
	}
}
