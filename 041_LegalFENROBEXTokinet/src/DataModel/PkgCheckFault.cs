/*
 * Represents a failed check result. One constructor keeps the thrown exception and leaves the
 * message empty; the other takes a message and leaves OccurredException null. Both set the status
 * to Fail.
 */
using System;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// ルールの実行中に起きた例外、または外から加えるチェックエラー。
    /// </summary>
    public class PkgCheckFault : PkgCheckItemResultBase
    {
        private Exception _ex;

        public PkgCheckFault(string tagName, Exception ex)
            : base(tagName)
        {
            _ex = ex;
            this.ResultStatus = PkgCheckItemResultStatus.Fail;
        }
        //0003355 ブロックチェックエラーメッセージ対応
        public PkgCheckFault(string tagName, string message)
            : base(tagName)
        {
            this.ResultStatus = PkgCheckItemResultStatus.Fail;
            this.Message = message;
        }

        public Exception OccurredException
        {
            get { return _ex; }
        }
    }
}
