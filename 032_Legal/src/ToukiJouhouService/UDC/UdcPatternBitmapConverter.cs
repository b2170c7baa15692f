/*
 * Converts a hex-text glyph pattern into a 1-bit-per-pixel bitmap and can save it to a file. The
 * text begins with a six-character header of three two-digit decimal numbers, read as type, height
 * and width, followed by two hex characters per byte of pixel data, row by row. Only type 10
 * produces a bitmap; any other type or a header under six characters gives null. Rows are placed
 * into a buffer padded to four-byte multiples and then copied into the locked bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;

namespace Legal.ToukiJouhouService.UDC
{
	public static class UdcPatternBitmapConverter
	{
		/// <summary>
		/// パターンデータからビットマップを生成する。
		/// </summary>
		/// <param name="data">パターンデータ</param>
		public static Bitmap CreateBitmap( string data )
		{
			Bitmap bitmap = null;

			// ヘッダの格納場所が存在しなければ何もしない
			if( data.Length < 6 )
			{
				return bitmap;
			}

			// 種別文字は2文字。今のところ10だけみたい
			int typeCode = int.Parse( data.Substring( 0, 2 ) );
			int height = int.Parse( data.Substring( 2, 2 ) );
			int width = int.Parse( data.Substring( 4, 2 ) );

			// 1bit Colorモードを使うので、画像1ピクセルの1/8はビット。

			int bitlen = 1;

			PixelFormat pf = PixelFormat.Format1bppIndexed;
			ColorPalette palette = null;

			if( typeCode == 10 )
			{
				// Palette index 0 is white and 1 is black, so set bits draw black pixels.
				bitmap = new Bitmap( width, height, pf );
				palette = bitmap.Palette;
				palette.Entries[ 0 ] = Color.FromArgb( 255, 255, 255 );
				palette.Entries[ 1 ] = Color.FromArgb( 0, 0, 0 );
				bitmap.Palette = palette;
			}

			if( bitmap == null )
				return bitmap;

			// 画像横幅を示すバイト数（1bitColorのときは1/8とかの計算）。
			int lineWidth = width * bitlen / 8;
			// Row bytes round up; e.g. width 10 gives 10/8 = 1 plus 1 for the remainder, so 2
			// bytes.
			if( width * bitlen % 8 != 0 )
				lineWidth++;

			// 横幅1pixelを表すバイト数を4で割り切れる数に補正
			int skipByte = lineWidth;
			// Pads each row to a multiple of 4 bytes; e.g. 2 or 3 becomes 4, and 4 stays 4.
			if( skipByte % 4 != 0 )
				skipByte = skipByte / 4 * 4 + 4;

			//画像データ要素の配列（y軸サイズに横幅1pixel幅のバイト数をかける）
			byte[] arbyImage = new byte[ skipByte * height ];

			//画像データ配列初期化
			for( int y = 0; y < arbyImage.Length; y++ )
				arbyImage[ y ] = 0;

			//パターンデータ配列読み込み位置カウンタ初期化
			int i = 6;

			//横幅用走査カウンタ
			int horizLen = 0;
			//画像データ配列走査用カウンタ
			int index_j = 0;

			string working;
			//画像データ配列挿入要素用変数
			byte inserted;

			while( i < data.Length )
			{
				// After every lineWidth input bytes, the write index jumps to the start of the
				// next padded row, skipping the padding. With width 24, lineWidth is 3 and
				// skipByte is 4, so bytes 0 to 2 fill row 0 and the fourth byte goes to index 4.
				// Input past height rows ends the loop.
				if( 1 == bitlen && horizLen > 0 && horizLen % lineWidth == 0 )
				{
					index_j = skipByte * ( horizLen / lineWidth );
					if( index_j >= skipByte * height )
						break;
				}

				//パターンデータ取り出し
				if( i + 2 > data.Length )
				{
					Debug.WriteLine( "this string's content hasn't varid length of byte ;" );
					Debug.WriteLine( data );
					return bitmap;
				}
				working = data.Substring( i, 2 );

				//バイトデータに変換
				inserted = byte.Parse( working, System.Globalization.NumberStyles.HexNumber );

				arbyImage[ index_j++ ] = inserted;

				//読み込み位置更新
				i += 2;
				horizLen++;
			}

			//画像データ書き込み
			BitmapData _bitmapData = bitmap.LockBits(
					new Rectangle( 0, 0, width, height ),
					ImageLockMode.WriteOnly, pf );

			//画像データ配列Array->Bitmapデータに書き込み
			Marshal.Copy( arbyImage, 0, _bitmapData.Scan0, arbyImage.Length );
			// skipByte matches the four-byte-aligned stride GDI+ uses for 1bpp bitmaps, so each
			// buffered row lands on its bitmap row.
			bitmap.UnlockBits( _bitmapData );

			return bitmap;
		}

		/// <summary>
		/// パターンデータからビットマップを生成し、ファイルに保存する。
		/// </summary>
		public static void CreateBitmapToFile( string data, string file )
		{
			// Creates the target folder if missing and deletes any existing file first. Errors in
			// that preparation are ignored, so any problem surfaces from Save.
			using( Bitmap bitmap = CreateBitmap( data ) )
			{
				try
				{
					// 2008/08/06 ディレクトリの無い場合はここでディレクトリを生成
					string dir = Path.GetDirectoryName( file );
					if( !Directory.Exists( dir ) )
						Directory.CreateDirectory( dir );
					if( File.Exists( file ) )
						File.Delete( file );
				}
				catch { }
				// ディレクトリ格納ファイルに保存
				bitmap.Save( file );
			}
		}
	}
}
