/*
 * Wraps a failure from one stage of request creation and keeps the stage name, so the failure can
 * be reported as an ErrorItem.
 */
using System;
using Legal.FENROBEX.Tokinet.DataModel.Common;

namespace Legal.G2Bridge.LTokinetShinseiCreator
{
    /// <summary>
    /// 申請データ作成の各段階で発生した例外（段階名を対象名として持つ）
    /// </summary>
    class ShinseiCreatorException : Exception
    {
        public ShinseiCreatorException(string message, string targetName, Exception inner)
            : base(message, inner)
        {
            TargetName = targetName;
        }

        public string TargetName { get; private set; }

        public ErrorItem GetErrorItem()
        {
            // Takes the message given to the constructor, not the inner exception's message.
            return new ErrorItem(TargetName, Message);
        }
    }
}
