/*
 * Wraps an array of "name=value" strings and looks values up by key: the two name properties each
 * call GetValue with a fixed key, and OriginalResult returns the array as given.
 */
using System;

namespace Legal.FENROBEX.Tokinet.WSClient
{
    public class TokinetShinseishaJoho
    {
        string[] _johos = null;

        internal TokinetShinseishaJoho(string[] joho)
        {
            _johos = joho;
        }

        /// <summary>
        /// Returns the trimmed text after the first '=' of the first entry whose trimmed key
        /// matches, ignoring case; returns an empty string if the array is null or nothing matches.
        /// </summary>
        string GetValue(string key)
        {
            if (_johos != null)
            {
                foreach (string s in _johos)
                {
                    if (!String.IsNullOrEmpty(s))
                    {
                        int p = s.IndexOf('=');
                        // Entries starting with '=' or ending at it, such as "a=", are skipped, so
                        // a later entry with the same key can still match.
                        if (p > 0 && s.Length > p + 1)
                        {
                            string name = s.Substring(0, p).Trim();
                            if (name.Equals(key, StringComparison.OrdinalIgnoreCase))
                            {
                                string value = s.Substring(p + 1).Trim();
                                return value;
                            }
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 氏名
        /// </summary>
        public string Shimei
        {
            get
            {
                return GetValue("氏名");
            }
        }

        /// <summary>
        /// 氏名カナ
        /// </summary>
        public string ShimeiKana
        {
            get { return GetValue("氏名カナ"); }
        }

        /// <summary>
        /// 生の結果取得
        /// </summary>
        public string[] OriginalResult
        {
            get { return _johos; }
        }
    }
}
