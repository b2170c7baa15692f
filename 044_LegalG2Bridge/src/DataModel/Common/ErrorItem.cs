/*
 * Holds one error as a pair of target name and message that is fixed once the constructor has set
 * it.
 */
namespace Legal.FENROBEX.Tokinet.DataModel.Common
{
    /// <summary>
    /// エラー項目（対象名とメッセージ）
    /// </summary>
    public class ErrorItem
    {
        public ErrorItem(string targetName, string message)
        {
            TargetName = targetName;
            Message = message;
        }

        public string TargetName { get; private set; }

        public string Message { get; private set; }
    }
}
