/*
 * Holds SQL Server connection settings as string entries in the inherited KVBag, with typed
 * properties over fixed keys and Timeout stored as its decimal text. ToConnectString assembles a
 * key=value connection string from those entries, and CopyFrom takes the login fields from another
 * instance.
 */
using System;
using JalsaLia.Util;
using JalsaLia.Util.Xml;

namespace JalsaLia.Database.Provider
{
    public class SQLConnectCtx : KVBag, IConnectCtx, ICloneable<SQLConnectCtx>
    {
        const string KEY_CONNECTION = "connectionname";
        const string KEY_SERVER = "server";
        const string KEY_CATALOG = "catalog";
        const string KEY_USER = "user";
        const string KEY_PASSWORD = "password";
        const string KEY_TIMEOUT = "timeout";

        public SQLConnectCtx()
        {
            this.User = "sa";
            this.Timeout = 0;
        }
        /// <summary>
        /// Defaults for user and timeout are set first so that entries written by CopyFrom from the
        /// bag take precedence over them.
        /// </summary>
        public SQLConnectCtx(IKVBag kvb)
        {
            this.User = "sa";
            this.Timeout = 0;
            this.CopyFrom(kvb);
        }
        public string ConnectionName
        {
            get { return this[KEY_CONNECTION]; }
            set { SetValue(KEY_CONNECTION, value); }
        }
        public string Server
        {
            get { return this[KEY_SERVER]; }
            set { SetValue(KEY_SERVER, value); }
        }
        public string Catalog
        {
            get { return this[KEY_CATALOG]; }
            set { SetValue(KEY_CATALOG, value); }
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
        /// Kept as text in the bag; the getter converts it back through CastUtility.ToInt on every
        /// read.
        /// </summary>
        public int Timeout
        {
            get { return Util.CastUtility.ToInt(this[KEY_TIMEOUT]); }
            set { SetValue(KEY_TIMEOUT, value.ToString()); }
        }

        /// <summary>
        /// Example: server srv, catalog shop, user sa, password x and timeout 30 give Data
        /// Source=srv;Initial Catalog=shop;User Id=sa;Password=x;Connection Timeout=30. With
        /// timeout 0, the default, the timeout part is left out.
        /// </summary>
        public string ToConnectString()
        {
            string url = "Data Source=" + this.Server + ";Initial Catalog=" + this.Catalog + ";User Id=" + this.User + ";Password=" + this.Password;

            if (this.Timeout > 0)
            {
                url = url + ";Connection Timeout=" + this.Timeout.ToString();
            }

            return url;
        }

        //  copy needed parameters
        public void CopyFrom(SQLConnectCtx other)
        {
            // A null argument throws; otherwise server, catalog, user and password are copied,
            // while ConnectionName and Timeout keep their values.
            if (other == null)
                throw new ArgumentNullException("SQLConnectCtx other");

            this.Server = other.Server;
            this.Catalog = other.Catalog;
            this.User = other.User;
            this.Password = other.Password;
        }
    }
}
