/*
 * Base for one package rule read from an XML element: SetXElementValues takes the element's local
 * name as the tag name and reads the optional check attribute, and CheckItem simply forwards to
 * the subclass's DoCheckItem. A rule is expected to be loaded through SetXElementValues before it
 * is checked, since TagName and the flag are empty or null until then. JpName looks the tag up in
 * SdsPackageRuleConstants.
 */
using System.Xml.Linq;

namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    /// <summary>
    /// パッケージルール1件の基底。要素名がタグ名、属性 check (true/false) がルールの可否フラグになる。
    /// </summary>
    public abstract class PkgRuleItemBase : IPkgRuleItem
    {
        private string _tagName = string.Empty;
        /// <summary>
        /// Null means the element had no check attribute; after trimming, "1" or "true" in any
        /// letter case gives true and any other text gives false, e.g. " TRUE " gives true and
        /// "yes" gives false.
        /// </summary>
        private bool? _checkAttr;

        public virtual void SetXElementValues(XElement src)
        {
            _tagName = src.Name.LocalName;
            // Reset first so that loading again from an element without the attribute does not
            // keep the value from the previous element.
            _checkAttr = null;
            XAttribute at = src.Attribute("check");
            if (at != null)
            {
                string v = at.Value.Trim();
                _checkAttr = v == "1" || v.Equals("true", System.StringComparison.OrdinalIgnoreCase);
            }
        }

        public string TagName
        {
            get { return _tagName; }
        }

        public string JpName
        {
            get { return SdsPackageRuleConstants.GetJpName(_tagName); }
        }

        public bool? CheckAttr
        {
            get { return _checkAttr; }
        }

        /// <summary>
        /// check 属性が true (または 1) のときだけ true。属性が無ければ false。
        /// </summary>
        public bool CheckOn
        {
            get { return _checkAttr == true; }
        }

        public IPkgCheckItemResult CheckItem(IPkgCheckCtx ctx)
        {
            return this.DoCheckItem(ctx);
        }

        protected abstract IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx);
    }
}
