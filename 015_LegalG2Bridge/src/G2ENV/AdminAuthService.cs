/*
 * Keeps one admin password hash in an XML settings file at G2ConnectionPath.AdminSettingPath and
 * checks passwords against it. Every read goes back to the file through LoadSetting with no cached
 * copy, so a change written by another instance is seen on the next call. CreateHashString makes
 * the value SetPasswordHash expects, and Authenticate compares a plain password with the stored
 * hash through PasswordAuthentication.
 */
using System.Collections.Generic;
using System.IO;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Util;
using JalsaLia.Util.Authentication;
using JalsaLia.Util.IO;

namespace Legal.G2Bridge.G2ENV
{
    /// <summary>
    /// Admin認証情報を管理するクラス
    /// </summary>
    public class AdminAuthService
    {
        private static object _lock = new object();

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner one stops two threads that both saw null from each creating one.
        /// </summary>
        public static AdminAuthService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new AdminAuthService();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Admin protection counts as on only when a non-empty hash is stored; a missing file, a
        /// missing key or a read error swallowed by the catch all give false.
        /// </summary>
        public bool IsUsing
        {
            get
            {
                try
                {
                    if (!string.IsNullOrEmpty(GetPasswordHash()))
                    {
                        return true;
                    }
                }
                catch
                {
                }
                return false;
            }
        }

        public string GetPasswordHash()
        {
            KVBag kvb = LoadSetting();
            if (kvb.ContainsKey(Setting_Key_PasswordHash))
            {
                return kvb[Setting_Key_PasswordHash];
            }
            return string.Empty;
        }

        /// <summary>
        /// パスワードを設定する
        /// </summary>
        /// <param name="password">ハッシュ化されたパスワード文字列</param>
        public void SetPasswordHash(string password)
        {
            KVBag kvb = LoadSetting();
            kvb[Setting_Key_PasswordHash] = password;
            SaveSetting(kvb);
        }

        public static string CreateHashString(string password)
        {
            PasswordAuthentication pwdAuth = new PasswordAuthentication();
            pwdAuth.SetPassword(password);
            return pwdAuth.HashedPassword;
        }

        public bool Authenticate(string password)
        {
            PasswordAuthentication pwdAuth = new PasswordAuthentication();
            pwdAuth.HashedPassword = GetPasswordHash();
            return pwdAuth.Authenticate(password);
        }

        private KVBag LoadSetting()
        {
            string filepath = G2ConnectionPath.AdminSettingPath;
            if (File.Exists(filepath))
            {
                using (var sr = IOUtils.OpenTransactStream(filepath, IOUtils.TransactStreamMode.Read))
                {
                    return KVBag.LoadXmlStream(sr);
                }
            }
            else
            {
                return new KVBag();
            }
        }

        private void SaveSetting(KVBag kvb)
        {
            // Reloads the file and overlays kvb on it, so keys that exist only in the file
            // survive; the whole merged bag is then written back as XML through a transacted
            // stream.
            KVBag oldKvb = LoadSetting();
            foreach (KeyValuePair<string, string> kv in kvb)
            {
                oldKvb[kv.Key] = kv.Value;
            }
            using (Stream writeStream = IOUtils.OpenTransactStream(G2ConnectionPath.AdminSettingPath, IOUtils.TransactStreamMode.Write))
            {
                using (TextWriter writer = new StreamWriter(writeStream))
                {
                    var xmlDoc = KVBag.ToXmlDocument(oldKvb);
                    xmlDoc.Save(writer);
                }
            }
        }

        private const string Setting_Key_PasswordHash = "PasswordHash";

        private static AdminAuthService _instance;
    }
}
