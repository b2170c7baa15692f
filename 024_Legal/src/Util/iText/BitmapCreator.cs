/*
 * Works on one page of a PdfReader at a time: setting CurrentPage loads that page's font names and
 * selects the first as CurrentFont, which every other member reads. For a character code,
 * GetFenrobexGaijiString writes the current embedded font to a .ttf file in a temp cache folder,
 * runs an external converter program found beside the assembly, and reads back the text file that
 * program leaves. GetCurrentFontCode instead derives a four-hex-digit code from the embedded
 * font's file name. Dispose removes the cached .ttf files, while the .txt results stay in the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.fonts.cmaps;

namespace Legal.Util.iText
{
    /// <summary>
    /// PDFで編集したフォントがPDFビューワエンジンのデフォルトフォントのままの場合は、PDFView.Printがビットマップで出力する。
    /// この場合、一部の外字を画像で代用する機能を提供する
    /// </summary>
    public class BitmapCreator : IDisposable
    {
        private const string CONVERT_APP = "ToukiJohoImageCreator.exe";

        private PdfReader _reader;
        private int _currentPage;
        private string[] _fontNames;


        /// <summary>
        /// _currentPage starts at 0, so assigning 1 here always passes the change test and loads
        /// page 1's fonts.
        /// </summary>
        public BitmapCreator(PdfReader reader)
        {
            _reader = reader;
            this.CurrentPage = 1;
        }

        /// <summary>
        /// PDFの現在Pageを取得/設定する
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return this._currentPage;
            }
            set
            {
                // Assigning the page that is already current does nothing, so a CurrentFont chosen
                // by the caller survives. A real change resets CurrentFont to the page's first
                // font, which requires the page to report at least one font name.
                if (this._currentPage != value)
                {
                    this._currentPage = value;
                    this._fontNames = iTextFontUti.GetPageFontNames(_reader, this._currentPage);
                    this.CurrentFont = _fontNames[0];
                }
            }
        }

        /// <summary>
        /// 現在PDFのCurrentPageで処理対象となるフォント名を取得/設定する
        /// </summary>
        public string CurrentFont { get; set; }


        /// <summary>
        /// 一文字の文字コードをビットマップ文字列に変化して返す
        ///　失敗した場合は、string.Empty 返す。
        /// </summary>
        /// <param name="charCode">処理する一文字のコード(２～３桁)</param>
        /// <param name="pdfCode">ｉText経由で編集されたフォント内部の現在処理対象一文字統一シンボル（カタカナ・ひらがな・数字）以下を含むアルファベットまたは記号 </param>
        /// <returns></returns>
        public string GetFenrobexGaijiString(string charCode, string pdfCode)
        {
            // The per-code .txt file acts as a cache: when it exists the converter is not run
            // again, and when it doesn't, the font is extracted only if its .ttf is not cached
            // yet.
            string charBMPtxt = System.IO.Path.Combine(this.WorkFolder, charCode + ".txt");
            if (!File.Exists(charBMPtxt))
            {
                string file = GetCurrentTTFPath();
                if (!File.Exists(file))
                {
                    ExtactFont(this.CurrentPage, this.CurrentFont.Replace("/",""), file);
                }

                Process newP = new Process();
                newP.StartInfo.FileName = AppPath;
                // The arguments are the quoted font path and the quoted cache folder, then
                // charCode and pdfCode unquoted. WaitForExit blocks until the program ends; its
                // exit code is not checked, only whether the .txt file appeared.
                newP.StartInfo.Arguments = "\"" + file + "\" \"" + this.WorkFolder + "\" " + charCode + " " + pdfCode;
                newP.StartInfo.WorkingDirectory = this.WorkFolder;
                newP.Start();
                newP.WaitForExit();
            }

            string fenrobexGaiJistr = string.Empty;
            if (File.Exists(charBMPtxt))
            {
                using (StreamReader fs = new StreamReader(charBMPtxt, Encoding.GetEncoding("Shift_JIS")))
                {
                    fenrobexGaiJistr = fs.ReadToEnd();
                }

                // A file of 14 characters or fewer is deleted and an empty string is returned, so
                // the next call for this code runs the converter again. If no file appeared at
                // all, an empty string is returned as well.
                if (fenrobexGaiJistr.Length <= 14)
                {
                    //ヘッダ部分のみだったら削除して初期化する。
                    File.Delete(charBMPtxt);
                    fenrobexGaiJistr = string.Empty;
                }
            }
            return fenrobexGaiJistr;
        }


        public string[] FontNames
        {
            get
            {
                return this._fontNames;
            }
        }


        /// <summary>
        /// 現在のフォントのCMapを取得する
        /// </summary>
        public CMap GetCurrentCMap()
        {
            // Slashes are stripped from CurrentFont, because PDF resource names start with one,
            // before the font is looked up on the current page.
            PrIndirectReference fontRef = iTextFontUti.GetDocumentFontRefFromName(_reader, this.CurrentPage, this.CurrentFont.Replace("/", ""));
            return iTextFontUti.GetCMapFromFontRef(fontRef);
        }


        #region プライベートメソッド

        private string AppPath
        {
            get
            {
                return Path.Combine(GetAppStartupPath(), CONVERT_APP);
            }
        }


        private string WorkFolder
        {
            get
            {
                // The cache folder sits under the user's temp path and is created on first access,
                // so every member that uses it can rely on it existing.
                var folder = Path.Combine(Path.GetTempPath(), @"Legal\TJS\PdfBmpCache");
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                return folder;
            }
        }


        private string GetCurrentTTFPath()
        {
            // Characters that are invalid in file names become underscores, so each font name maps
            // to one stable .ttf path in the cache.
            var fileName = this.CurrentFont.Replace("/", "");
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                fileName = fileName.Replace(c, '_');
            }

            var file = Path.Combine(this.WorkFolder, fileName + ".ttf");
            return file;
        }


        private static string GetAppStartupPath()
        {
            string ret = string.Empty;
            try
            {
                // On failure the result stays empty, which leaves AppPath as the bare program
                // name.
                ret = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            }
            catch { }

            return ret;
        }


        /// <summary>
        /// フォントを外部に抽出する
        /// </summary>
        /// <param name="pageNum"></param>
        /// <param name="fontObjName"></param>
        /// <param name="file"></param>
        private void ExtactFont(int pageNum, string fontObjName, string file)
        {

            byte[] fontBytes = iTextFontUti.GetFontBytesFromName(_reader, pageNum, fontObjName);
            // The only caller runs this when the file is absent, so OpenOrCreate always creates a
            // fresh file here.
            using (FileStream strm = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Write))
            {
                strm.Write(fontBytes, 0, fontBytes.Length);
            }
        }

        #endregion


        /// <summary>
        /// 法務省指定の識別コードをから現在のＣＬフォントファイル情報から取得する
        /// </summary>
        /// <param name="topCode">識別コード１・２桁</param>
        /// <returns>識別コード３〜４桁の点検確認用要素</returns>
        public string GetCurrentFontCode(string topCode)
        {

            // Looks for the fixed marker in the embedded font's file name; without it the result
            // is topCode followed by "00". After the marker the text is split at its first '-':
            // the part before becomes hizuke and the part after becomes number, each 0 when it
            // doesn't parse. With no '-', the whole text becomes hizuke.
            var fontPath = iTextFontUti.GetFontFileNameFromName(_reader, this.CurrentPage, this.CurrentFont.Replace("/", ""));
            var isMatch = fontPath.IndexOf("Touki-Mincho-P", 0, StringComparison.OrdinalIgnoreCase);
            if (isMatch >= 0)
            {
                var numbersStr = fontPath.Substring(isMatch + "Touki-Mincho-P".Length).Trim();
                uint hizuke = 0;
                uint number = 0;
                var rpos = numbersStr.IndexOf("-");
                if (rpos >= 0)
                {
                    var hizukeStr = numbersStr.Substring(0, rpos);
                    if (!uint.TryParse(hizukeStr, out hizuke))
                    {
                        hizuke = 0;
                    }

                    numbersStr = numbersStr.Substring(rpos + 1);
                    if (!uint.TryParse(numbersStr, out number))
                    {
                        number = 0;
                    }
                }
                else
                {
                    if (!uint.TryParse(numbersStr, out hizuke))
                    {
                        hizuke = 0;
                    }
                }

                uint nounYMD = (hizuke * 100) + number;
                // 8191 is the largest 13-bit value: the low 8 bits become nCheck and the next 5 go
                // into byteN, so anything larger is rejected with an exception.
                if (hizuke > 8191 || nounYMD > 8191)
                {
                    throw new Exception("P81-91を超えている");
                }

                uint nCheck = (nounYMD & 255);
                nounYMD >>= 8;
                uint byteN = 0;
                // topCode "10" to "13" gives 4 to 7, and any other code gives 0. Shifted left by
                // 5, this fills the high bits, and the loop adds the 5 remaining bits of nounYMD
                // with weights 1 to 16. For hizuke 20 and number 5, nounYMD is 2005, nCheck is 213
                // (D5) and the shifted rest is 7, so with topCode "11" byteN is 160 + 7 = 167 and
                // the result is "A7D5".
                switch (topCode)
                {
                    case "10":
                        byteN = 4;
                        break;
                    case "11":
                        byteN = 5;
                        break;
                    case "12":
                        byteN = 6;
                        break;
                    case "13":
                        byteN = 7;
                        break;
                }
                byteN <<= 5;

                for (int i = 0; i < 5; i++, nounYMD >>= 1)
                {
                    if (1 == (nounYMD & 1))
                    {
                        switch (i)
                        {
                            case 0:
                                byteN++;
                                break;
                            case 1:
                                byteN += 2;
                                break;
                            case 2:
                                byteN += 4;
                                break;
                            case 3:
                                byteN += 8;
                                break;
                            case 4:
                                byteN += 16;
                                break;
                        }

                    }
                }

                return byteN.ToString("X2") + nCheck.ToString("X2");
            }
            return topCode + "00";
        }


        #region DISPOSE処理

        /// <summary>
        /// パブリックDisposeメソッド
        /// </summary>
        public void Dispose()
        {
            //処理としては、フォントフォルダにキャッシュされているものを削除する
            try
            {
                // Deletes only the .ttf files at the top of the cache folder. The .txt results
                // stay for later instances, the PdfReader is not closed, and any error ends the
                // cleanup silently.
                List<string> wFilePathes = new List<string>();

                foreach (string filePath in System.IO.Directory.GetFiles(this.WorkFolder, "*.ttf", SearchOption.TopDirectoryOnly))
                {
                    wFilePathes.Add(filePath);
                }

                foreach (string file in wFilePathes)
                {
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                }
            }
            catch { }
        }

        #endregion


    }
}
