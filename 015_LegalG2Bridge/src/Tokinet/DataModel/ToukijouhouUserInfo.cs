/*
 * Represents one account as edited and stored through ToukiJouhouSafe: name, password, its modify
 * date, type and memo. It also holds the password rules: CheckPassword for the 8 to 14 character
 * letter-and-digit pattern and CheckPasswordOld for the 12 to 14 character pattern. It generates
 * random passwords with a cryptographic generator. Two instances are equal when their user names
 * match, whatever the other fields hold.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using JalsaLia.Util;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    public class ToukijouhouUserInfo
    {
        private string _username = string.Empty;
        private string _password = string.Empty;

        public ToukijouhouUserInfo() {
            // New accounts default to the first entry of UserTypes.
            UserType = "個人用";
            Memo = string.Empty;
        }

        public ToukijouhouUserInfo(string username)
            : this() {
            _username = username;
        }

        /// <summary>
        /// A new array is built on every read, so changing it does not affect later reads.
        /// </summary>
        public string[] UserTypes {
            get { return new[] { "個人用", "法人用" }; }
        }

        public string UserName {
            get { return _username; }
            set { _username = value; }
        }

        public string Password {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// 現在のパスワードＩＤの登録日時。
        /// パスワード⇒パスワードと順番に入力した場合は、一番初めに登録されたパスワードに対応した登録日時となります。
        /// </summary>
        public DateTime? Modify { get; set; }

        public string ModifyString {
            get {
                return Modify.GetDateTimeString();
            }
        }

        /// <summary>
        ///設定パターン①
        ///英数字記号混合設定用：８文字～１４文字入力必須 + 英字 + 数字
        /// 　英字、数字それぞれ１文字以上使用しなければならない
        /// </summary>
        public static bool CheckPassword(string password, out string message) {

            message = "OK";
            // 33-126 半角文字（!～~）
            if (string.IsNullOrEmpty(password)) {
                message = "新しいパスワードを入力してください";
                return false;
            }
            if ((password.Length < 8) || (password.Length > 14)) {
                message = "新しいパスワードは８文字以上、１４文字以内で入力してください";
                return false;
            }
            foreach (var chr in password) {
                // The range '!' to '~' rejects spaces, control characters and anything outside
                // ASCII, including full-width characters.
                if ((chr < '!') || (chr > '~')) {
                    message = "新しいパスワードは英大文字、小文字、数字、記号を半角文字で入力してください";
                    return false;
                }
            }

            var eisu = false;
            var num = false;
            // Stops early once both a letter and a digit have been seen; symbols count toward
            // neither, so "abcd1234" passes and "abcd!@#$" fails here.
            foreach (var chr in password) {
                if ((chr >= '0') && (chr <= '9')) {
                    num = true;
                } else if (((chr >= 'A') && (chr <= 'Z')) || ((chr >= 'a') && (chr <= 'z'))) {
                    eisu = true;
                }
                if (eisu) {
                    if (num) {
                        break;
                    }
                }
            }
            if (!eisu || !num) {
                message = "新しいパスワードは英字（A-Z、a-z）と数字（0-9）をそれぞれ1文字以上含んでください";
                return false;
            }
            return true;
        }

        /// <summary>
        ///設定パターン②
        ///英数字混合設定用：１２文字～１４文字入力必須
        /// </summary>
        public static bool CheckPasswordOld(string password, out string message) {

            message = "OK";
            // 33-126 半角文字（!～~）
            if (string.IsNullOrEmpty(password)) {
                message = "新しいパスワードを入力してください";
                return false;
            }
            // Unlike CheckPassword, no letter or digit is required, so any 12 to 14 printable
            // ASCII characters pass.
            if ((password.Length < 12) || (password.Length > 14)) {
                message = "新しいパスワードは１２文字以上、１４文字以内で入力してください";
                return false;
            }
            foreach (var chr in password) {
                if ((chr < '!') || (chr > '~')) {
                    message = "新しいパスワードは英大文字、小文字、数字、記号を半角文字で入力してください";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a keta-character password: one letter first, keta-2 letters or digits, and one
        /// digit last, so it always has both, and for keta 8 to 14 it passes CheckPassword; keta 8
        /// gives 1 + 6 + 1 characters. A keta below 2 makes Enumerable.Range throw for its negative
        /// count.
        /// </summary>
        public static string CreateNewPassword(int keta) {
            var charList = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            var numList = "0123456789";
            var complexList = charList + numList;
            using (var rng = RandomNumberGenerator.Create()) {
                var password = new string(Enumerable.Range(0, 1).Select(n => charList[NextIndex(rng, charList.Count())]).ToArray()) +
                new string(Enumerable.Range(0, keta - 2).Select(n => complexList[NextIndex(rng, complexList.Count())]).ToArray()) +
                new string(Enumerable.Range(0, 1).Select(n => numList[NextIndex(rng, numList.Count())]).ToArray());
                return password;
            }
        }

        /// <summary>
        /// Draws 4 random bytes until the value falls below limit, a multiple of max, so value %
        /// max is uniform; for max 10 limit is 4294967290 and only the top six values are redrawn.
        /// max must be positive, and the callers pass 52, 62 and 10.
        /// </summary>
        private static int NextIndex(RandomNumberGenerator rng, int max) {
            var buffer = new byte[4];
            var limit = uint.MaxValue - (uint.MaxValue % (uint)max);
            uint value;
            do {
                rng.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            } while (value >= limit);
            return (int)(value % (uint)max);
        }

        public string UserType { get; set; }

        public string Memo { get; set; }

        /// <summary>
        /// Modify is not copied, so the clone's Modify is null.
        /// </summary>
        public ToukijouhouUserInfo MakeClone() {
            var clone = new ToukijouhouUserInfo() {
                UserName = UserName,
                Password = Password,
                UserType = UserType,
                Memo = Memo
            };
            return clone;
        }

        /// <summary>
        /// Equality, and the hash below, use UserName alone, so two instances for the same user are
        /// equal even with different passwords.
        /// </summary>
        public override bool Equals(object obj) {
            if ((obj == null) || (GetType() != obj.GetType())) {
                return false;
            }
            var userInfo = (ToukijouhouUserInfo)obj;
            return UserName == userInfo.UserName;
        }

        public override int GetHashCode() {
            return UserName.GetHashCode();
        }
    }
}
