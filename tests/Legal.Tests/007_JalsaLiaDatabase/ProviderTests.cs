/*
 * Checks that SQLConnectCtx and JetConnectCtx turn IKVBag profiles into connection strings and
 * that SqlRecordReader walks a DataTable row by row, giving values as strings. It also checks that
 * SqlDBProvider returns null or false when no server answers.
 */
using System.Data;
using JalsaLia.Database;
using JalsaLia.Database.Provider;
using JalsaLia.Util;
using Xunit;

namespace Legal.Tests.JalsaLiaDatabase
{
    public class ProviderTests
    {
        [Fact]
        public void SQLConnectCtx_FromProfileBag_BuildsConnectionString()
        {
            // As StorageSetting.GetDBProviderCtx builds it from the AdoSql70.ini section.
            IKVBag profile = new KVBag();
            profile.SetValue("server", "127.0.0.1");
            profile.SetValue("catalog", "LCloud");
            profile.SetValue("password", "pw");
            IConnectCtx ctx = new SQLConnectCtx(profile);
            ctx.ConnectionName = "LCloud";

            // server, catalog and password fill Data Source, Initial Catalog and Password. With no
            // user in the profile, User Id is sa, and ConnectionName does not enter the string.
            Assert.Equal("Data Source=127.0.0.1;Initial Catalog=LCloud;User Id=sa;Password=pw", ctx.ToConnectString());

            profile.SetValue("timeout", "15");
            // A timeout key appends Connection Timeout at the end; without it the string has no
            // timeout part.
            Assert.EndsWith(";Connection Timeout=15", new SQLConnectCtx(profile).ToConnectString());
        }

        [Fact]
        public void JetConnectCtx_FromProfileBag_NamesTheMdbFile()
        {
            IKVBag profile = new KVBag();
            profile.SetValue("path", @"C:\Data\Ngm.mdb");
            JetConnectCtx ctx = new JetConnectCtx(profile);

            Assert.Equal(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=C:\Data\Ngm.mdb", ctx.ToConnectString());
            // With no user in the profile, User is admin.
            Assert.Equal("admin", ctx.User);
        }

        [Fact]
        public void SqlRecordReader_WalksRowsAsBags()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("id", typeof(int));
            dt.Columns.Add("name", typeof(string));
            dt.Rows.Add(1, "a");
            dt.Rows.Add(2, System.DBNull.Value);

            // The reader stands on the first row as soon as it is built, before any NextRecord
            // call.
            using (IDBRecordReader reader = new SqlRecordReader(dt))
            {
                Assert.Equal("a", reader.GetContent()["name"]);
                // A column the table lacks reads as an empty string, as does a DBNull value, and
                // numbers come back as text.
                Assert.Equal(string.Empty, reader.GetValue("missing"));
                // NextRecord returns false when it moved onto a row and true when it ran past the
                // last one, after which IsEnd is true and GetContent is null.
                Assert.False(reader.NextRecord());
                Assert.Equal("2", reader.GetValue("id"));
                Assert.Equal(string.Empty, reader.GetContent()["name"]);
                Assert.True(reader.NextRecord());
                Assert.True(reader.IsEnd);
                Assert.Null(reader.GetContent());
            }
        }

        [Fact]
        public void SqlDBProvider_WithoutServer_ReportsFailureInsteadOfThrowing()
        {
            SQLConnectCtx ctx = new SQLConnectCtx();
            ctx.Server = "127.0.0.1,1";
            ctx.Catalog = "none";
            ctx.Timeout = 1;
            QueryCondition cond = new QueryCondition();
            cond.TableName = "Box";

            using (IDBProvider provider = new SqlDBProvider(ctx, null))
            {
                // Each call reports failure through its return value, null for reads and false for
                // writes, without throwing.
                Assert.Null(provider.Get(cond));
                Assert.Null(provider.GetSingleRecord(cond));
                Assert.False(provider.Execute("DELETE FROM Box"));
                Assert.False(provider.Set("Box", new KVBag()));
            }
        }
    }
}
