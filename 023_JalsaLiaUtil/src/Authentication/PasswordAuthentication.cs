/*
 * Stores and checks passwords as PBKDF2 hashes. SetPassword draws a fresh 16-byte random salt,
 * derives a 32-byte key over 10,000 iterations and writes both into HashedPassword. Authenticate
 * splits that string, derives again with the stored salt and compares the bytes. HashedPassword is
 * the only state, so it can be persisted and assigned again before Authenticate is called.
 */
using System;
using System.Security.Cryptography;

namespace JalsaLia.Util.Authentication
{
    /// <summary>
    /// パスワードの照合。パスワードそのものは持たず、ソルト付きハッシュ(PBKDF2)だけを持つ。
    /// HashedPassword は "ソルト$ハッシュ" (共に Base64) の文字列。
    /// </summary>
    public class PasswordAuthentication
    {
        private const int SaltSize = 16;
        private const int HashSize = 32;
        private const int Iterations = 10000;

        public string HashedPassword { get; set; }

        /// <summary>
        /// 新しいソルトでハッシュを作り HashedPassword に入れる
        /// </summary>
        public void SetPassword(string password)
        {
            byte[] salt = new byte[SaltSize];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            // 16 salt bytes give 24 Base64 characters and 32 hash bytes give 44, so the stored
            // string is 69 characters; Base64 never contains '$', so the separator cannot be
            // confused with the data.
            HashedPassword = Convert.ToBase64String(salt) + "$" + Convert.ToBase64String(Hash(password, salt));
        }

        /// <summary>
        /// password が HashedPassword と合うか。ハッシュが空か壊れていれば false。
        /// </summary>
        public bool Authenticate(string password)
        {
            if (string.IsNullOrEmpty(HashedPassword))
            {
                return false;
            }
            // Anything other than exactly one '$' fails here; a value with no separator yields one
            // part.
            string[] parts = HashedPassword.Split('$');
            if (parts.Length != 2)
            {
                return false;
            }
            byte[] salt, expected;
            try
            {
                salt = Convert.FromBase64String(parts[0]);
                expected = Convert.FromBase64String(parts[1]);
            }
            catch (FormatException)
            {
                return false;
            }
            byte[] actual = Hash(password, salt);
            // Starting from the XOR of the lengths makes any length mismatch nonzero, and the loop
            // ORs in every byte difference without stopping at the first mismatch, so diff stays 0
            // only for identical arrays.
            int diff = actual.Length ^ expected.Length;
            for (int i = 0; i < Math.Min(actual.Length, expected.Length); i++)
            {
                diff |= actual[i] ^ expected[i];
            }
            return diff == 0;
        }

        private static byte[] Hash(string password, byte[] salt)
        {
            // A null password is hashed as the empty string, so null and "" produce the same hash.
            using (var kdf = new Rfc2898DeriveBytes(password ?? string.Empty, salt, Iterations))
            {
                return kdf.GetBytes(HashSize);
            }
        }
    }
}
