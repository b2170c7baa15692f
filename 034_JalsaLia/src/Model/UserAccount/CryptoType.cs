/*
 * Two hash choices, SHA1 (value 0, the default) and SHA256.
 */
namespace JalsaLia.Model.UserAccount
{
    public enum CryptoType
    {
        SHA1,
        SHA256
    }
}
