/*
 * Keeps one integer flag parsed from the rule element's text and exposes it through
 * IPkgRulePaymentFlag. Its own check always reports NoCheck.
 */
using System.Xml.Linq;

namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    public class PkgRulePaymentFlag : PkgRuleItemBase, IPkgRulePaymentFlag
    {
        private int _flag = 0;

        public override void SetXElementValues(XElement src)
        {
            base.SetXElementValues(src);
            // src.Value joins all descendant text. If that text does not parse as an integer,
            // TryParse sets the flag to 0.
            int.TryParse(src.Value, out _flag);
        }

        protected override IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx)
        {
            PkgCheckItemResultBase result = new PkgCheckItemResultBase(this.TagName);
            result.ResultStatus = PkgCheckItemResultStatus.NoCheck;

            return result;
        }

        #region IPkgRulePaymentFlag メンバ

        public int FlagValue
        {
            get { return _flag; }
        }

        /// <summary>
        /// 無税あり登記専用の「前納」かを取得する。「前納」の場合は true、それ以外は false。
        /// </summary>
        public bool IsMuzeiAriZennou
        {
            get
            {
                // Any other value, including the 0 left by a failed parse, gives false.
                if(_flag == 9) return true;
                return false;
            }
        }

        #endregion
    }
}
