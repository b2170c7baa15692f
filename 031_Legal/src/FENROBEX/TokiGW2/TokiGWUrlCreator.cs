/*
 * Builds the start URL for the registry gateway search: GenerateTokiGWUrl assembles the query
 * string and fills its id parameter with a token from GenerateKoyuJoho. The token starts from the
 * maker, software and version identifier, cut to 8 UTF-8 bytes and zero-padded to one 16-byte
 * block. That block is encrypted with a key made from today's local date and the authentication
 * string, and the result is written as hex. Because the key includes the date, the same identifier
 * gives a different id each day.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Legal.FENROBEX.TokiGW2
{
    /// <summary>
    /// 登記ゲートウェイの URL を作成します。
    /// </summary>
    public static class TokiGWUrlCreator
    {
        private const string TOKI_GW_URL = "https://touki-shinsei.fenrobex.go.jp/kensaku/cgi-bin/ola_gw_start";
        private const string TOKI_GW_2013_URL = "https://touki-gw.fenrobex.go.jp/ToukiGateway/search";

        public const string KIND_PROPERTY = "PROPERTY";
        public const string KIND_COMMERCE = "COMMERCE";

        private const string KOYU_ID_MAKER_ID = "<maker-id>";
        private const string KOYU_ID_SOFTWARE_ID = "<software-id>";
        private const string KOYU_ID_VERSION = "01";
        private const string NINSHO_String = "<auth-string>";

        private static int BLOCK_SIZE = 16;
        private static int KOYU_ID_SIZE = 8;

        private static string GetTokiGWUrlBase()
        {
            return TOKI_GW_2013_URL;
        }

        /// <summary>
        /// kind becomes COMMERCE only for TokiGWKind.COMMERCE and PROPERTY for every other value;
        /// specific is true for Otsugo and any otherwise, and the query always carries sitecode
        /// 0000 and mode 0.
        /// </summary>
        public static string GenerateTokiGWUrl( TokiGWKind kind, string sitecode, TokiGWSpecific specific )
        {
            string koyuJoho = GenerateKoyuJoho();
            string kindString = kind == TokiGWKind.COMMERCE ? KIND_COMMERCE : KIND_PROPERTY;
            string siteCode = "0000";
            string specificString = specific == TokiGWSpecific.Otsugo ? "true" : "any";
            string mode = "0";

            return string.Format( "{0}?id={1}&kind={2}&sitecode={3}&specific={4}&mode={5}",
                GetTokiGWUrlBase(), koyuJoho, kindString, siteCode, specificString, mode );
        }

        private static string KoyuIdString
        {
            get
            {
                return KOYU_ID_MAKER_ID + KOYU_ID_SOFTWARE_ID + KOYU_ID_VERSION;
            }
        }

        private static string GenerateKoyuJoho()
        {
            return GenerateKoyuJoho( KoyuIdString, NINSHO_String );
        }

        /// <summary>
        /// Example: if the identifier encodes to 20 bytes, only bytes 0 to 7 go into the block and
        /// bytes 8 to 15 stay zero; a null or empty identifier leaves all eight leading bytes zero.
        /// </summary>
        private static string GenerateKoyuJoho( string koyuId, string ninshoStr )
        {
            byte[] koyuBytes = new byte[KOYU_ID_SIZE];
            if ( !string.IsNullOrEmpty( koyuId ) )
            {
                koyuBytes = Encoding.UTF8.GetBytes( koyuId );
            }

            byte[] plain = new byte[BLOCK_SIZE];
            Array.Copy( koyuBytes, plain, Math.Min( koyuBytes.Length, KOYU_ID_SIZE ) );

            // The date gives 8 ASCII bytes, so the key is those 8 plus the first 8 bytes of the
            // authentication string's UTF-8 encoding, zero-filled if it is shorter.
            byte[] keySource = Encoding.UTF8.GetBytes( DateTime.Now.ToString( "yyyyMMdd" ) + ninshoStr );
            byte[] key = new byte[BLOCK_SIZE];
            Array.Copy( keySource, key, Math.Min( keySource.Length, BLOCK_SIZE ) );

            RijndaelManaged rijndael = new RijndaelManaged();
            // ECB with no padding encrypts the single 16-byte block on its own; the IV passed to
            // CreateEncryptor has no effect in ECB, and the fixed block size keeps the input a
            // whole block.
            rijndael.Mode = CipherMode.ECB;
            rijndael.Key = key;
            rijndael.Padding = PaddingMode.None;

            using ( MemoryStream ms = new MemoryStream() )
            {
                using ( CryptoStream cs = new CryptoStream( ms, rijndael.CreateEncryptor( rijndael.Key, rijndael.IV ), CryptoStreamMode.Write ) )
                {
                    cs.Write( plain, 0, plain.Length );
                }

                // Disposing the CryptoStream above flushes the block into ms, so ToArray yields 16
                // bytes, rendered as 32 lowercase hex digits.
                byte[] encrypted = ms.ToArray();
                StringBuilder sb = new StringBuilder();
                foreach ( byte b in encrypted )
                {
                    sb.Append( b.ToString( "x2" ) );
                }
                return sb.ToString();
            }
        }
    }
}
