/*
 * Answers site-set lookups from the downloaded service-center resource instead of from the regular
 * site data.
 */
using System.IO;
using Legal.G2Bridge.Tokinet.DataModel.Site;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.Tokinet.DataModel.FenrobexSC
{
    /// <summary>
    /// サービスセンターの情報を管理する（ダウンロードしたサービスセンターのリソースを読む）
    /// </summary>
    public class FenrobexSCSiteManager : ITokishoSiteManager
    {
        /// <summary>
        /// 代表手続きIDの登記所情報と同じ区分のサービスセンター情報を返す
        /// </summary>
        public ITokishoSiteSet GetSiteSetByTetsuzukiID(string tetsuzukiId)
        {
            // Only the Kubun of the regular site set for this procedure ID is used; the data
            // itself comes from the service-center CSV.
            return GetSiteSetByKubun(new TokishoSiteManager().GetSiteSetByTetsuzukiID(tetsuzukiId).Kubun);
        }

        /// <summary>
        /// 指定した区分の情報を返す
        /// </summary>
        public ITokishoSiteSet GetSiteSetByKubun(TokishoSiteSetKubun kubun)
        {
            // Reads the CSV from the newest downloaded ServiceCenter folder.
            var path = Path.Combine(ResourceUpdateManager.Instance.GetLastestResouceFolder(DownloadResourceType.ServiceCenter), "site_information.csv");
            return new TokishoSiteSet(kubun, path);
        }
    }
}
