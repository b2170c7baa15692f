/*
 * Helpers for loading rights definitions: a file name is expanded through SymbolMap, the file is
 * read as Shift_JIS text, and each ESC-delimited record is parsed with G2NVBLoaderSaver and merged
 * into a dictionary keyed by its "func" value. loadDefaultRights looks under $(SysDataDir)Rights\,
 * while loadRightsEx takes the symbol prefix from the caller. getMapFile locates the client
 * licence file that LglRightsMgr reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Legal.G2Bridge.G2Rights.Impl
{
    public static class RightsAPI
    {
        public static long checkExpireDate(Dictionary<string, string> item)
        {
            return 0;
        }

        public static void loadDefaultRights(string strRightsFileName, Dictionary<string, Dictionary<string, string>> rightsList)
        {
            // The name is appended to the prefix before evaluation, so "X.rgt" becomes the
            // expansion of "$(SysDataDir)Rights\X.rgt".
            strRightsFileName = Legal.G2Bridge.G2ENV.SymbolMap.Instance.GetEvalString("$(SysDataDir)Rights\\" + strRightsFileName);
            loadRights(strRightsFileName, rightsList);
        }

        public static void loadRightsEx(string strRightsFileName, string strBaseSymbolMap, Dictionary<string, Dictionary<string, string>> rightsList)
        {
            strRightsFileName = Legal.G2Bridge.G2ENV.SymbolMap.Instance.GetEvalString(strBaseSymbolMap + strRightsFileName);
            loadRights(strRightsFileName, rightsList);
        }

        public static long getMapFile(string strMapPath, out string strResultPath)
        {
            // $(LglLcLicDir)CLic.iniパスを算出
            strResultPath = Legal.G2Bridge.G2ENV.SymbolMap.Instance.GetEvalString("$(LglLcLicDir)CLic.ini");
            // The result path is the expanded CLic.ini location; the return value is 0 when that
            // file exists and -1 when it doesn't.
            return System.IO.File.Exists(strResultPath) ? 0 : -1;
        }

        public static XElement getNVChildNode(XElement ele, string name)
        {
            var nodes = ele.Elements();
            if (nodes != null)
            {
                foreach (var node in nodes)
                {
                    // Compares local names only, ignoring namespace and case, and returns the
                    // first matching child or null.
                    if (string.Equals(node.Name.LocalName, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        public static bool loadRights(string rightsFName, Dictionary<string, Dictionary<string, string>> rightsList)
        {
            if (System.IO.File.Exists(rightsFName))
            {
                string argStrData = null;
                using (System.IO.StreamReader sr = new System.IO.StreamReader(rightsFName, Encoding.GetEncoding("shift_jis")))
                {
                    // 内容を文字列で取得
                    argStrData = sr.ReadToEnd();
                }

                if (!string.IsNullOrEmpty(argStrData))
                {
                    // NVBの名称を取得(本体処理数書式
                    System.Text.RegularExpressions.MatchCollection mc = System.Text.RegularExpressions.Regex.Matches(argStrData, @"(?<=\x1BM)[^\x1B]*(?=\x1B)");	// ESCコードを正規表現で取得(Rightsに必要な$300%300抜き出すため。)

                    foreach (System.Text.RegularExpressions.Match match in mc)
                    {
                        string nvbStr = match.Value;

                        // NVBをもとにDictionary化
                        G2NVBLoaderSaver nvbls = new G2NVBLoaderSaver();
                        nvbls.LoadFromNVString(nvbStr);

                        // rightsList内に、このdictionarryと同名のものが存在するかチェック
                        string fName = null;
                        // Records with no or an empty func are skipped; since the loader ignores
                        // case, a "FUNC" key is found as well.
                        if (nvbls.TryGetValue("func", out fName) && !string.IsNullOrEmpty(fName))
                        {
                            Dictionary<string, string> tagetNVB = null;
                            // Whether fName finds an existing entry depends on rightsList's own
                            // comparer; an entry mapped to null is treated as absent and replaced.
                            if (rightsList.TryGetValue(fName, out tagetNVB) && tagetNVB != null)
                            {	// 同名のものがあったら、Levelを比較していきいいかどうか判定する。
                                string argLevel;
                                nvbls.TryGetValue("level", out argLevel);
                                string argNegative;
                                nvbls.TryGetValue("negative", out argNegative);
                                // Merging happens only for level "1" with negative missing, empty
                                // or "0", or for level "0" with negative "1"; these are exact
                                // string tests, so "01" does not qualify. Merged keys overwrite
                                // the earlier record's values.
                                if ((argLevel == "1" && (((string.IsNullOrEmpty(argNegative)) || argNegative == "0"))) ||
                                    (argLevel == "0" && (argNegative == "1")))
                                {	// RIGHTS_OKの条件にマッチしていたら、すべてのアイテムをInsert
                                    foreach (var kv in nvbls.ToArray())
                                    {
                                        tagetNVB[kv.Key] = kv.Value;
                                    }
                                }
                                else
                                {
                                    // RIGHTS_OKでないので、取り込まない。
                                }
                            }
                            else
                            {
                                // rightsList内に、このdictionarryと同名のものは存在しないので、追加する。
                                rightsList[fName] = (Dictionary<string, string>)nvbls;
                            }
                        }
                    }
                }
            }
            // A missing or empty file also returns true and leaves rightsList unchanged.
            return true;
        }
    }
}
