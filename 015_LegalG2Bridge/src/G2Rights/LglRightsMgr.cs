/*
 * Decides whether a named function may be used, from a rights list built once from the client
 * licence settings. The static constructor creates the single instance, whose constructor reads
 * CLic.ini, picks a rights method from its Method value and lets it build the list, so any failure
 * there surfaces when Instance is first touched. getRights strips an optional '?' prefix, answers
 * from a case-insensitive cache when it can, and otherwise evaluates the entry's level, negative
 * and good keys plus further checks, then caches the result.
 */
using System;
using System.Collections.Generic;
using Legal.G2Bridge.G2Rights.Impl;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.G2Rights.RightsMethod;
using Legal.G2Bridge.G2Rights;

namespace Legal.G2Bridge.G2Rights
{
    public class LglRightsMgr
    {
        public static LglRightsMgr Instance
        {
            get;
            private set;
        }

        static LglRightsMgr()
        {
            Instance = new LglRightsMgr();
        }

        private LglRightsMgr()
        {
            this.startUse();
        }
        
        /// <summary>
        /// 権限を取得と合わせて必要に応じ権限取得エラーを通知する.
        /// </summary>
        /// <param name="rightsName">権限名</param>
        /// <returns>権限</returns>
        public TagRIGHTS getRights(string rightsName)
        {
            TagRIGHTS ret = TagRIGHTS.RIGHTS_Unknown;

            // Without a built list every request throws instead of returning Unknown.
            if (this.m_RightsList != null)
            {
                ret = this.evalRights(rightsName);
            }
            else
            {
                throw new Exception(rightsName + "に対するRightsを初期化する前に要求された");
            }

            return ret;
        }

        /// <summary>
        /// 指定のファンクションの権限を返す.(仕様書：PGG_権限管理機能)
        ///     判定順序については、
        ///                 　　・必要なレベルはあるか？：level
        ///                     ・必要なレベルはないが、排他レベルはあるか？：negative
        ///                     ・排他レベルはないが、依存関係にあるレベルはあるか？：good
        ///                     ・上記の全てが満たされたら使用可とし、Rights情報をキャッシュする。
        ///                       次に呼ばれたときは、キャッシュの値を返信する。等が考えられる。
        /// </summary>
        /// <param name="rightsName">権限を獲得したい機能名</param>
        /// <returns>機能権限 使用可/不可</returns>
        private TagRIGHTS evalRights(string rightsName)
        {
            bool showMsg = false;
            // The '?' is removed before lookup and caching, so "?X" and "X" share one cache entry.
            if (rightsName.StartsWith("?"))
            {
                showMsg = true;
                rightsName = rightsName.Substring(1);
            }

            return this.evalRightsLegal(rightsName, showMsg);
        }

        private TagRIGHTS evalRightsLegal(string rightsName, bool showMsg)
        {
            TagRIGHTS result = TagRIGHTS.RIGHTS_Unknown;	// エラー
            // This name is answered OK before the cache and the list are consulted, and is never
            // cached.
            if (rightsName == "ナビゲート")
            {	// ナビゲートは判定しない。
                result = TagRIGHTS.RIGHTS_OK;
            }
            else
            {
                // A return of 0 means the cached value was written into result; otherwise the rule
                // is evaluated and stored, Unknown and NoGood included, so later calls skip
                // evaluation.
                if (this.getRithsStatusCache(rightsName, ref result) != 0)
                {
                    result = this.evalRightsImpl(rightsName);
                    this.registerRightsStatusCache(rightsName, result);
                }
            }

            return result;
        }

        private long getRithsStatusCache(string rightsName, ref TagRIGHTS tagRIGHTS)
        {

            long ret = -1;
            // 見つからなかったら-1を返信
            if (this.m_RightsCache != null)
            {
                // With no cache yet the ref argument keeps its incoming value and -1 is returned.
                ret = this.m_RightsCache.TryGetValue(rightsName, out tagRIGHTS) ? 0 : -1;
            }

            return ret;
        }

        private void registerRightsStatusCache(string rightsName, TagRIGHTS tagRIGHTS)
        {
            if (this.m_RightsCache == null)
            {
                // Created on the first store, matching names without regard to case.
                this.m_RightsCache = new Dictionary<string, TagRIGHTS>(StringComparer.CurrentCultureIgnoreCase);
            }

            this.m_RightsCache[rightsName] = tagRIGHTS;
        }

        private TagRIGHTS evalRightsImpl(string rightsName)
        {
            TagRIGHTS ret = TagRIGHTS.RIGHTS_Unknown;	// エラー

            // rightsListをもとに計算する
            Dictionary<string, string> tagNVB = null;	// NVBを確認する
            // A name missing from the list, or mapped to null, stays Unknown; a listed name starts
            // at NoGood and must earn OK.
            if (this.m_RightsList.TryGetValue(rightsName, out tagNVB) && tagNVB != null)
            {
                ret = TagRIGHTS.RIGHTS_NoGood;

                // 必要なlevelはあるか？：level
                string levelStr;
                int argInt32;
                if (tagNVB.TryGetValue("level", out levelStr) && !(string.IsNullOrEmpty(levelStr)))
                {
                    // Any level that parses to a non-zero integer grants use; "0" or non-numeric
                    // text leaves NoGood.
                    if ((int.TryParse(levelStr, out argInt32)) && (argInt32 != 0))
                    { // 使用
                        ret = TagRIGHTS.RIGHTS_OK;
                    }
                    else
                    { // 未使用
                    }
                }

                // 排他するレベルはあるか？：negative
                if (tagNVB.TryGetValue("negative", out levelStr) && !(string.IsNullOrEmpty(levelStr)))
                {
                    if ((int.TryParse(levelStr, out argInt32)) && (argInt32 != 0))
                    { // 使用
                        // A non-zero negative inverts the result so far: level 1 with negative 1
                        // ends NoGood, level 0 with negative 1 ends OK, the same two cases
                        // loadRights accepts when merging.
                        ret = (ret != TagRIGHTS.RIGHTS_OK ? TagRIGHTS.RIGHTS_OK : TagRIGHTS.RIGHTS_NoGood);	// Goodならば反転
                    }
                    else
                    { // 未使用
                    }
                }

                // 依存する/しないレベルは使用できるか？：good
                if (ret == TagRIGHTS.RIGHTS_OK	// ここまででOKならば監査
                    && tagNVB.TryGetValue("good", out levelStr) && !(string.IsNullOrEmpty(levelStr)))
                {
                    // The good value names another function and goes through evalRights, so that
                    // dependency is cached too and may carry its own '?' prefix.
                    if (this.evalRights(levelStr) != TagRIGHTS.RIGHTS_OK)
                    {	// 依存関係を満たしていない
                        ret = TagRIGHTS.RIGHTS_NoGood;
                    }
                }

                // バージョン判定を行う
                if (ret == TagRIGHTS.RIGHTS_OK				// ここまででOKならば監査
                    && tagNVB.TryGetValue("exec_ver", out levelStr) && !(string.IsNullOrEmpty(levelStr)))
                {
                    string param3rd;
                    if (!tagNVB.TryGetValue("good", out param3rd) || string.IsNullOrEmpty(param3rd))
                    {
                        // The version check uses the good function's name when one is set,
                        // otherwise this function's own name.
                        param3rd = rightsName;
                    }
                    if (this.checkPurchaseRights(param3rd, levelStr) != TagRIGHTS.RIGHTS_OK)
                    {	// バージョン判定を満たしていない
                        ret = TagRIGHTS.RIGHTS_NoGood;
                    }
                }

                // パスを判定を行う
                if (ret == TagRIGHTS.RIGHTS_OK
                    && tagNVB.TryGetValue("pwdid", out levelStr) && !(string.IsNullOrEmpty(levelStr)))
                {
                    if (this.PwdAPI_check(levelStr) != 0)
                    {
                        ret = TagRIGHTS.RIGHTS_NoGood;
                    }
                }

                // 期限判定を行う
                if (ret == TagRIGHTS.RIGHTS_OK
                    && RightsAPI.checkExpireDate(tagNVB) != 0)
                {
                    ret = TagRIGHTS.RIGHTS_NoGood;
                }
            }

            return ret;
        }

        // ミニマムバージョンバージョンアップされているか調べる。
        private TagRIGHTS checkPurchaseRights(string rightsName, string version)
        {
            return TagRIGHTS.RIGHTS_OK;
        }

        // パスワード判定
        private long PwdAPI_check(string strPwdID)
        {
            return 0;
        }

        private long startUse()
        {
            long ret = 0;

            var item = this.getClientLic();

            if (!item.TryGetValue("Method", out this.m_strType))
            {
                this.m_strType = string.Empty;
            }
            // Upper-casing makes the match case-insensitive, so "ConcurrentUse" selects
            // RightsConcurrentUse; a missing Method becomes empty and reaches the default branch.
            this.m_strType = this.m_strType.ToUpper();

            IRightsMethod m_RM;
            switch (this.m_strType)
            {
                case "G1":
                    m_RM = new RightsG1();
                    break;
                case "CONCURRENTUSE":  // 同時起動制限用
                    m_RM = new RightsConcurrentUse();
                    break;
                default:        // 異常終了！
                    // This runs during static initialisation, so an unknown Method makes every
                    // later use of the type fail.
                    throw new Exception("認証方法(Method)が特定できない");
            }
            // The chosen method fills the rights list and licence ID; the cache is cleared only
            // when it reports 0 and a cache already exists.
            ret = m_RM.makeRightsList(item, out this.m_RightsList, out this.m_strLicID);
            if ((0 == ret) && (null != this.m_RightsCache))
            {
                this.m_RightsCache.Clear();
            }
            return ret;
        }

        private Dictionary<string, string> getClientLic()
        {
            Dictionary<string, string> item = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

            string licFName = null;
            if (Impl.RightsAPI.getMapFile("$(LglLcLicDir)CLic.ini", out licFName) == 0)
            {
                string AppId = LglTopicsService.Instance.AppID;  // 単体起動の場合はAppID未設定
                if (!string.IsNullOrEmpty(AppId))
                {
                    ProfileUtil.LoadProfile(licFName, "authentication." + AppId, item);
                }

                // The general authentication section is read only when the per-application one
                // yields nothing, so the two are never combined; if CLic.ini is missing the result
                // stays empty and startUse throws for lack of a Method.
                if (item.Count == 0)
                {
                    // アプリケーション毎の設定がなければ、authenticationセクション全てを対象にする
                    ProfileUtil.LoadProfile(licFName, "authentication", item);
                }
            }
            return item;
        }

        private Dictionary<string, Dictionary<string, string>> m_RightsList;
        private Dictionary<string, TagRIGHTS> m_RightsCache;
        private string m_strType;
        private string m_strLicID;
    }
}
