/*
 * Keeps bitmaps generated from pattern data as files in a temp-folder cache, one file per code
 * named code plus .bmp, in a folder separate from the built-in bitmaps. AddUdcBmpCache writes a
 * file through UdcPatternBitmapConverter unless one exists, and the path getters throw when the
 * file is absent.
 */
using System;
using System.IO;
using Legal.ToukiJouhouService.DataModel;
using System.Drawing.Imaging;

namespace Legal.ToukiJouhouService.UDC
{
	internal static class UdcBmpCache
	{
		public static string GetUdcBmpCacheDir()
		{
			// 2008/08/18 キャッシュ場所にLegalを追加
			return Path.Combine( Path.GetTempPath(), "Legal\\TJS\\UdcBmpCache" );
		}

		private static string MakeUdcBmpCacheFilePath( string udcCode )
		{
			string bmpFile = udcCode + ".bmp";
			return Path.Combine( GetUdcBmpCacheDir(), bmpFile );
		}

		public static bool ExistsCache( string udcCode )
		{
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

		public static string AddUdcBmpCache( TJSUdcPattern pattern )
		{
			// This overload never regenerates an existing file.
			return AddUdcBmpCache( pattern, false );
		}

		public static string AddUdcBmpCache( TJSUdcPattern pattern, bool replace )
		{
			if( pattern == null )
				throw new ArgumentNullException( "pattern" );
			// Without replace, an existing file is reused as is; with replace it is regenerated.
			// The path is read back through GetUdcBmpCacheFilePath, so the call throws if no file
			// was produced.
			if( ExistsCache( pattern.Code ) && !replace )
				// 同一キャッシュが存在していたら再構築しない
				return GetUdcBmpCacheFilePath( pattern.Code );

			string bmpFileName = MakeUdcBmpCacheFilePath( pattern.Code );
			UdcPatternBitmapConverter.CreateBitmapToFile( pattern.Data , bmpFileName );
			return GetUdcBmpCacheFilePath( pattern.Code );
		}
	}
}
