using System.Collections.Generic;

using JalsaLia.Database;

namespace JalsaLia.JALBEVIK.Staff.Model
{
    /// <summary>
    /// いまのところ App.configに書かずにここにまとめておく。
    /// </summary>
    public interface IStaffConditionProvider
    {
        #region 基本条件
        /// <summary>
        /// 削除されていないことを条件にする
        /// StaffDelFlag(Null)、AND
        /// </summary>
        /// <returns></returns>
        IList<QueryExpression> GetNotDeletedOption();
        #endregion

        /// <summary>
        /// 与えられた資格文字列をもつスタッフを検索するクエリのオプションを返す
        /// </summary>
        /// <param name="qualification"></param>
        /// <returns></returns>
        IList<QueryExpression> GetQualificationOption(string qualification);
    }
}
