/*
 * Size-limit rule: the element's text is parsed as the byte limit, and the check compares the
 * total Size of the context's submit items against it, reporting NoCheck, Success or Fail with a
 * message naming both numbers.
 */
using System.Xml.Linq;

namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    /// <summary>
    /// 送信ファイルの合計容量の上限(バイト)。要素の値が上限。
    /// </summary>
    public class PkgRuleSizeCheck : PkgRuleItemBase, IPkgRuleSizeCheck
    {
        private long _maxSize = 0;

        public override void SetXElementValues(XElement src)
        {
            base.SetXElementValues(src);
            // On empty or non-numeric text TryParse leaves 0, which DoCheckItem treats as no
            // limit.
            long.TryParse(src.Value.Trim(), out _maxSize);
        }

        public long MaxSize
        {
            get { return _maxSize; }
        }

        protected override IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx)
        {
            PkgCheckItemResultBase result = new PkgCheckItemResultBase(this.TagName);
            result.ResultStatus = PkgCheckItemResultStatus.Success;
            // A rule switched off, or a limit of 0 or less, returns NoCheck before the submit
            // items are read, so the folder's items are never loaded for it.
            if (!this.CheckOn || _maxSize <= 0)
            {
                result.ResultStatus = PkgCheckItemResultStatus.NoCheck;
                return result;
            }
            long size = ctx.SubmitItems.Size;
            // The limit itself is allowed: with a limit of 1000, a size of 1000 passes and 1001
            // fails.
            if (size > _maxSize)
            {
                result.ResultStatus = PkgCheckItemResultStatus.Fail;
                result.Message = string.Format("送信ファイルの容量({0}バイト)が上限({1}バイト)を超えています", size, _maxSize);
            }
            return result;
        }
    }
}
