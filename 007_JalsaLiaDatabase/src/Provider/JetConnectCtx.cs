/*
 * Holds the settings for opening an Access .mdb file through the Jet OLE DB provider, keeping
 * every value as a string entry in the inherited KVBag under fixed keys. Typed properties read and
 * write those entries, and ToConnectString turns the file path into a provider string.
 */
using System;
using JalsaLia.Util;
using JalsaLia.Util.Xml;

namespace JalsaLia.Database.Provider
{
    public class JetConnectCtx : KVBag, IConnectCtx, ICloneable<JetConnectCtx>
    {
        const string KEY_CONNECTION = "connectionname";
        const string KEY_FILENAME = "path";
        const string KEY_USER = "user";
        const string KEY_PASSWORD = "password";

        public JetConnectCtx()
        {
            this.User = "admin";
        }
        /// <summary>
        /// The default user is assigned before CopyFrom runs, so any user entry that the copy
        /// writes replaces it.
        /// </summary>
        public JetConnectCtx(IKVBag kvb)
        {
            this.User = "admin";
            this.CopyFrom(kvb);
        }

        public string ConnectionName
        {
            get { return this[KEY_CONNECTION]; }
            set { SetValue(KEY_CONNECTION, value); }
        }
        public string MdbFileName
        {
            get { return this[KEY_FILENAME]; }
            set { SetValue(KEY_FILENAME, value); }
        }
        public string User
        {
            get { return this[KEY_USER]; }
            set { SetValue(KEY_USER, value); }
        }
        public string Password
        {
            get { return this[KEY_PASSWORD]; }
            set { SetValue(KEY_PASSWORD, value); }
        }

        /// <summary>
        /// Only the file path goes into the result; User and Password are not part of it. Example:
        /// path C:\data\a.mdb gives Provider=Microsoft.Jet.OLEDB.4.0;Data Source=C:\data\a.mdb.
        /// </summary>
        public string ToConnectString()
        {
            //Microsoft Access .mdb
			String connStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + this.MdbFileName;

		    return connStr;
        }

        /// <summary>
        /// Copies file path, user and password, while ConnectionName keeps its current value; a
        /// null argument throws ArgumentNullException.
        /// </summary>
        public void CopyFrom(JetConnectCtx other)
        {
            if (other == null)
                throw new ArgumentNullException();

            this.MdbFileName = other.MdbFileName;
            this.User = other.User;
            this.Password = other.Password;
        }
    }
}
