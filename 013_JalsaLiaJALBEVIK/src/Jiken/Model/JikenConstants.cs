/*
 * Declares the filter contracts for cases and their sheets, each returning a list of
 * QueryExpression. JikenSelectVM calls sheet methods with these names on SheetDA and combines the
 * results with QueryExpression.Merge before loading the list.
 */
using System;
using System.Collections.Generic;
using JalsaLia.Database;

namespace JalsaLia.JALBEVIK.Jiken.Model
{
    public interface IJikenConditionProvider
    {
        IList<QueryExpression> GetNotDeletedCondition();

        IList<QueryExpression> GetSpecificIDCondition(string baseid);
    }

    public interface ISheetCondigionProvider
    {
        IList<QueryExpression> GetActiveCondition();

        IList<QueryExpression> GetClosedCondition();

        IList<QueryExpression> GetBaseCondition(string baseid);

        IList<QueryExpression> GetDateRangedCondition(DateTime start, DateTime end);

        IList<QueryExpression> GetJikenKubunCondition(string jikenType);

        IList<QueryExpression> GetKeywordCondition(string keyword);

        IList<QueryExpression> NotDeletedCondition();

    }
}
