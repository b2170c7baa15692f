/*
 * Declares the filters that a document data source must supply, each as a list of QueryExpression:
 * rows not deleted, one document by ID, and documents under a case base.
 */
using System.Collections.Generic;

using JalsaLia.Database;

namespace JalsaLia.JALBEVIK.Document.Model
{
    /// <summary>
    /// MEMO: JalbevikProject（LES連携用コード）にこのクラスがある。
    ///       場所をこっちに移しただけで、なにかが変わるということはない。
    /// </summary>
    public interface IDocumentConditionProvider
    {
        IList<QueryExpression> GetNoDeletedOption();

        IList<QueryExpression> GetSpecificIDCondition(string documentid);

        IList<QueryExpression> GetBaseDocumentOption(string baseid);
    }

}
