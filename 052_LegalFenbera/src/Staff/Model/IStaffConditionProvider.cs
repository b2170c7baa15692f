/*
 * Supplies lists of query expressions for Staff queries that callers add to a QueryCondition: a
 * not-deleted filter and a qualification filter.
 */
using System.Collections.Generic;
using JalsaLia.Database;

namespace Legal.Fenbera.Staff.Model
{
  public interface IStaffConditionProvider
  {
    /// <summary>
    /// 削除されていないレコード条件
    /// </summary>
    IList<QueryExpression> GetNotDeletedOption();

    /// <summary>
    /// 指定した資格レコード条件
    /// </summary>
    IList<QueryExpression> GetQualificationOption(string qualification);
  }
}
