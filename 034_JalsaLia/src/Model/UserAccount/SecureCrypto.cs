/*
 * Hashes the UTF-8 bytes of a string with SHA-1 or SHA-256 and returns the digest as upper-case
 * hex, two characters per byte; any other type gives an empty string.
 */
using System.Text;
using System.Security.Cryptography;

namespace JalsaLia.Model.UserAccount
{
	public class SecureCrypto
	{
		public static string ComputeHash(CryptoType type, string originalText)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(originalText);

			HashAlgorithm hashAlgorithm = null;
			
			switch (type)
			{
				case CryptoType.SHA1:
					hashAlgorithm = new SHA1CryptoServiceProvider();
					break;
				case CryptoType.SHA256:
					hashAlgorithm = new SHA256CryptoServiceProvider();
					break;
			}
			if (hashAlgorithm == null)
			{
				return string.Empty;
			}

			byte[] hash = hashAlgorithm.ComputeHash(bytes);

			StringBuilder hashedPassword = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				// For example, byte 10 becomes "0A".
				hashedPassword.AppendFormat("{0:X2}", hash[i]);
			}
			return hashedPassword.ToString();
		}
	}
}
