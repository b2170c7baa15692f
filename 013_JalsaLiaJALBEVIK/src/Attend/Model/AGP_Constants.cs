/*
 * Declares the query-filter contracts for attendance records and their links. Each method returns
 * a list of QueryExpression for one filter: not-deleted rows, a single ID, a case base, or, for
 * links only, a case sheet.
 */
using System.Collections.Generic;

using JalsaLia.Database;

namespace JalsaLia.JALBEVIK.Attend.Model
{
    /// <summary>
    /// MEMO: JalbevikProject（LES連携用コード）にこのクラスがある。
    ///       場所をこっちに移しただけで、なにかが変わるということはない。
    /// </summary>
    public interface IAttendConditionProvider
    {
        IList<QueryExpression> GetNotDeletedOption();

        IList<QueryExpression> GetJikenBaseOption(string baseid);

        IList<QueryExpression> GetSpecificIDOption(string attendid);

    }

    public interface IAttendLinkConditionProvider
    {
        IList<QueryExpression> GetNotDeletedOption();

        IList<QueryExpression> GetSpecificIDOption(string attlinkid);

        IList<QueryExpression> GetJikenBaseOption(string baseid);

        IList<QueryExpression> GetJikenSheetOption(string sheetid);

    }
}
