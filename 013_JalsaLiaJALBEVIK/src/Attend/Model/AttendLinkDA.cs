/*
 * Creates, saves and lists link entities, building on AttendDA. A new link starts as a copy of a
 * freshly created AttendEntity plus its own link ID. Saving writes the Attend part through
 * AttendDA first, and writes the AttendLink row only after that succeeds. Lists are read through
 * the QryAttendLink query, and of the condition options only the link ID filter produces an
 * expression.
 */
using Legal.G2Bridge.G2Storage;
using G2Serv = Legal.G2Bridge.G2Storage.G2Serv;
using JalsaLia.Database;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using JalsaLia.JALBEVIK.Attend.Model;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using System;
using System.Collections.Generic;

namespace JalsaLia.JALBEVIK.Attend.Model {
    /// <summary>
    /// 関与者アクセス層
    /// </summary>
    public class AttendLinkDA : IAttendLinkConditionProvider {
        /// <summary>
        /// Lists are read from this query name, while saves go to the AttendLink table.
        /// </summary>
        private const string QUERY_NAME = "QryAttendLink";
        private const string TABLE_NAME = "AttendLink";
        /// <summary>
        /// Records exceptions caught while reading lists.
        /// </summary>
        private static ILog _log = Logger.GetLog(typeof(AttendLinkDA));
        
        /// <summary>
        /// 渡されたアクセサーと指定の種類からエンティティを生成し、デフォルト設定を反映させる
        /// </summary>
        public static AttendLinkEntity Create(string attendType, KanyosyaAccessor accs) {
            //関与者エンティティを生成する
            AttendEntity att = AttendDA.Create(attendType, accs);
            
            //関与者リンクエンティティ
            AttendLinkEntity entity = new AttendLinkEntity();
            // Copying the whole Attend bag means the link carries the new AttendID and every
            // default set by AttendDA.Create. That call also uses up an Attend ID.
            entity.FromKVBag(att.ToKVBag());
            
            //リンクIDの生成
            string newID = G2Serv.NgmIdServ.Instance.GetNextIDStr(TABLE_NAME);
            entity.AttLinkID = CastUtility.ToInt(newID);
            
            // The initial order number is simply the new link ID.
            entity.Order = entity.AttLinkID;
            return entity;
        }


        /// <summary>
        /// エンティティのメソッドから取り出したIKVBagでリポジトリを更新
        /// </summary>
        /// <param name="entity">関与者リンクエンティティ</param>
        public bool Set(AttendLinkEntity entity) {
            //引数が空の場合は作業しない
            if (entity == null) {
                return false;
            }

            //関与者エンティティを更新する
            AttendDA datac = new AttendDA();
            // A link entity is also an AttendEntity, so its whole bag, link keys included, goes to
            // the Attend save. That save also stamps AttendUpdate, which the link bag taken next
            // then carries.
            bool result = datac.Set(entity);
            if (result) {
                //関与者リンクエンティティを更新する
                IKVBag kvb = entity.ToKVBag();
                IDBProvider provider = getProvider();
                // This write happens only after the Attend write succeeded, and its result becomes
                // the return value.
                result = provider.Set(TABLE_NAME, kvb);
            }

            return result;
        }

        /// <summary>
        /// 指定した条件の関与者のリストをリポジトリから取得する
        /// </summary>
        public IList<AttendLinkEntity> GetList(IEnumerable<QueryExpression> explist) {
            QueryCondition cond = new QueryCondition();
            // Conditions run against the QryAttendLink query, not against the AttendLink table.
            cond.TableName = QUERY_NAME;
            cond.MergeExpressions(explist);
            return GetList(cond);
        }
        
        /// <summary>
        /// 指定した条件の関与者のリストをリポジトリから取得する
        /// </summary>
        public IList<AttendLinkEntity> GetList(QueryCondition cond) {
            List<AttendLinkEntity> list = new List<AttendLinkEntity>();
            
            // Exceptions are logged, and the entities built before the failure are returned, so an
            // error shows up only as a short or empty list.
            try {
                IDBProvider provider = getProvider();
                IKVBagList kvbList = provider.Get(cond);
                foreach(IKVBag kvb in kvbList){
                    AttendLinkEntity entity = new AttendLinkEntity(kvb);
                    list.Add(entity);
                }
            }
            catch(Exception e) { _log.Write(e); }

            return list;
        }
        
       
        private IDBProvider getProvider(){
            return G2ConnectionPool.Instance.GetProvider("NgmMain");
        }

        //=============================================================================================================
        #region IAttendLinkConditionProvider メンバ
        /// <summary>
        /// 削除されていないレコードの絞り込みを提供する
        /// </summary>
        public IList<QueryExpression> GetNotDeletedOption() {
            // Returns an empty list, so merging it adds no deleted-flag expression. The case and
            // sheet options below do the same.
            return new List<QueryExpression>();
        }

        /// <summary>
        /// 指定した関与者リンクIDによる絞り込みを提供する
        /// </summary>
        public IList<QueryExpression> GetSpecificIDOption(string attlinkid) {
            List<QueryExpression> expList = new List<QueryExpression>();
            // Filters on AttLinkID using the text exactly as given.
            QueryExpression exp4 = QueryExpression.Create("AttLinkID", QueryOperator.NumEqual, attlinkid);
            expList.Add(exp4);

            return expList;
        }

        /// <summary>
        /// 指定した事件による絞り込みを提供する
        /// </summary>
        public IList<QueryExpression> GetJikenBaseOption(string baseid) {
            return new List<QueryExpression>();
        }

        /// <summary>
        /// 指定した「期日管理シートID」による絞り込みを提供する
        /// </summary>
        public IList<QueryExpression> GetJikenSheetOption(string sheetid) {
            return new List<QueryExpression>();
        }
        #endregion
    }
}
