/*
 * Creates and uses RSA key pairs whose private half is kept encrypted under a passphrase.
 * GenerateKeyPair encrypts the private key XML with a Rijndael key derived from the passphrase and
 * a random salt, then packs salt, IV and ciphertext into one Base64 string. Encrypt uses the
 * public key that SystemKey reads from disk, while Decrypt and DecryptBarcodeJoho unpack the
 * string, recover the private key and RSA-decrypt the Base64 payload. Decryption therefore
 * succeeds only when the private key passed in pairs with that file's public key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;


namespace Fenrobex.Tokinet.Common.TokiShikibetsuJoho
{
    /// <summary>
    /// 登記識別情報を暗号化するクラス
    /// </summary>
    public class TokiShikibetsuJohoUtil
    {
        /// <summary>
        /// Both halves are Base64 strings: publicKey wraps the UTF-8 public XML, while privateKey
        /// holds the salted, encrypted blob that Decrypt expects, not raw XML.
        /// </summary>
        public struct KeyPair
        {
            public KeyPair(string publicKey, string privateKey)
            {
                this.publicKey = publicKey;
                this.privateKey = privateKey;
            }
            public string publicKey;
            public string privateKey;
        }


        /// <summary>
        /// 暗号化された登記識別情報を復号化する
        /// </summary>
        public static string Decrypt(string privateKey, string passPhrase, string cryptedTokiShikibetsuJoho)
        {
            byte[] salt = new byte[SALT_LENGTH];
            byte[] IV = new byte[IV_LENGTH];
            byte[] privateKeyBytes = Convert.FromBase64String(privateKey);
            // The decoded layout is salt, then IV, then ciphertext; for example 1000 decoded bytes
            // give salt 0–7, IV 8–23 and 976 ciphertext bytes. Invalid Base64 throws
            // FormatException from Convert rather than the custom exception.
            int encryptedPrivateKeyBytesLength = privateKeyBytes.Length - SALT_LENGTH - IV_LENGTH;

            // 秘密鍵の長さは最低でもsaltの長さとIVの長さよりも長くなくてはならない
            if (encryptedPrivateKeyBytesLength < 0)
            {
                throw new DecryptedPrivateKeyException();
            }

            byte[] encryptedPrivateKeyBytes = new byte[encryptedPrivateKeyBytesLength];
            Array.Copy(privateKeyBytes, salt, SALT_LENGTH);
            Array.Copy(privateKeyBytes, SALT_LENGTH, IV, 0, IV_LENGTH);
            Array.Copy(privateKeyBytes, SALT_LENGTH + IV_LENGTH, encryptedPrivateKeyBytes, 0, encryptedPrivateKeyBytesLength);

            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            // The same passphrase and stored salt reproduce the key GenerateKeyPair used; KeySize
            // defaults to 256 bits, so 32 bytes are drawn, while the IV comes from the blob.
            PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(passPhrase, salt);
            rijndaelManaged.Key = passwordDeriveBytes.GetBytes(rijndaelManaged.KeySize / 8);

            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream;
            try
            {
                // Closing the CryptoStream flushes the final block and checks its padding, so a
                // wrong passphrase usually fails here and is reported as
                // DecryptedPrivateKeyException.
                cryptoStream =  new CryptoStream(memoryStream, rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, IV), CryptoStreamMode.Write);
                cryptoStream.Write(encryptedPrivateKeyBytes, 0, encryptedPrivateKeyBytesLength);
                cryptoStream.Close();
                memoryStream.Close();
             }
             catch (CryptographicException)
             {
                throw new DecryptedPrivateKeyException();
             }

            // ToArray still returns the buffer after the MemoryStream is closed; the bytes are the
            // private key XML with both public and private parameters.
            string privateKeyXmlString = Encoding.UTF8.GetString(memoryStream.ToArray());
            RSACryptoServiceProvider privateKeyRSA = new RSACryptoServiceProvider();
            privateKeyRSA.FromXmlString(privateKeyXmlString);
            try
            {
                // Passing false selects PKCS#1 v1.5 padding, matching Encrypt; ciphertext made for
                // another key fails the padding check and becomes
                // DecryptedTokiShikibetsuJohoException.
                byte[] tokiShikibetsuJohoBytes = privateKeyRSA.Decrypt(Convert.FromBase64String(cryptedTokiShikibetsuJoho), false);
                return Encoding.UTF8.GetString(tokiShikibetsuJohoBytes);
            }
            catch (CryptographicException)
            {
                throw new DecryptedTokiShikibetsuJohoException();
            }
        }

        /// <summary>
        /// 暗号化されたバーコード情報を復号化する
        /// </summary>
        public static byte[] DecryptBarcodeJoho(string privateKey, string passPhrase, string cryptedBarcodeJoho)
        {
            // Unpacks and decrypts the private key exactly as Decrypt does; only the final step
            // differs.
            byte[] salt = new byte[SALT_LENGTH];
            byte[] IV = new byte[IV_LENGTH];
            byte[] privateKeyBytes = Convert.FromBase64String(privateKey);
            int encryptedPrivateKeyBytesLength = privateKeyBytes.Length - SALT_LENGTH - IV_LENGTH;

            // 秘密鍵の長さは最低でもsaltの長さとIVの長さよりも長くなくてはならない
            if (encryptedPrivateKeyBytesLength < 0)
            {
                throw new DecryptedPrivateKeyException();
            }

            byte[] encryptedPrivateKeyBytes = new byte[encryptedPrivateKeyBytesLength];
            Array.Copy(privateKeyBytes, salt, SALT_LENGTH);
            Array.Copy(privateKeyBytes, SALT_LENGTH, IV, 0, IV_LENGTH);
            Array.Copy(privateKeyBytes, SALT_LENGTH + IV_LENGTH, encryptedPrivateKeyBytes, 0, encryptedPrivateKeyBytesLength);

            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(passPhrase, salt);
            rijndaelManaged.Key = passwordDeriveBytes.GetBytes(rijndaelManaged.KeySize / 8);

            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream;
            try
            {
                cryptoStream = new CryptoStream(memoryStream, rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, IV), CryptoStreamMode.Write);
                cryptoStream.Write(encryptedPrivateKeyBytes, 0, encryptedPrivateKeyBytesLength);
                cryptoStream.Close();
                memoryStream.Close();
            }
            catch (CryptographicException)
            {
                throw new DecryptedPrivateKeyException();
            }

            string privateKeyXmlString = Encoding.UTF8.GetString(memoryStream.ToArray());
            RSACryptoServiceProvider privateKeyRSA = new RSACryptoServiceProvider();
            privateKeyRSA.FromXmlString(privateKeyXmlString);
            try
            {
                // Returns the raw RSA plaintext bytes without UTF-8 decoding, so binary barcode
                // data survives; failures raise the same exception type as Decrypt.
                return privateKeyRSA.Decrypt(Convert.FromBase64String(cryptedBarcodeJoho), false);
            }
            catch (CryptographicException)
            {
                throw new DecryptedTokiShikibetsuJohoException();
            }
        }

        /// <summary>
        /// 登記識別情報を暗号化するためのキーペアを生成する。
        /// </summary>
        /// <param name="passPhrase">暗号化PW</param>
        /// <returns>KeyPair型データ</returns>
        public static KeyPair GenerateKeyPair(string passPhrase)
        {
            // 鍵ペア作成
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider(2048);
            // The public key is UTF-8 XML wrapped in Base64, so it needs Base64 decoding before
            // FromXmlString can load it, unlike the plain XML file SystemKey reads.
            string publicKey = Convert.ToBase64String(Encoding.UTF8.GetBytes((RSA.ToXmlString(false))));

            // 秘密鍵を暗号化する
            byte[] salt = new byte[SALT_LENGTH];
            // A fresh random 8-byte salt on each call means the same passphrase yields a different
            // private key blob every time.
            RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
            random.GetBytes(salt);
            PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(passPhrase, salt);
            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            // GenerateIV fills a 16-byte IV at the default 128-bit block size, which matches
            // IV_LENGTH.
            rijndaelManaged.GenerateIV();
            rijndaelManaged.Key = passwordDeriveBytes.GetBytes(rijndaelManaged.KeySize / 8);
            byte[] privateKeyXmlBytes = System.Text.Encoding.UTF8.GetBytes(RSA.ToXmlString(true));
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV), CryptoStreamMode.Write);
            cryptoStream.Write(privateKeyXmlBytes, 0, privateKeyXmlBytes.Length);
            cryptoStream.Close();
            memoryStream.Close();

            // Read only after closing the CryptoStream, so the padded final block is included;
            // with PKCS7 the ciphertext length is a multiple of 16.
            byte[] encryptedPrivateKeyBytes = memoryStream.ToArray();

            // salt(最初の8Byte)、IV(次の16Byte)、本体を直列化する
            byte[] privateKeyBytes = new byte[salt.Length + rijndaelManaged.IV.Length + encryptedPrivateKeyBytes.Length];
            // The order must match Decrypt's slicing: bytes 0–7 hold the salt, 8–23 the IV, the
            // rest the ciphertext.
            Array.Copy(salt, privateKeyBytes, salt.Length);
            Array.Copy(rijndaelManaged.IV, 0, privateKeyBytes, salt.Length, rijndaelManaged.IV.Length);
            Array.Copy(encryptedPrivateKeyBytes, 0, privateKeyBytes, salt.Length + rijndaelManaged.IV.Length, encryptedPrivateKeyBytes.Length);
            string privateKey =  Convert.ToBase64String(privateKeyBytes);

            return new KeyPair(publicKey, privateKey);

        }

        /// <summary>
        /// 登記識別情報を暗号化する。
        /// </summary>
        /// <param name="tokiShikibetsuJoho">登記識別情報</param>
        /// <returns>暗号化した登記識別情報</returns>
        public static string Encrypt(string tokiShikibetsuJoho)
        {
            // Loads the public key from the file on each call, so every value is encrypted for
            // that one fixed key, not for a pair from GenerateKeyPair.
            RSACryptoServiceProvider RSA = SystemKey.GetRSACryptoServiceProvider();

            // 登記識別情報を暗号化
            Byte[] tokiShikibetsuJohoBytes = System.Text.Encoding.UTF8.GetBytes(tokiShikibetsuJoho);
            // PKCS#1 v1.5 padding limits input to the key length in bytes minus 11, e.g. 245 bytes
            // for a 2048-bit key; longer UTF-8 input throws CryptographicException.
            Byte[] cryptedTokiShikibetsuJohoBytes = RSA.Encrypt(tokiShikibetsuJohoBytes, false);

            return Convert.ToBase64String(cryptedTokiShikibetsuJohoBytes);
        }

        /// <summary>
        /// These must equal the salt and IV sizes GenerateKeyPair writes; changing either breaks
        /// unpacking of every private key already issued.
        /// </summary>
        private static int SALT_LENGTH = 8;
        private static int IV_LENGTH = 16;
    }
}
