/*
 * Plain result holder for one package rule: the tag name is fixed at construction, the rule sets
 * status and message afterwards, and the Japanese name is looked up from the tag each time it is
 * read.
 */
namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// パッケージチェックの1ルール分の結果。
    /// </summary>
    public class PkgCheckItemResultBase : IPkgCheckItemResult
    {
        private string _tagName;

        public PkgCheckItemResultBase(string tagName)
        {
            _tagName = tagName;
        }

        #region IPkgCheckItemResult メンバ

        public string TagName
        {
            get { return _tagName; }
        }

        private PkgCheckItemResultStatus _resStatus;
        public PkgCheckItemResultStatus ResultStatus
        {
            get { return _resStatus; }
            set { _resStatus = value; }
        }

        public virtual string JpName
        {
            get { return SdsPackageRuleConstants.GetJpName(this.TagName); }
        }

        /// <summary>
        /// Starts as an empty string, not null, so a result with no message set reads as empty.
        /// </summary>
        private string _msg = string.Empty;
        public string Message
        {
            get { return _msg; }
            set { _msg = value; }
        }

        #endregion IPkgCheckItemResult メンバ
    }
}
