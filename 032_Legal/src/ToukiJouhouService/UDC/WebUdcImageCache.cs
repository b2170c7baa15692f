/*
 * Keeps a local file cache of user-defined character images, one JPEG for each eight-character UDC
 * code, in a fixed folder under the user's temp directory. File names, cache paths and remote
 * addresses all come from MakeUdcFileName, so a code maps to the same file name locally and
 * remotely. GetWebUdcCacheFile resolves a code by trying, in order, the cache folder, the IECache
 * copy of each of two remote addresses, and then a direct download from each address in reverse
 * order. It returns the first path that works and throws only when all of these fail. AddCache and
 * CheckUdcJpgFileName let callers seed the cache from existing files.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using JalsaLia.Util.IO;

namespace Legal.ToukiJouhouService.UDC
{
    /// <summary>
    /// 外字(JPEG)画像のWebキャッシュ
    /// </summary>
    public static class WebUdcImageCache
    {
        /// <summary>
        /// web外字JPEGキャッシュディレクトリを取得する
        /// </summary>
        /// <returns></returns>
        public static string GetWebUdcCacheDir()
        {
            // The path is computed on each call and the folder is not created here; AddCache and
            // DownloadUdcImage create it when they need it.
            return Path.Combine(Path.GetTempPath(), @"Legal\TJS\WebUdcCache");
        }

        /// <summary>
        /// UDCコードから外字画像ファイル名を作る
        /// </summary>
        /// <param name="udcCode">８桁のUDCコード</param>
        /// <returns>"24.jpg"で終わるJPEGファイル名</returns>
        private static string MakeUdcFileName(string udcCode)
        {
            // Uppercasing makes "0000e0a1" and "0000E0A1" share one file, "0000E0A124.jpg"; this
            // method does not check that the code is hex.
            string fileName = udcCode.ToUpper() + "24.jpg";
            
            return fileName;
        }

        /// <summary>
        /// UDCコードからJPEG画像ファイルキャッシュのローカルパスを作る
        /// </summary>
        /// <param name="udcCode">８桁のUDCコード</param>
        /// <returns>ローカルファイルキャッシュパス</returns>
        private static string MakeUdcCachePath(string udcCode)
        {
            return Path.Combine(GetWebUdcCacheDir(), MakeUdcFileName(udcCode));
        }

        /// <summary>
        /// UDCコードから外字取得先のURLを作る
        /// </summary>
        /// <param name="udcCode">８桁のUDCコード</param>
        private static string MakeUdcUrl(string udcCode)
        {   
            // Both address builders reuse the cache file name, so a fetched image is stored under
            // the same name it has remotely.
            string url = @"https://www.touki.or.jp/gaiji/" + MakeUdcFileName(udcCode);

            return url;
        }

        private static string MakeUdcGWUrl(string udcCode)
        {
            string url = @"https://touki-shinsei.fenrobex.go.jp/gaiji/" + MakeUdcFileName(udcCode);
            return url;
        }

        /// <summary>
        /// ファイル名が「８桁の16進UDCコード＋"24.jpg"」（大文字小文字区別しない）かチェックして、
        /// 正規化されたUDCコード（大文字16進表現）を戻す。不正フォーマットだったら、空文字列を戻す
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>外字JPEGファイル名である場合その８桁の16進表現（大文字）、該当外の場合空文字列</returns>
        public static string CheckUdcJpgFileName(string path)
        {
            if ( string.IsNullOrEmpty(path) ){
                return string.Empty;
            }

            string fileName = Path.GetFileName(path);
            // 14 is the 8 code characters plus the 6 characters of "24.jpg". For example,
            // "0000e0a124.JPG" passes on to the next checks, while "0000e0a1.jpg" is rejected
            // here.
            if ( string.IsNullOrEmpty(fileName) || fileName.Length != 14 ) {
                return string.Empty;
            }

            string ext = fileName.Substring(8);
            if ( !ext.Equals("24.jpg", StringComparison.OrdinalIgnoreCase) ) {
                return string.Empty;
            }

            string pretty = fileName.Substring(0, 8);
            foreach (char c in pretty)
            {
                // Each of the first eight characters must be a hex digit in either case; for the
                // example above the method returns "0000E0A1".
                if ( !"1234567890ABCDEF".Contains(char.ToUpper(c)) ) {
                    return string.Empty;
                }
            }

            return pretty.ToUpper();
        }

        /// <summary>
        /// 外字キャッシュに外字とそのファイルを追加する。冗長なケースではなにもしない。
        /// </summary>
        /// <param name="udcCode">８桁のUDCコード</param>
        /// <param name="jpgPath">外字JPG画像ファイルパス</param>
        /// <param name="bOverwrite">以前に同じ文字コードの指定があったとき、それに置き換えるならtrue, 置き換えないならfalse</param>
        /// <returns>実際に追加を行った場合true, 行わなかった場合false</returns>
        public static bool AddCache(string udcCode, string jpgPath, bool bOverwrite)
        {
            if (string.IsNullOrEmpty(udcCode))
                throw new ArgumentNullException("udcCode");

            // Only the length is checked here, not whether the characters are hex.
            if (udcCode.Length != 8)
                throw new ArgumentException("外字文字コードは８文字で指定してください");

            ///既存ファイルチェック
            string cachePath = MakeUdcCachePath(udcCode);
            // An existing cache file with bOverwrite false returns false before jpgPath is
            // checked, so jpgPath is not examined in that case.
            if (File.Exists(cachePath) && bOverwrite == false)
            {
                return false;
            }

            ///登録するファイルがあるかチェック
            if (File.Exists(jpgPath) == false)
            {
                throw new FileNotFoundException(jpgPath + "は存在しません");
            }

            ///コピー
            string cacheDir = Path.GetDirectoryName(cachePath);
            if (string.IsNullOrEmpty(cacheDir) == false)
            {
                if (Directory.Exists(cacheDir) == false)
                {
                    Directory.CreateDirectory(cacheDir);
                }
            }

            // File.Copy receives the same flag, so it replaces an existing cache file only when
            // bOverwrite is true.
            File.Copy(jpgPath, cachePath, bOverwrite);

            return true;
        }

        /// <summary>
        /// 外字キャッシュに指定の外字があるかどうか
        /// </summary>
        /// <param name="udcCode">８桁のUDCコード</param>
        /// <returns>あればtrue, なければfalse</returns>
        public static bool HasCacheFile(string udcCode)
        {
            if ( string.IsNullOrEmpty(udcCode) ) { throw new ArgumentNullException("udcCode"); }
            if ( udcCode.Length != 8 ){ throw new ArgumentException("外字文字コードは８文字で指定してください"); }

            ///既存ファイルチェック
            string cachePath = MakeUdcCachePath(udcCode);

            // Only checks whether the file exists; unlike GetWebUdcCacheFile, it never fetches
            // anything.
            return File.Exists(cachePath);
        }

        /// <summary>
        /// 外字キャッシュから指定の外字ファイルのキャッシュファイルパスを戻す。
        /// キャッシュにない場合、IEキャッシュまたはWeb経由で取得してキャッシュする。
        /// </summary>
        /// <param name="udcCode">外字文字コードUDC</param>
        /// <returns>web外字キャッシュファイルパス</returns>
        public static string GetWebUdcCacheFile(string udcCode)
        {
            if (string.IsNullOrEmpty(udcCode))
                throw new ArgumentNullException("udcCode");

            if (udcCode.Length != 8)
                throw new ArgumentException("外字文字コードは８文字で指定してください");

            {
                ///１・キャッシュに外字ファイルがあるか調べる
                string cachePath = MakeUdcCachePath(udcCode);
                // A cache hit returns at once, without touching the IECache or the network.
                if (File.Exists(cachePath))
                {
                    return cachePath;
                }
            }

            {
                ///２・外字取得先のIEキャッシュから取得
                string url = MakeUdcUrl(udcCode);
                
                try
                {
                    // If GetCacheStream returns null or anything here throws, the method moves on
                    // to the next source. On success the cached bytes are copied into the cache
                    // file and its path is returned.
                    using(Stream sin = Legal.MS.IE.Cache.IECache.GetCacheStream(url))
                    {
                        if (sin != null)
                        {
                            using (Stream sout = IOUtils.GetOutputStream(MakeUdcCachePath(udcCode)))
                            {
                                IOUtils.CopyStream(sin, sout);
                            }
                            return (MakeUdcCachePath(udcCode));
                        }
                    }
                }
                catch 
                {}

                {   
                    string gwUdcUrl = MakeUdcGWUrl(udcCode);
                    try
                    {
                        // Same as the step above, but for the second address.
                        using (Stream sin = Legal.MS.IE.Cache.IECache.GetCacheStream(gwUdcUrl))
                        {
                            if (sin != null)
                            {
                                using (Stream sout = IOUtils.GetOutputStream(MakeUdcCachePath(udcCode)))
                                {
                                    IOUtils.CopyStream(sin, sout);
                                }
                                return (MakeUdcCachePath(udcCode));
                            }
                        }
                    }
                    catch
                    { }

                    {
                        //IE cache not found try to download
                        try
                        {
                            ///URLからダウンロード
                            DownloadUdcImage(gwUdcUrl, MakeUdcCachePath(udcCode));
                            // Downloads are tried from the second address first and then from the
                            // first, and each failure is swallowed so that the next source is
                            // tried. Only when both downloads fail does the plain Exception below
                            // reach the caller, without the underlying error.
                            return (MakeUdcCachePath(udcCode));
                        }
                        catch 
                        {}

                        try
                        {
                            ///URLからダウンロード
                            DownloadUdcImage(url, MakeUdcCachePath(udcCode));
                            return (MakeUdcCachePath(udcCode));
                        }
                        catch
                        { }

                        //それでもだめなら抜ける
                        throw new Exception("指定の外字を解決できませんでした");
                    }
                }
            }
        }

        /// <summary>
        /// URLから外字画像をダウンロードする
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="targetFilePath">保管先ファイルパス</param>
        private static void DownloadUdcImage(string url, string targetFilePath)
        {
            // Creates the target folder first, because WebClient.DownloadFile does not create
            // missing directories. A failed download throws, and GetWebUdcCacheFile catches that
            // exception.
            string dir = Path.GetDirectoryName(targetFilePath);
            if (string.IsNullOrEmpty(dir) == false)
            {
                if (Directory.Exists(dir) == false)
                {
                    Directory.CreateDirectory(dir);
                }
            }

            WebClient cl = new WebClient();
            cl.DownloadFile(url, targetFilePath);
        }
    }
}
