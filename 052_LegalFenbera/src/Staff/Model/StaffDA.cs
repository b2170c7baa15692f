/*
 * Reads rows of the Staff table through the provider G2ConnectionPool gives for the MmrMain
 * connection, and wraps each row's bag in a StaffEntity. It also builds the expression lists other
 * code merges into a QueryCondition: a not-deleted filter, a qualification filter and a single-ID
 * filter. Get logs and swallows failures, while GetList lets them reach its caller.
 */
using System;
using System.Collections.Generic;
using JalsaLia.Database;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using Legal.G2Bridge;
using Legal.G2Bridge.G2Storage;

namespace Legal.Fenbera.Staff.Model
{
  // 担当者取得用
  public class StaffDA : IStaffConditionProvider
  {
    private const string CONNECTION_NAME = "MmrMain";

    private const string TBL_STAFF = "Staff";

    #region ログ
    private static ILog _log = Logger.GetLog(typeof(StaffDA));
    #endregion

    /// <summary>
    /// Returns null both when no row has the given StaffID and when the lookup throws, so callers
    /// cannot tell the two apart.
    /// </summary>
    public StaffEntity Get(int id)
    {
      StaffEntity ret = null;

      try
      {
        var cond = new QueryCondition();

        cond.TableName = TBL_STAFF;
        cond.MergeExpressions(GetSpecificIDCondition(id));

        var provider = GetProvider();

        var kvb = provider.GetSingleRecord(cond);

        // GetSingleRecord gives null when no record matches: then there is no such staff.
        ret = (kvb == null) ? null : new StaffEntity(kvb);
      }
      catch (Exception err)
      {
        _log.Write(err);
      }

      return ret;
    }

    public IList<StaffEntity> GetList()
    {
      var cond = new QueryCondition();

      cond.TableName = TBL_STAFF;
      cond.MergeExpressions(GetNotDeletedOption());

      return GetList(cond);
    }

    /// <summary>
    /// Makes one StaffEntity per bag the provider returns, in the provider's order; the condition
    /// is used as given, with no filter added.
    /// </summary>
    public IList<StaffEntity> GetList(QueryCondition cond)
    {
      var ret = new List<StaffEntity>();

      var provider = GetProvider();
      var kvbList = provider.Get(cond);

      foreach (var kvb in kvbList)
      {
        var o = new StaffEntity(kvb);
        ret.Add(o);
      }

      return ret;
    }

    /// <summary>
    /// Logs and returns null if the pool throws, so callers receive null instead of an exception.
    /// </summary>
    private IDBProvider GetProvider()
    {
      IDBProvider ret = null;

      try
      {
        ret = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);

      }
      catch (Exception err)
      {
        _log.Write(err);
      }

      return ret;
    }

    public IList<QueryExpression> GetNotDeletedOption()
    {
      var ret = new List<QueryExpression>();

      // 削除フラグオフ（削除されていない）のレコード
      ret.Add(QueryExpression.Create("StaffDelFlag", QueryOperator.NumEqual, "1", true));

      return ret;
    }

    public IList<QueryExpression> GetQualificationOption(string qualification)
    {
      var ret = new List<QueryExpression>();

      switch (qualification)
      {
        // An empty string or 全て表示 adds no qualification filter, so rows of every qualification
        // match.
        case "":
        case "全て表示":
          break;

        // その他 adds two expressions on 資格, one for 弁護士 and one for 事務員, each passing the extra true
        // argument that the default case leaves out.
        case "その他":
          ret.Add(QueryExpression.Create("資格", QueryOperator.StringEqual, "弁護士", true));
          ret.Add(QueryExpression.Create("資格", QueryOperator.StringEqual, "事務員", true));
          break;

        default:
          ret.Add(QueryExpression.Create("資格", QueryOperator.StringEqual, qualification));
          break;
      }

      return ret;
    }

    public IList<QueryExpression> GetSpecificIDCondition(int id)
    {
      var ret = new List<QueryExpression>();
      ret.Add(QueryExpression.Create("StaffID", QueryOperator.NumEqual, id.ToString()));

      return ret;
    }
  }
}
