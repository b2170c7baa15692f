/*
 * Three password change modes, with implicit values 0, 1 and 2.
 */
namespace Legal.G2Bridge.Tokinet.DataModel
{
    /// <summary>
    /// パスワード変更モード
    /// </summary>
    public enum PasswordChangeMode
    {
        Normal,
        Alert,
        AutoChange,
    }
}
