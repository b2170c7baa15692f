/*
 * Compares a file against an expected SHA-256 value. The file's hash is turned into lowercase hex
 * and then compared with the trimmed expected text, ignoring case.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Legal.Guardian.AppUpdate
{
    /// <summary>
    /// キットリソースのハッシュ値（ファイル内容のSHA-256を16進文字列にしたもの）
    /// </summary>
    public static class HashData
    {
        /// <summary>
        /// ファイルのハッシュ値が指定のハッシュ値と一致するか。16進の大文字小文字は区別しません。
        /// </summary>
        public static bool CheckFileHashData(string filePath, string hashData)
        {
            byte[] hash;
            using (Stream s = File.OpenRead(filePath))
            using (SHA256 sha = SHA256.Create())
            {
                hash = sha.ComputeHash(s);
            }
            // Each byte becomes two lowercase hex digits, so the 32-byte SHA-256 gives a
            // 64-character string; for example, byte 0x0A becomes "0a". A missing file throws from
            // File.OpenRead before this point.
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            // Surrounding whitespace on the expected value is ignored, so " AB12… " matches
            // "ab12…". A null expected value throws on Trim rather than returning false.
            return string.Equals(sb.ToString(), hashData.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
