/*
 * Stores a user account across four tables keyed by account_id: the main account row, one
 * extension row, and lists of authority and rights rows. Get starts from Create's defaults, sets
 * the ID and lays each table's data over them; Set writes the four parts back, stamping account_id
 * on every bag. Delete is a soft delete that disables and flags the account, then saves it. The
 * list methods read the main table and call Get for each row, so every returned account carries
 * its extension, authority and rights. Each call takes its provider from the connection pool.
 */
using System;
using System.Collections.Generic;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Util;
using JalsaLia.Database;

namespace JalsaLia.DataAccess.UserAccount
{
    using JalsaLia.Model.UserAccount;

    /// <summary>
    /// Date: 2011. 7. 16
    /// Description: 계정 DataAccess 구현체
    /// </summary>
    public class AccountDA : IAccountDataAccess
    {
        private const string CONNECTION_NAME = "LCloud";
        private const string TABLE_NAME = "LTS_account";
        private const string TABLE_EXT = "LTS_account_extension";
        private const string TABLE_AUTH = "LTS_account_authority";
        private const string TABLE_RIGHTS = "LTS_account_rights";

        #region IAccountDataAccess Members

        /// <summary>
        /// Defaults for a new account are: enabled, empty ID and password, roles ROLE_ADMIN and
        /// ROLE_USER, and one SCHEDULE rights entry. Extension, Authority and Licensee are built
        /// from the ID while it is still empty; Set overwrites account_id on each bag, so saved
        /// rows still get the real key.
        /// </summary>
        public UserAccount Create()
        {
            UserAccount entity = new UserAccount();
            entity.Uid = Guid.NewGuid();
            entity.Created = DateTime.Now;
            entity.LastModified = entity.Created;
            entity.Enabled = true;
            entity.SetID(string.Empty);
            entity.Password = string.Empty;
            entity.Extension = new AccountExtension(entity.ID);
            entity.Authority = new Authority(entity.ID);
            
            List<AuthorityMember> roleList = new List<AuthorityMember>();
            roleList.Add(AuthorityMember.ROLE_ADMIN);
            roleList.Add(AuthorityMember.ROLE_USER);
            entity.Authority.Role = roleList.ToArray();

            entity.Licensee = new RightsList( entity.ID );
            entity.Licensee.Add( new Rights(){ Type = RightsMember.SCHEDULE } );

            return entity;
        }

        public IUserAccount Get(string account_id)
        {
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider( CONNECTION_NAME );
            // Reusing Create puts a fresh Uid and the default roles and rights in place before the
            // stored data is laid over them.
            UserAccount entity = Create();
            entity.SetID(account_id);

            // Any exception in the four reads returns null, so Delete and toAccountList treat a
            // failed read the same as a missing account.
            try
            {
                //계정정보
                QueryCondition condition = new QueryCondition();
                condition.TableName = TABLE_NAME;
                condition.AddExpression( "account_id", QueryOperator.StringEqual, account_id, false );

                IKVBag bag = provider.GetSingleRecord( condition );
                entity.FromKVBag( bag );

                //확장속성
                condition = new QueryCondition();
                condition.TableName = TABLE_EXT;
                condition.AddExpression( "account_id", QueryOperator.StringEqual, account_id, false );

                bag = provider.GetSingleRecord( condition );
                entity.Extension.FromKVBag( bag );

                condition = new QueryCondition();
                condition.TableName = TABLE_AUTH;
                condition.AddExpression( "account_id", QueryOperator.StringEqual, account_id, false );
                // The authority and rights lists use the same delete_flag test as the list
                // queries; the main and extension reads do not.
                condition.AddExpression( "delete_flag", QueryOperator.NumEqual, "1", true);

                IKVBagList bagList = provider.Get( condition );
                entity.Authority.FromKVBagList( bagList );

                condition = new QueryCondition();
                condition.TableName = TABLE_RIGHTS;
                condition.AddExpression("account_id", QueryOperator.StringEqual, account_id, false);
                condition.AddExpression("delete_flag", QueryOperator.NumEqual, "1", true);

                bagList = provider.Get(condition);
                entity.Licensee.FromKVBagList(bagList);
            }
            catch
            {
                return null;
            }

            return entity;
        }

        public bool Set(IUserAccount entity)
        {
            return Set(entity, DateTime.Now);
        }

        public bool Set(IUserAccount entity, DateTime lastModified)
        {
            try
            {
                bool ret = true;

                if (entity == null)
                {
                    return false;
                }

                entity.LastModified = lastModified;
                string account_id = entity.ID;
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);

                //계정정보
                IKVBag bag = entity.ToKVBag();
                bag["account_id"] = account_id;
                // For bools, &= evaluates both sides, so every later write still runs after one
                // returns false, and the result is false if any write failed. The tables are
                // written one at a time, so a false result or an exception partway through leaves
                // the earlier writes stored.
                ret &= provider.Set(TABLE_NAME, bag);

                //확장속성
                bag = entity.Extension.ToKVBag();
                bag["account_id"] = account_id;
                ret &= provider.Set(TABLE_EXT, bag);

                //권한 정보
                IKVBagList bagList = entity.Authority.ToKVBagList();
                foreach (IKVBag bag1 in bagList)
                {
                    bag1["account_id"] = account_id;
                    ret &= provider.Set(TABLE_AUTH, bag1);
                }


                //라이센스 정보
                bagList = entity.Licensee.ToKVBagList();
                foreach (IKVBag bag2 in bagList)
                {
                    bag2["account_id"] = account_id;
                    ret &= provider.Set(TABLE_RIGHTS, bag2);
                }


                return ret;
            }
            catch (Exception ex)
            {
                // Unlike Get and DeleteAll, a failure here reaches the caller as an exception
                // rather than a false or null result.
                throw ex;
            }
        }

        public bool Delete(string account_id)
        {
            try
            {
                IUserAccount entity = Get(account_id);
                if (entity == null)
                {
                    return false;
                }

                bool ret = true;
                // Both flags are set: Enabled becomes false and XDisposed true. Set then writes
                // all four tables with the current time, and any exception from it propagates.
                entity.Enabled = false;
                entity.XDisposed = true;
                ret &= Set(entity);

                return ret;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool DeleteAll()
        {
            bool ret = true;
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
                // These are the same four tables as the constants above. If one statement throws,
                // the later ones do not run, the earlier deletes stay, and false is returned.
                ret &= provider.Execute("DELETE FROM LTS_account");
                ret &= provider.Execute("DELETE FROM LTS_account_authority");
                ret &= provider.Execute("DELETE FROM LTS_account_extension");
                ret &= provider.Execute("DELETE FROM LTS_account_rights");
            }
            catch
            {
                return false;
            }

            return ret;
        }

        #endregion

        public IUserAccountList GetList()
        {
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
            QueryCondition condition = new QueryCondition();
            condition.TableName = TABLE_NAME;

            // Leaves soft-deleted accounts out; results come in create_date order.
            condition.AddExpression("delete_flag", QueryOperator.NumEqual, "1", true);
            condition.AddOrder("create_date", SortDirection.Ascending);

            IKVBagList kvList = provider.Get(condition);
            IUserAccountList entityList = toAccountList(kvList);

            return entityList;
        }

        /// <summary>
        /// Counts by fetching the matching rows and taking their number; a null result counts as 0.
        /// </summary>
        public int GetActiveAccountCount()
        {
            int ret = 0;
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
            QueryCondition condition = new QueryCondition();
            condition.TableName = TABLE_NAME;

            condition.AddExpression("delete_flag", QueryOperator.NumEqual, "1", true);
            // Counts rows whose enable_flag is "1" and whose delete_flag is not "1".
            condition.AddExpression("enable_flag", QueryOperator.NumEqual, "1", false);

            IKVBagList kvList = provider.Get(condition);
            if( kvList != null )
            {
                ret = kvList.Count;
            }
            return ret;
        }

        public IUserAccountList GetFullList()
        {
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
            QueryCondition condition = new QueryCondition();
            condition.TableName = TABLE_NAME;

            // No filter or ordering, so deleted and disabled accounts are included in whatever
            // order the provider returns.
            IKVBagList kvList = provider.Get(condition);
            IUserAccountList entityList = toAccountList(kvList);

            return entityList;
        }

        public IUserAccountList GetModifiedList(DateTime lastModified)
        {
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
            long modifyDate = CastUtility.TimeToDigit(lastModified);

            QueryCondition condition = new QueryCondition();
            condition.TableName = TABLE_NAME;

            // Excludes deleted accounts and keeps only those changed strictly after lastModified,
            // oldest change first.
            condition.AddExpression("delete_flag", QueryOperator.NumEqual, "1", true);
            condition.AddExpression( "update_date", QueryOperator.NumLarger, modifyDate.ToString(), false );
            condition.AddOrder( "update_date", SortDirection.Ascending );

            IKVBagList kvList = provider.Get( condition );
            IUserAccountList entityList = toAccountList(kvList);

            return entityList;
        }
    
        public IUserAccountList GetWebSyncList()
        {
            // With DateTime.MinValue as the lower bound, the result is every row whose update_date
            // digit is above that of MinValue.
            return GetWebSyncModifiedList(DateTime.MinValue);
        }
        public IUserAccountList GetWebSyncModifiedList(DateTime lastModified)
        {
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider( CONNECTION_NAME );
            
            QueryCondition condition = new QueryCondition();
            condition.TableName = TABLE_NAME;

            long modifyDate = CastUtility.TimeToDigit(lastModified);

            // Unlike GetModifiedList there is no delete_flag test, so soft-deleted accounts are
            // returned too.
            condition.AddExpression("update_date", QueryOperator.NumLarger, modifyDate.ToString(), false);
            condition.AddOrder("update_date", SortDirection.Ascending);

            IKVBagList kvList = provider.Get(condition);
            IUserAccountList entityList = toAccountList(kvList);

            return entityList;
        }

        #region Privates

        private IUserAccountList toAccountList(IKVBagList propList)
        {
            IUserAccountList entityList = new UserAccountList();

            // propList must not be null. Only the ID is taken from each row; Get then runs four
            // more queries per account, and rows for which Get returns null are dropped without
            // notice.
            foreach (IKVBag bag in propList)
            {
                UserAccount tmp = new UserAccount();
                tmp.FromKVBag(bag);

                //extension authority 때문에 모두 가져온다.
                IUserAccount entity = this.Get(tmp.ID);
                if ( entity != null)
                {
                    entityList.Add(entity);
                }
            }

            return entityList;
        }

        #endregion

    }
}
