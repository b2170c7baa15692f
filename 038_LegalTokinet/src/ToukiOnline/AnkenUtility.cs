/*
 * Shared helpers for application paths, for working folders, and for 外字 markup in application XML.
 * Paths are resolved from the folder of the assembly that contains this class. JpegFolder and
 * GetLShinseiInitFolder fill folders under the application-form temporary folder from bundled
 * AppResource data. JpegFolder rebuilds its folder on first successful use and caches the path in
 * the shared instance, while GetLShinseiInitFolder reuses any folder already present.
 * ConvMojiToCode, makeGaijiXNode and replaceGaijiNode turn a character into a hex code and replace
 * each occurrence of it in an element's text with a 外字 element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.IO;

using System.Xml.Linq;

using JalsaLia.Util.Zip;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using JalsaLia.Util.IO;
using JalsaLia.Util.Logging;

namespace Legal.Tokinet.ToukiOnline
{
    public class AnkenUtility
    {
        // ロガー
        // -------------------------------------------------
        private static ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(AnkenUtility));

        // プロパティ
        // -------------------------------------------------------
        public static AnkenUtility Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AnkenUtility();
                }
                return _instance;
            }
        }
        public string StartupDirPath
        {
            get
            {
                // The executing assembly is the one containing this class, so the result is that
                // assembly's folder.
                Assembly execAssem = Assembly.GetExecutingAssembly();
                string path = execAssem.Location;
                string dir = Path.GetDirectoryName( path ); // exeファイル配置ディレクトリパスを取得
                return dir;
            }
        }
        public string AppResourcePath
        {
            get
            {
                return Path.GetFullPath(Path.Combine(StartupDirPath, "AppResource"));
            }
        }

        /// <summary>
        /// jpegフォルダー
        /// </summary>
        public string JpegFolder
        {
            get
            {
                // Empty means the folder is not yet prepared or a previous extraction failed, so
                // the next access tries again.
                if (string.IsNullOrEmpty(jpegFolder))
                {
                    // 必要なファイルを取得してここに出す
                    string folder = Path.Combine(OLShinseiIchiranUtility.GetOLShinseiTempFolder(), "jis2004img");

                    // 前あったのは消して
                    if (Directory.Exists(folder))
                    {
                        try
                        {
                            // A failed delete is ignored, and extraction then writes into the
                            // existing folder.
                            Directory.Delete(folder, true);
                        }
                        catch
                        {
                        }
                    }
                    // フォルダー作って
                    Directory.CreateDirectory(folder);

                    // jisz2004のzipを解凍
                    string zip = Path.Combine(Instance.AppResourcePath, "Data\\jis2004img.zip");
                    try
                    {
                        // jpegFolder is set only after extraction succeeds; on failure the getter
                        // returns an empty string.
                        ZipUtil.ExtractZipAll(zip, folder);
                        jpegFolder = folder;
                    }
                    catch
                    {
                    }
                }
                return jpegFolder;
            }
        }

        /// <summary>
        /// 外字コードチェックのため、文字をShift_JISの文字コードに変換します。
        /// </summary>
        /// <param name="moji"></param>
        /// <returns></returns>
        public string ConvMojiToCode(string moji)
        {
            // Example: a character encoded as the bytes 0x82 0xA0 gives "82-A0" from BitConverter,
            // and joining the split pieces gives "82A0". For multi-character input, all bytes
            // appear in order.
            byte[] sjis = Encoding.GetEncoding("Shift_JIS").GetBytes(moji);
            string hexSjis = BitConverter.ToString(sjis);

            string[] split = hexSjis.Split(new char[] { '-' });

            string code = string.Empty;
            foreach (string str in split)
            {
                code += str;
            }

            return code;
        }

        /// <summary>
        /// 申請用XML用の外字ノードを作成します。
        /// </summary>
        /// <returns></returns>
        public XElement makeGaijiXNode(string code, string fileName)
        {
            XElement gaiji = new XElement("外字",
                                new XElement("ファイル名", fileName),
                                new XElement("文字コード", code));

            return gaiji;
        }

        /// <summary>
        /// 申請用XMLの指定部位を外字ノードに置き換えます
        /// </summary>
        public void replaceGaijiNode(XElement element, char chr, string code, string fileName)
        {
            // ToList takes a snapshot because ReplaceWith changes the child list during the loop.
            // Only direct text children are searched, not text inside nested elements.
            foreach (XNode node in element.Nodes().ToList())
            {
                if (node is XText)
                {
                    XText textnode = (XText)node;
                    string text = textnode.Value;
                    if (text.Contains(chr))
                    {

                        List<object> nodes = new List<object>();

                        // Places one 外字 element between consecutive pieces, which is one per
                        // occurrence. Example: "AxBx" split on x gives A, B and an empty piece,
                        // producing A, 外字, B, 外字.
                        foreach (string str in text.Split(chr))
                        {
                            if (nodes.Count > 0)
                            {
                                nodes.Add(makeGaijiXNode(code, fileName));
                            }
                            nodes.Add(str);
                        }

                        textnode.ReplaceWith(nodes.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// SK登記申請XMLに含まれる外字帳票のリストを取得するフォルダを作成します
        /// </summary>
        /// <returns></returns>
        public string GetLShinseiInitFolder()
        {
            // An existing folder is reused as it is. Otherwise a copy of Data\LShinseiInit is
            // preferred, and Data\LShinseiInit.zip is extracted only if that folder is missing.
            // Errors from the copy or extraction reach the caller.
            string folder = Path.Combine(OLShinseiIchiranUtility.GetOLShinseiTempFolder(), "LShinseiInit");
            if (Directory.Exists(folder) == false)
            {
                // フォルダー作成
                string srcLShinseiInit = Path.Combine(this.AppResourcePath, "Data\\LShinseiInit");
                if (Directory.Exists(srcLShinseiInit))
                {
                    IOUtils.CopyDirectory(srcLShinseiInit, folder);
                }
                else
                {
                    string zip = Path.Combine(this.AppResourcePath, "Data\\LShinseiInit.zip");
                    ZipUtil.ExtractZipAll(zip, folder);
                }
            }
            return folder;
        }

        #region member
        private static AnkenUtility _instance = null;

        private string jpegFolder = string.Empty;
        #endregion
    }
}
