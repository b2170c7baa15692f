/*
 * Holds the registry-office and service-centre search choices so they outlive one picker screen.
 * ToukishoSiteVM reads or writes every member.
 */
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.Tokinet.ToukiOnline.ToukishoTool
{
    /// <summary>
    /// 登記所、サービスセンター検索条件用保存クラス
    /// </summary>
    public class ToukishoConditionCtx
    {
        public ToukishoConditionCtx()
        {
            //判定したとおりに表示されるようにデフォルトはtrueで処理する
            isEnableUketoriBasho = true;
        }
        public string Prefecture { get; set; }
        //指定登記所の情報が押下前にViewModelが選択し直されないように保存
        public string ToukishoCode { get; set; }
        public TokishoSiteSetKubun TokishoKubun { get; set; }
        public TokishoSiteSetKubun ServiceCenterKubun { get; set; }
        /// <summary>
        /// Filled with "登記所" by ToukishoSiteVM when empty.
        /// </summary>
        public string UketoriBasho { get; set; }
        public bool isEnableUketoriBasho { get; set; }  
    }
}
