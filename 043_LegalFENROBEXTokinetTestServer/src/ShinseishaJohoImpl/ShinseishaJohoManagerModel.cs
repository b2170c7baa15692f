/*
 * Holds applicant login records (user name, password, name, name kana) in a list guarded by
 * m_lock. The list is persisted to ShinseishaJohoManager.xml under
 * ModelManager.Instance.DataRootPath. Startup reads the file and Shutdown writes it, so changes
 * made in between stay in memory until Shutdown runs. The interface methods find, list, add,
 * remove and update records by exact user name, and adding rejects a name that is already
 * registered.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Linq;

using JalsaLia.Util.IO;

namespace Legal.FENROBEX.Tokinet.TestServer.ShinseishaJohoImpl
{
    // 申請者情報管理クラス (モデルコンポネント)
    class ShinseishaJohoManagerModel : IShinseishaJohoManager, IModelComponent
    {
        List<ShinseishaJoho> _shinseisyaJohoList = new List<ShinseishaJoho>();
        object m_lock = new object();
        static JalsaLia.Util.Logging.ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(ShinseishaJohoManagerModel));

        public ShinseishaJohoManagerModel()
        {
        }

        string GetSerializeFilePath()
        {
            // Load and Save share this path, so DataRootPath must be usable before Startup.
            return Path.Combine(ModelManager.Instance.DataRootPath, "ShinseishaJohoManager.xml");
        }

        void Load()
        {
            // XMLファイルから復元する
            string filePath = GetSerializeFilePath();
            // A missing file leaves the list empty. A record lacking any of the four child
            // elements throws when reading .Value, then is logged and skipped.
            if (File.Exists(filePath))
            {
                XElement xsav = XElement.Load(filePath);
                foreach (XElement xe in xsav.Elements("ShinseishaJoho"))
                {
                    try
                    {
                        ShinseishaJoho joho = new ShinseishaJoho();
                        joho.UserName = xe.Element("UserName").Value;
                        joho.Password = xe.Element("Password").Value;
                        joho.Shimei = xe.Element("Shimei").Value;
                        joho.ShimeiKana = xe.Element("ShimeiKana").Value;
                        _shinseisyaJohoList.Add(joho);
                    }
                    catch (Exception e)
                    {
                        Log.Write(e);
                    }
                }
            }
        }

        void Save()
        {
            // XMLファイルへ保存する
            XElement xsav = new XElement("ShinseishaJohoManager");
            foreach (ShinseishaJoho ssj in _shinseisyaJohoList)
            {
                // The element names match what Load reads, so a saved file loads back the same
                // records.
                xsav.Add(new XElement("ShinseishaJoho",
                    new XElement("UserName", ssj.UserName),
                    new XElement("Password", ssj.Password),
                    new XElement("Shimei", ssj.Shimei),
                    new XElement("ShimeiKana", ssj.ShimeiKana)));
            }
            // Output is UTF-8 through IOUtils.GetOutputStream. Shutdown catches nothing, so a
            // write error reaches its caller.
            using (StreamWriter sw = new StreamWriter(IOUtils.GetOutputStream(GetSerializeFilePath()), Encoding.UTF8))
            {
                xsav.Save(sw);
            }
        }

        // モデルコンポネントの初期化処理
        public void Startup()
        {
            try
            {
                // Load errors are logged and swallowed so start-up continues, possibly with only
                // part of the list loaded.
                Load();
            }
            catch (Exception e)
            {
                Log.Write(e);
            }
        }

        // モデルコンポネントの終了処理
        public void Shutdown()
        {
            Save();
        }

        #region IShinseishaJohoManager メンバ

        public IShinseishaJoho GetShinseishaJoho(string userName)
        {
            lock (m_lock)
            {
                foreach (ShinseishaJoho sj in _shinseisyaJohoList)
                {
                    // Returns the stored instance, not a copy, so changing it changes the list.
                    // Matching is case-sensitive, and a null userName finds nothing.
                    if (!string.IsNullOrEmpty(sj.UserName) && sj.UserName.Equals(userName))
                        return sj;
                }
            }
            return null;
        }

        public string[] RetrieveShinseishaJoho(string userName)
        {
            lock (m_lock)
            {
                // Re-enters m_lock, which Monitor allows on the same thread. An unknown user gives
                // null; otherwise the result is two "key=value" strings, name first, then name
                // kana.
                IShinseishaJoho sj = GetShinseishaJoho(userName);
                if (sj == null) return null;
                List<string> vals = new List<string>();
                vals.Add(string.Format("氏名={0}", sj.Shimei));
                vals.Add(string.Format("氏名カナ={0}", sj.ShimeiKana));
                return vals.ToArray();
            }
        }

        public IShinseishaJoho[] GetAllShinseishaJoho()
        {
            lock (m_lock)
            {
                // Each call returns a new array, but its elements are the stored records.
                return _shinseisyaJohoList.ToArray();
            }
        }

        public void AddNewShinseisha(ShinseishaJoho joho)
        {
            lock (m_lock)
            {
                // A null record is ignored silently. A missing user name or password, or a name
                // already registered, throws. The duplicate check and the add happen under one
                // lock, so two callers cannot both add the same name.
                if (joho == null)
                {
                    return;
                }
                if (string.IsNullOrEmpty(joho.UserName) || string.IsNullOrEmpty(joho.Password))
                {
                    throw new Exception("ユーザ名またはパスワードが設定されていません");
                }
                IShinseishaJoho existing = GetShinseishaJoho(joho.UserName);
                if (existing != null)
                {
                    throw new Exception("既に登録済みのユーザー名です");
                }
                // Stores the result of MakeCloneValue, so the caller's object stays separate from
                // the list.
                _shinseisyaJohoList.Add(joho.MakeCloneValue());
            }
        }

        public void RemoveShinseisha(string userName)
        {
            lock (m_lock)
            {
                ShinseishaJoho target = null;
                foreach (ShinseishaJoho it in _shinseisyaJohoList)
                {
                    // Only the first record with this name is removed, and an unknown name changes
                    // nothing.
                    if (it.UserName.Equals(userName))
                    {
                        target = it;
                        break;
                    }
                }
                if (target != null)
                {
                    _shinseisyaJohoList.Remove(target);
                }
            }
        }

        public void ModifyShinseisha(ShinseishaJoho joho)
        {
            lock (m_lock)
            {
                if (joho != null)
                {
                    foreach (ShinseishaJoho it in _shinseisyaJohoList)
                    {
                        // Every record with this user name gets the new password, name and kana.
                        // The user name itself never changes, and no match means no change.
                        if (it.UserName.Equals(joho.UserName))
                        {
                            it.Password = joho.Password;
                            it.Shimei = joho.Shimei;
                            it.ShimeiKana = joho.ShimeiKana;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
