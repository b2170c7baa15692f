/*
 * Fills five string options from one of two sources. The constructor first tries LoadDirect, which
 * reads two INI files in the option folder, and falls back to Load, which has an external command
 * write a session XML file into a fresh temp folder and then reads it. The INI section names and
 * the XML name attributes use the same five keys, KoufuKubun, Taisyo, Kyoutan, Jikou and Syurui.
 * An option that neither source supplies stays null.
 */
using Legal.G2Bridge;
using Legal.G2Bridge.G2ENV;
using Legal.Tokinet;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Legal.Tokinet.ToukiOnline
{
    public class LOtsugouOption
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LOtsugouOption()
        {
            // LoadDirect reports success only when both INI files exist, so with just one present
            // its values are set and Load still runs, overwriting any option the session file also
            // supplies.
            if (!LoadDirect())
            {
                //一括申請画面から、一括申請オプションを取得します。
                Load();
            }
        }//end ctor

        /// <summary>
        /// 交付種別
        /// </summary>
        public string KouhuKubun
        {
            get;
            private set;
        }//end KouhuKubun

        /// <summary>
        /// 請求対象
        /// </summary>
        public string SeikyuTaishou
        {
            get;
            private set;
        }//end SeikyuTaishou

        /// <summary>
        /// 共担
        /// </summary>
        public string Kyoutan
        {
            get;
            private set;
        }//end Kyoutan

        /// <summary>
        /// 請求事項
        /// </summary>
        public string SeikyuJikou
        {
            get;
            private set;
        }//end SeikyuJikou

        /// <summary>
        /// 請求種類
        /// </summary>
        public string SeikyuShurui
        {
            get;
            private set;
        }//end SeikyuShurui

        /// <summary>
        /// 一括申請オプションを取得します。
        /// </summary>
        public void Load()
        {
            // Each call builds a new folder named by a GUID in N format, 32 hex digits without
            // hyphens, so repeated or concurrent calls do not share a session file.
            string path = OLShinseiIchiranUtility.GetOLShinseiTempFolder();
            //一意となるフォルダをつくります。
            path = System.IO.Path.Combine( path, Guid.NewGuid().ToString("N") );
            string xml = System.IO.Path.Combine(path, "SessionFile.xml");

            // Errors from folder creation, the command or XML parsing are swallowed; options
            // assigned before the failure keep their values.
            try
            {
            	if (!System.IO.Directory.Exists(path))
            	{
            		System.IO.Directory.CreateDirectory(path);
            	}//end if

            	List<string> args = new List<string>();
	            // The path is quoted inside the switch so a folder containing spaces stays one
	            // argument.
	            args.Add("/SessionFile=\"" + xml + "\"");
	            LShinseiUtility.Instance.LglTopicsDoCmdService("XMLUITool\\getOtsugouSettei", args.ToArray());

                // Options are read only if the file exists after the command returns; otherwise
                // every property keeps its current value.
                if (System.IO.File.Exists(xml))
                {
                    XDocument xdoc = XDocument.Load(xml);

                    if (xdoc != null)
                    {
                        foreach (XElement el in xdoc.Descendants("Data"))
                        {
                            // A Data element without name matches no case and is skipped, while a
                            // missing value sets the option to an empty string; unknown names are
                            // ignored and a repeated name leaves its last value.
                            string atrName  = el.Attribute("name") != null ? el.Attribute("name").Value : string.Empty;
                            string atrValue = el.Attribute("value") != null ? el.Attribute("value").Value : string.Empty;

                            switch (atrName)
                            {
                                case "KoufuKubun": KouhuKubun = atrValue; break;
                                case "Taisyo": SeikyuTaishou = atrValue; break;
                                case "Kyoutan": Kyoutan = atrValue; break;
                                case "Jikou": SeikyuJikou = atrValue; break;
                                case "Syurui": SeikyuShurui = atrValue; break;
                            }//end switch
                        }//next ele
                    }//end if
                }//end if
            }
            catch
            {

            }//end try catch
        }//end Load

        /// <summary>
        /// Returns true only when both ConvertOption.ini and ConvertSygOption.ini exist: result
        /// records the first file and is checked inside the second block. In each section only the
        /// entry keyed "0" is used, matched ignoring case.
        /// </summary>
        private bool LoadDirect()
        {
            try
            {
                bool result = false;

                //交付設定
                // G2SoftFileディレクトリ\管理者データ・端末毎個人データ用フォルダ\ConvertOption.ini
                string filePath = System.IO.Path.Combine(G2ConnectionPath.LegalOtsugouOptionDirPath, "ConvertOption.ini");
                if (System.IO.File.Exists(filePath))
                {
                    // A fresh dictionary per section keeps a "0" entry from one section from being
                    // read as another section's value.
                    Dictionary<string, string> checkData = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

                    ProfileUtil.LoadProfile(filePath, "KoufuKubun", checkData);
                    if (checkData.Keys.Contains("0"))
                    {
                        KouhuKubun = checkData["0"];
                    }//end if

                    checkData = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

                    ProfileUtil.LoadProfile(filePath, "Taisyo", checkData);
                    if (checkData.Keys.Contains("0"))
                    {
                        SeikyuTaishou = checkData["0"];
                    }//end if

                    checkData = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

                    ProfileUtil.LoadProfile(filePath, "Kyoutan", checkData);
                    if (checkData.Keys.Contains("0"))
                    {
                        Kyoutan = checkData["0"];
                    }//end if
                    result = true;
                }

                //証明請求設定
                // G2SoftFileディレクトリ\管理者データ・端末毎個人データ用フォルダ\ConvertSygOption.ini
                filePath = System.IO.Path.Combine(G2ConnectionPath.LegalOtsugouOptionDirPath, "ConvertSygOption.ini");
                if (System.IO.File.Exists(filePath))
                {
                    Dictionary<string, string> checkData = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

                    ProfileUtil.LoadProfile(filePath, "Jikou", checkData);
                    if (checkData.Keys.Contains("0"))
                    {
                        SeikyuJikou = checkData["0"];
                    }//end if

                    checkData = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

                    ProfileUtil.LoadProfile(filePath, "Syurui", checkData);
                    if (checkData.Keys.Contains("0"))
                    {
                        SeikyuShurui = checkData["0"];
                    }//end if

                    if (result)
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            // Reached when either file is missing or an exception occurred; values already
            // assigned from the INI files are kept.
            return false;
        }
    }//end LOtsugouOption
}//end Legal.Tokinet.ToukiOnline
