namespace FenrobexApiExecutor
{
    /// <summary>
    /// Each member's comment lists the request elements in positional order {0}, {1}, {2}. These
    /// match the Request element names read by that action's context file.
    /// </summary>
    public enum FenrobexApiType
    {
        GenerateKeyPair,//{0}Passphrase(必須)
        Encrypt,        //{0}TokiShikibetsuJoho(必須)
        Decrypt,        //{0}PrivateKey(必須) {1}Passphrase(必須) {2}EncryptedTokiShikibetsuJoho(必須)
        DecryptBarcodeJoho, //{0}PrivateKey(必須) {1}Passphrase(必須) {2}EncryptedBarcodeJoho(必須)
    }
}
