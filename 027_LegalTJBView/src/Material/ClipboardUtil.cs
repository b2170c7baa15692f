/*
 * Puts a WPF BitmapImage on the Windows clipboard as a GDI bitmap. It computes the byte width of
 * one pixel row from the image's bit depth and copies the pixels into an int array using that
 * stride. If the palette starts with white, it inverts the bits, then builds the bitmap with gdi32
 * CreateBitmap. Finally it opens, empties, fills and closes the clipboard through user32, with the
 * given window's handle as owner.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Interop;

namespace Legal.TJBView.Material
{
    /// <summary>
    /// クリップボードに関するユーティリティクラスです。
    /// </summary>
    public static class ClipboardUtil
    {
        /// <summary>
        /// Raw Win32 entry points; their bool results are not checked by the caller below.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [DllImport("user32.dll")]
        static extern bool EmptyClipboard();

        [DllImport("user32.dll")]
        static extern bool SetClipboardData(uint uFormat, IntPtr hMem);

        [DllImport("user32.dll")]
        static extern bool CloseClipboard();

        [DllImport("gdi32.dll")]
        static extern IntPtr CreateBitmap(
          int nWidth, // ビットマップの幅、ピクセルで指定
          int nHeight, // ビットマップの高さ、ピクセルで指定
          uint cPlanes, // カラープレーンの数
          uint cBitsPerPel, // ピクセルあたりのビット数
          int[] lpvBits // 色 データを格納する配列へのポインタ
        );

        /// <summary>
        /// クリップボードに画像を設定します。
        /// </summary>
        /// <param name="bmp">白黒２色の二値の画像である必要あり。0が黒、1が白。</param>
        /// <param name="window">クリップボードに画像を設定するウィンドウ。</param>
        public static void SetImageToClipboard(BitmapImage bmp, Window window)
        {
            //幅
            int width = bmp.PixelWidth;
            //高さ
            int height = bmp.PixelHeight;

            //WORDのサイズ
            int sizeofWord = 4;//4バイト
            //ビットマップの幅をバイト数で表したもの
            int dw = 0;
            // dw becomes the row stride in bytes; a bit depth not listed here leaves it at 0.
            switch (bmp.Format.BitsPerPixel)
            {
                case 1:
                    // One bit per pixel: bytes rounded up, then up to an even count. For example,
                    // width 20 needs 3 bytes, which becomes 4.
                    dw = width % 8 == 0 ? width / 8 : width / 8 + 1;
                    if (dw % 2 != 0)
                    {
                        dw += 1;
                    }
                    break;
                case 4:
                case 8:
                    {
                        // c is pixels per 4-byte word. At 8 bits per pixel, c is 4, so width 10
                        // gives 3 words and dw 12.
                        int c = 8 * sizeofWord / bmp.Format.BitsPerPixel;
                        int a = width % c == 0 ? width / c : width / c + 1;
                        dw = a * sizeofWord;
                    }
                    break;
                case 16:
                case 24:
                case 32:
                    {
                        int byte1 = bmp.Format.BitsPerPixel / 8;
                        // Bytes per row are rounded up to a whole 4-byte word. For example, 24
                        // bits per pixel and width 5 give 15 bytes, so 4 words and dw 16.
                        int b = byte1 * width % sizeofWord == 0 ? byte1 * width / sizeofWord : byte1 * width / sizeofWord + 1;
                        dw = b * sizeofWord;
                    }
                    break;
            }
            //ビット配列

            int[] bits = new int[height * dw];
            // bits holds height * dw ints, and CopyPixels fills it using dw as the byte stride of
            // each row.
            bmp.CopyPixels(bits, dw, 0);

            //0を黒に、1を白にして色を反転する
            if (bmp.Palette.Colors[0] == System.Windows.Media.Colors.White)
            {
                // Complementing every int flips each palette index, so a white index 0 becomes 1,
                // matching the 0-is-black rule in the parameter doc.
                for (int i = 0; i < bits.Length; i++)
                {
                    bits[i] = ~bits[i];
                }
            }

            // One colour plane at the source bit depth, built directly from the copied pixel
            // array.
            IntPtr hBitmap = CreateBitmap(width, height, 1, (uint)bmp.Format.BitsPerPixel, bits);

            WindowInteropHelper wih = new WindowInteropHelper(window);

            // EmptyClipboard makes this window the owner, and once SetClipboardData succeeds the
            // system owns hBitmap. The clipboard must be closed so other programs can use it.
            OpenClipboard(wih.Handle);
            EmptyClipboard();
            SetClipboardData(2 /*CF_BITMAP*/, hBitmap);
            CloseClipboard();
        }
    }
}
