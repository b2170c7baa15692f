/*
 * Reads and writes staff records in the LTS_staff table through one pooled provider. Rows come
 * back as key-value bags that Staff.FromKVBag turns into entities, and Set sends Staff.ToKVBag
 * back through the same provider. Delete does not remove a row: it loads the record, marks it
 * disposed and saves it again with a new modified time. The three list queries differ only in
 * their filter, and all of them sort by display_order ascending.
 */
using System;
using JalsaLia.Model;
using JalsaLia.Model.Contact;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Util;
using JalsaLia.Database;

namespace JalsaLia.DataAccess.Contact
{
    /// <summary>
    /// Staff에 대한 DataAccess class
    /// </summary>
    public class StaffDA : IStaffDataAccess
    {
        private const string CONNECTION_NAME = "LCloud";
        private const string TABLE_NAME = "LTS_staff";

        private IDBProvider _provider;

        public StaffDA()
        {
            // The provider is taken once here and shared by every method of this instance.
            _provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
        }

        #region IStaffDataAccess Members

        /// <summary>
        /// Builds an unsaved staff entity with a fresh Uid and both timestamps at now; nothing is
        /// written until Set is called.
        /// </summary>
        public IStaff Create()
        {
            Staff entity = new Staff();
            entity.Uid = Guid.NewGuid();
            entity.Created = DateTime.Now;
            entity.LastModified = DateTime.Now;

            return entity;
        }

        public IStaff Get(Guid id)
        {
            QueryCondition condition = new QueryCondition();
            condition.TableName = TABLE_NAME;
            // Uids are matched as 32 hex digits without hyphens, the form that ToString("N")
            // produces.
            condition.AddExpression("staff_id", QueryOperator.StringEqual, id.ToString("N"), false);

            Staff entity = new Staff();

            // Any exception from the provider or from FromKVBag becomes null, so a missing row and
            // a failed read look the same to callers.
            try
            {
                IKVBag bag = _provider.GetSingleRecord( condition );
                if( bag == null )
                {
                    return null;
                }
                entity.FromKVBag(bag);
            }
            catch
            {
                return null;
            }

            return entity;
        }

        public bool Set(IStaff entity)
        {
            return Set(entity, DateTime.Now);
        }

        /// <summary>
        /// 지정된 modifiedTime으로 DB에 Staff 정보를 갱신한다.
        /// </summary>
        /// <param name="entity">Staff 정보</param>
        /// <param name="lastModified">Modified Time. 파라미터로 주어진 modifiedTime으로 Modified Date가 갱신된다.</param>
        /// <returns>성공여부</returns>
        public bool Set(IStaff entity, DateTime lastModified)
        {
            if (entity == null)
            {
                return false;
            }

            // The caller's entity is stamped in place before it is serialized, so both the object
            // and the stored bag carry the new time.
            entity.LastModified = lastModified;
            IKVBag bag = entity.ToKVBag();
            bool ret = _provider.Set(TABLE_NAME, bag);

            return ret;
        }

        public bool Delete(Guid id)
        {
            // Soft delete: returns false when Get finds nothing or fails; otherwise XDisposed is
            // set and the record is rewritten with the current time.
            IStaff entity = Get(id);
            if (entity == null)
            {
                return false;
            }
            entity.XDisposed = true;
            return Set(entity);
        }

        public bool DeleteAll()
        {
            bool ret = true;
            try
            {
                // Removes every staff row outright, unlike Delete, which only flags one record.
                ret = _provider.Execute("DELETE FROM " + TABLE_NAME);
            }
            catch
            {
                return false;
            }

            return ret;
        }



        /// <summary>
        /// Returns the account_id of the first matching row in LTS_account_extension, the table
        /// AccountDA writes extensions to. A null or empty result gives an empty string, and when
        /// two rows match only list[0] is used.
        /// </summary>
        public string GetLinkedAccountInfo(Guid staff_id)
        {
            QueryCondition condition = new QueryCondition();
            condition.TableName = "LTS_account_extension";
            condition.AddExpression("staff_id", QueryOperator.StringEqual, staff_id.ToString("N"), false);

            IKVBagList list = _provider.Get(condition);
            if (list == null)
            {
                return string.Empty;
            }

            if (list.Count == 0)
            {
                return string.Empty;
            }

            string accountId = list[0]["account_id"];

            return accountId;
        }

        #endregion


        public IStaffList GetList()
        {
            QueryCondition condition = new QueryCondition();
            condition.TableName = TABLE_NAME;
            // This is the same delete_flag test, with true as its last argument, that
            // AccountDA.GetActiveAccountCount documents as matching rows whose flag is not "1".
            condition.AddExpression("delete_flag", QueryOperator.NumEqual, "1", true);

            QueryOrder order = new QueryOrder();
            order.Sort = SortDirection.Ascending;
            order.TargetProp = "display_order";

            condition.AddOrder(order);

            IKVBagList kvList = _provider.Get(condition);

            return toStaffList(kvList);
        }

        public IStaffList GetFullList()
        {
            QueryCondition condition = new QueryCondition();
            // No filter, so soft-deleted rows are included with the rest.
            condition.TableName = TABLE_NAME;

            QueryOrder order = new QueryOrder();
            order.Sort = SortDirection.Ascending;
            order.TargetProp = "display_order";

            condition.AddOrder(order);

            IKVBagList kvList = _provider.Get(condition);
            IStaffList entityList = toStaffList(kvList);

            return entityList;
        }

        public IStaffList GetModifiedList(DateTime since)
        {
            long updateVal = CastUtility.TimeToDigit( since );
            QueryCondition condition = new QueryCondition();
            condition.TableName = TABLE_NAME;
            // NumLarger is strict, so a row stamped exactly at since is left out. Deleted rows are
            // not filtered, so soft deletes come back as changes.
            condition.AddExpression( "update_date", QueryOperator.NumLarger, updateVal.ToString() , false );

            QueryOrder order = new QueryOrder();
            order.Sort = SortDirection.Ascending;
            order.TargetProp = "display_order";

            condition.AddOrder(order);

            IKVBagList kvList = _provider.Get( condition );
            IStaffList entityList = toStaffList(kvList);

            return entityList;
        }

        private IStaffList toStaffList(IKVBagList kvbList)
        {
            // kvbList must not be null. An empty list gives an empty StaffList, and each bag
            // becomes a Staff entity in the provider's order.
            IStaffList entityList = new StaffList();

            foreach (IKVBag kvb in kvbList)
            {
                Staff entity = new Staff();
                entity.FromKVBag(kvb);
                entityList.Add(entity);
            }

            return entityList;
        }

    }
}
