/*
 * Creates, saves and queries Attend records through the pooled NgmMain provider, moving data as
 * the key/value bags held by AttendEntity. Create builds a new entity from a profile section, a
 * KanyosyaAccessor and a new ID, but does not save it. Set writes the entity to the Attend table
 * and, for type IDs 101 and 102, also to a matching extension table. The query methods merge the
 * condition-provider expressions into a QueryCondition on the Attend table and turn each returned
 * bag into an entity.
 */
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.G2Storage;
using G2Serv = Legal.G2Bridge.G2Storage.G2Serv;
using JalsaLia.Database;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using JalsaLia.JALBEVIK.Attend.Model;
using JalsaLia.Util;
using JalsaLia.Util.Logging;

using System;
using System.Collections.Generic;
using System.Linq;

namespace JalsaLia.JALBEVIK.Attend.Model {
    public class AttendDA : IAttendConditionProvider {
        private const string TABLE_NAME = "Attend";
        private const string TABLE_EXTENSION_101 = "Attend_Saimusya";
        private const string TABLE_EXTENSION_102 = "Attend_Saikensya";
        /// <summary>
        /// Set compares AttendTypeID with these IDs to choose an extension table: 101 goes with
        /// Attend_Saimusya and 102 with Attend_Saikensya.
        /// </summary>
        private const int ATTEND_TYPEID_SAIMUSYA = 101;
        private const int ATTEND_TYPEID_SAIKENSYA = 102;
        private const string PROFILE_PATH = @"dsSetting\Attend.ini";

        /// <summary>
        /// 渡されたアクセサーと指定の種類からエンティティを生成し、デフォルト設定を反映させる
        /// </summary>
        public static AttendEntity Create(string attendType, KanyosyaAccessor accs)
        {

            //デフォルト設定のKEY
            string[] types = {"個人","法人","他団体","弁護士","司法書士","任意整理債務者","任意整理債権者"};
            string key = "DefaultProp";
            // Only the seven listed type names get their own profile section. For example, 法人
            // reads DefaultProp@法人, while any other value, including null, reads the shared
            // DefaultProp section.
            if(types.Contains(attendType)){
                key = "DefaultProp@"+attendType;
            }
            
            //デフォルト設定の取得
            IKVBag defaultProp = G2ProfileService.LoadProfile(PROFILE_PATH, key);
            
            //関与者エンティティ
            AttendEntity entity = new AttendEntity();
            // Profile defaults go in first so that the accessor values applied next replace them
            // for every key FromKanyosyaAccessor writes. AttendTypeID, which Set relies on, is not
            // derived from attendType here and can only come from the profile bag.
            entity.FromKVBag(defaultProp);
            entity.FromKanyosyaAccessor(accs);

            //関与者IDの取得
            string newID = G2Serv.NgmIdServ.Instance.GetNextIDStr(TABLE_NAME);

            // The next ID for the Attend table arrives as a string and is converted to an int. The
            // entity is only built here; nothing is stored until Set is called.
            entity.AttendID = CastUtility.ToInt(newID);
            
            //登録日時・更新日時
            DateTime registDate = DateTime.Today;
            // DateTime.Today has no time part, and setValueDate keeps only yyyyMMdd anyway, so
            // both dates hold the same day.
            entity.AttendDate = registDate;
            entity.AttendUpdate = registDate;


            return entity;
        }

        /// <summary>
        /// エンティティのメソッドから取り出したIKVBagでリポジトリを登録更新
        /// 種別に応じてTABLE_EXTENSION_XXXにもIDを登録する
        /// </summary>
        public bool Set(AttendEntity entity) {
            // Returns false without writing anything for a null entity or when the pool gives no
            // provider.
            if (entity == null) {
                return false;
            }
            
            //更新日を最新にする
            DateTime newUpdateDate = DateTime.Today;
            // The update date is set on the entity before ToKVBag, so the written bag carries it
            // and the caller's entity keeps the new value.
            entity.AttendUpdate = newUpdateDate;

            IKVBag kvb = entity.ToKVBag();

            IDBProvider provider = getProvider();

            if(provider == null){
                return false;
            }

            bool result = provider.Set(TABLE_NAME, kvb);

            // The extension write happens only after the Attend write succeeds. It reuses the same
            // bag with its own ID key copied from AttendID, and its result becomes the return
            // value. Type IDs other than 101 and 102 return the Attend result as is.
            if(result){
                switch(entity.AttendTypeID){
                    case ATTEND_TYPEID_SAIMUSYA: {
                        kvb.SetValue("SaimusyaID", kvb["AttendID"]);
                        result = provider.Set(TABLE_EXTENSION_101, kvb);
                    }
                    break;
                    case ATTEND_TYPEID_SAIKENSYA:{
                        kvb.SetValue("SaikensyaID", kvb["AttendID"]);
                        result = provider.Set(TABLE_EXTENSION_102, kvb);
                    }
                    break;
                }
            }
            return result;
        }
        

        /// <summary>
        /// 指定したIDの関与者をリポジトリから取得する
        /// </summary>
        /// <param name="attendid">ID</param>
        public AttendEntity Get(string attendid) {
            // Looks up one row by AttendID without the deleted-flag filter. If GetSingleRecord
            // returns null, the base constructor skips the copy and an entity with no values comes
            // back.
            IList<QueryExpression> csslist = GetSpecificIDOption(attendid);
            
            QueryCondition cond = new QueryCondition();
            cond.TableName = TABLE_NAME;
            cond.MergeExpressions(csslist);

            IDBProvider provider = getProvider();

            IKVBag kvb = provider.GetSingleRecord(cond);
            AttendEntity entity = new AttendEntity(kvb);

            return entity;
        }

        /// <summary>
        /// 指定した事件の関与者のリストをリポジトリから取得する
        /// </summary>
        /// <param name="baseid">事件ID</param>
        public IList<AttendEntity> GetBaseAttendList(string baseid) {
            QueryCondition cond = new QueryCondition();
            cond.TableName = TABLE_NAME;
            cond.MergeExpressions(GetNotDeletedOption());   //削除フラグ絞り込み
            cond.MergeExpressions(GetJikenBaseOption(baseid));  //事件絞り込み
            return GetList(cond);
        }
        /// <summary>
        /// 指定した条件の関与者のリストをリポジトリから取得する
        /// </summary>
        public IList<AttendEntity> GetList(IEnumerable<QueryExpression> explist) {
            QueryCondition cond = new QueryCondition();
            cond.TableName = TABLE_NAME;
            cond.MergeExpressions(explist);
            return GetList(cond);
        }

        /// <summary>
        /// Any exception from the provider or while building entities is swallowed, and the
        /// entities gathered so far are returned. A failed query and a query with no matches can
        /// therefore both yield an empty list.
        /// </summary>
        private IList<AttendEntity> GetList(QueryCondition cond){
            List<AttendEntity> list = new List<AttendEntity>();

            try {
                IDBProvider provider = getProvider();
                IKVBagList kvbList = provider.Get(cond);

                foreach (IKVBag kvb in kvbList) {
                    AttendEntity entity = new AttendEntity(kvb);
                    list.Add(entity);
                }
            }
            catch { }

            return list;
        }
        
        private IDBProvider getProvider(){
            // Each call asks the pool for the NgmMain provider; this class keeps no provider of
            // its own.
            return G2ConnectionPool.Instance.GetProvider("NgmMain");
        }

        //=================================================
        #region IAttendConditionProvider メンバ
        /// <summary>
        /// 削除されていないレコードの絞り込みを提供する
        /// </summary>
        public IList<QueryExpression> GetNotDeletedOption() {
            List<QueryExpression> expList = new List<QueryExpression>();
            // The expression tests AttendDelFlag, the key behind AttendEntity.DelFlag, against
            // "1", with an extra true argument passed to QueryExpression.Create.
            QueryExpression exp2 = QueryExpression.Create("AttendDelFlag", QueryOperator.NumEqual, "1", true);
            expList.Add(exp2);
            return expList;
        }
        /// <summary>
        /// 指定した事件による絞り込みを提供する
        /// </summary>
        public IList<QueryExpression> GetJikenBaseOption(string baseid) {
            List<QueryExpression> expList = new List<QueryExpression>();
            // baseid goes into the expression as given; it is not parsed or checked here.
            QueryExpression exp1 = QueryExpression.Create("BaseID", QueryOperator.NumEqual, baseid);
            expList.Add(exp1);
            return expList;
        }
        /// <summary>
        /// 指定した期日管理シートによる絞り込みを提供する
        /// </summary>
        public IList<QueryExpression> GetJikenSheetOption(string sheetid) {
            List<QueryExpression> expList = new List<QueryExpression>();
            QueryExpression exp1 = QueryExpression.Create("SheetID", QueryOperator.NumEqual, sheetid);
            expList.Add(exp1);
            return expList;
        }
        /// <summary>
        /// 指定した関与者IDによる絞り込みを提供する
        /// </summary>
        public IList<QueryExpression> GetSpecificIDOption(string attendid) {
            List<QueryExpression> expList = new List<QueryExpression>();
            // Get uses this expression to find a single record by AttendID.
            QueryExpression exp4 = QueryExpression.Create("AttendID", QueryOperator.NumEqual, attendid);
            expList.Add(exp4);

            return expList;
        }
        #endregion

    }
}
