/*
 * Finds the site information for a procedure. It looks up the representative procedure, picks a
 * site-set kind from its business category, and builds a TokishoSiteSet from site_information.csv
 * in the newest resource folder for that kind.
 */
using System;
using System.IO;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.Tokinet.DataModel.Site
{
    /// <summary>
    /// 登記所に関する情報を管理する
    /// </summary>
    public class TokishoSiteManager : ITokishoSiteManager
    {
        /// <summary>
        /// 代表手続きIDを渡して該当する登記所情報を返す
        /// </summary>
        /// <param name="tetsuzukiId"></param>
        /// <returns></returns>
        public ITokishoSiteSet GetSiteSetByTetsuzukiID(string tetsuzukiId)
        {
            var info = DaihyoTetsuzukiInfo.Get(tetsuzukiId);
            switch (info.GyomuKubun)
            {
                case ShinseiGyomuKubun.Fudosan:
                    return GetSiteSetByKubun(TokishoSiteSetKubun.Fudosan);
                case ShinseiGyomuKubun.Shogyo:
                    // Commercial procedures use a separate site set when IsOtsugo is set.
                    if (info.IsOtsugo)
                        return GetSiteSetByKubun(TokishoSiteSetKubun.ShogyoOtsugo);
                    return GetSiteSetByKubun(TokishoSiteSetKubun.Shogyo);

                case ShinseiGyomuKubun.Sozoku:  //相続登記
                    return GetSiteSetByKubun(TokishoSiteSetKubun.HoteiSozokuJohoBango);

                // Any other business category has no site set and throws.
                default:
                    throw new Exception("手続きに対応する登記所情報はありません");
            }
            
        }

        /// <summary>
        /// 指定した区分の情報を返す
        /// </summary>
        /// <param name="kubun"></param>
        /// <returns></returns>
        public ITokishoSiteSet GetSiteSetByKubun(TokishoSiteSetKubun kubun)
        {
            // The CSV is read from the latest downloaded resource folder of the resource type
            // mapped from kubun.
            var path = Path.Combine(ResourceUpdateManager.Instance.GetLastestResouceFolder(ResourceUpdateManager.GetResourceType(kubun)), "site_information.csv");
            return new TokishoSiteSet(kubun, path);
        }
    }
}
