/*
 * Resolves a code to a bitmap file path for one manager instance. Each resolved path is kept in a
 * case-insensitive dictionary, so repeated lookups skip the file system. GetFilePath tries the
 * generated cache, then the built-in cache, then the UdcPatterns collection (which writes a new
 * cache file), then the web cache, and stops at the first that yields a path.
 */
using System;
using System.Collections.Generic;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouService.UDC
{
	public class UdcImageFileManager
	{
		/// <summary>
		/// Ordinal case-insensitive keys make "ABCD" and "abcd" share one entry.
		/// </summary>
		Dictionary<string, string> _udcBmpFiles = new Dictionary<string, string>( StringComparer.OrdinalIgnoreCase );
		TJSUdcPatternCollection _patterns = null;

		public TJSUdcPatternCollection UdcPatterns
		{
			get { return _patterns; }
			set { _patterns = value; }
		}

		// UDCコードで外字画像ファイルのパスを得る
		public string GetFilePath( string udcCode )
		{
			// 同一リクエストの既取得分を返却可能時は返却
			if( _udcBmpFiles.ContainsKey( udcCode ) )
			{
				return _udcBmpFiles[ udcCode ];
			}
			else
			{
				// 外字キャッシュにあったら取得して返却
				if( UdcBmpCache.ExistsCache( udcCode ) )
				{
					string bmpFilePath = UdcBmpCache.GetUdcBmpCacheFilePath( udcCode );
					_udcBmpFiles[ udcCode ] = bmpFilePath;
					return bmpFilePath;
				}

				// 組み込み済みの外字がキャッシュにあったら取得して返却
				if( BuiltinUdcBmp.ExistsCache( udcCode ) )
				{
					// The ExistsCache call above also runs the one-time extraction of embedded
					// bitmaps, so this branch can succeed on the first lookup in the process.
					string bmpFilePath = BuiltinUdcBmp.GetUdcBmpCacheFilePath( udcCode );
					_udcBmpFiles[ udcCode ] = bmpFilePath;
					return bmpFilePath;
				}

				// 外字キャッシュになかったら、取得済みの外字パターンから探す
				if( UdcPatterns != null )
				{
					// Reached only when UdcPatterns has been set. The file written here then
					// satisfies later lookups through the first cache check, even from other
					// manager instances.
					TJSUdcPattern pattern = UdcPatterns.GetPattern( udcCode );
					if( pattern != null )
					{
						string bmpFilePath = UdcBmpCache.AddUdcBmpCache( pattern );
						_udcBmpFiles[ udcCode ] = bmpFilePath;
						return bmpFilePath;
					}
				}

				// Web用外字キャッシュにあったら取得して返却
				try
				{
					// Any exception from the web cache is swallowed so the lookup falls through.
					string bmpFilePath = WebUdcImageCache.GetWebUdcCacheFile( udcCode );
					_udcBmpFiles[ udcCode ] = bmpFilePath;
					return bmpFilePath;
				}
				catch { }
			}

			throw new NotImplementedException( "解決できない外字コードの場合の処理は現在未定義。実装すること" );
		}
	}
}
