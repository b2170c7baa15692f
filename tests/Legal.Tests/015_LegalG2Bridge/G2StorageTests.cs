/*
 * Checks how the INI profiles map connection names to database providers and their connection
 * contexts. The static constructor calls G2Folders.Use and writes the profiles once for the class.
 * The instance constructor calls Use again before each test. The tests then ask G2ConnectionPool
 * and StorageSetting for providers, contexts and provider types by name, and compare them with the
 * values written.
 */
using JalsaLia.Database.Provider;
using Legal.G2Bridge.G2Storage;
using Legal.G2Bridge.G2Storage.Provider;
using Xunit;

namespace Legal.Tests.LegalG2Bridge
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, so this class takes its turn on
    /// the user folders with the other UserFolders classes.
    /// </summary>
    [Collection("UserFolders")]
    public class G2StorageTests
    {
        public G2StorageTests()
        {
            // Use is called before every test, while the profiles below are written only once, in
            // the static constructor.
            G2Folders.Use();
        }

        static G2StorageTests()
        {
            G2Folders.Use();
            // Makes AdoSQL70 the active provider; the second test asserts this and depends on it
            // for the NgmID and LCloud lookups.
            G2Folders.WriteProfile("DataSet\\Config.ini", "ActiveDA", "DAConfig", "AdoSQL70");
            // The general map takes name and provider pairs: TkrDB goes to SQL Server, while
            // LockDB and NgmID go to Jet.
            G2Folders.WriteProfile("DataAccess\\DARouter.ini", "ProviderMap", "TkrDB", "AdoSQL70", "LockDB", "DaoJet36", "NgmID", "DaoJet36");
            // This section is read only while DaoJet36 is active, so LCloud stays unmapped in
            // these tests.
            G2Folders.WriteProfile("DataAccess\\DARouter.ini", "ProviderMap.DaoJet36", "LCloud", "AdoSQL70");
            // This section overrides the general map's DaoJet36 entry for NgmID while AdoSQL70 is
            // active.
            G2Folders.WriteProfile("DataAccess\\DARouter.ini", "ProviderMap.AdoSQL70", "NgmID", "AdoSQL70");
            // These are the server, catalog and user that the first test reads back from the TkrDB
            // context.
            G2Folders.WriteProfile("DataAccess\\Provider\\AdoSql70.ini", "TkrDB", "server", "127.0.0.1", "catalog", "TkrDB", "user", "legal");
            G2Folders.WriteProfile("DataAccess\\Provider\\AdoSql70.ini", "NgmID", "server", "127.0.0.1", "catalog", "NgmDB");
            // The path keeps its $(UsrDataDir) symbol, and the test compares MdbFileName against
            // G2Folders.Eval of the same text.
            G2Folders.WriteProfile("DataAccess\\Provider\\DaoJet36.ini", "LockDB", "path", "$(UsrDataDir)Lock.mdb");
        }

        [Fact]
        public void GetProvider_GivesTheProviderConfiguredForTheName_OncePerName()
        {
            var tkr = Assert.IsType<SqlDBProvider>(G2ConnectionPool.Instance.GetProvider("TkrDB"));
            Assert.Equal("127.0.0.1", tkr.ConnectionContext.Server);
            Assert.Equal("TkrDB", tkr.ConnectionContext.Catalog);
            Assert.Equal("legal", tkr.ConnectionContext.User);
            Assert.Equal("TkrDB", tkr.ConnectionContext.ConnectionName);
            // Assert.Same checks that a second request for the same name returns the same
            // instance, not a new provider.
            Assert.Same(tkr, G2ConnectionPool.Instance.GetProvider("TkrDB"));

            Assert.IsType<JetDBProvider>(G2ConnectionPool.Instance.GetProvider("LockDB"));
            var ctx = Assert.IsType<JetConnectCtx>(StorageSetting.GetDBProviderCtx("LockDB"));
            Assert.Equal(G2Folders.Eval("$(UsrDataDir)Lock.mdb"), ctx.MdbFileName);

            // A name that no map lists gives null, not a default provider.
            Assert.Null(G2ConnectionPool.Instance.GetProvider("ToukiboDB"));
        }

        [Fact]
        public void ProviderMap_TheActiveProvidersSectionOverridesTheGeneralMap()
        {
            Assert.Equal(DBProviderType.AdoSQL70, StorageSetting.DBProviderType);
            // NgmID is Jet in the general map, SQL Server in the map of the active provider.
            Assert.Equal(DBProviderType.AdoSQL70, StorageSetting.GetDBProviderType("NgmID"));
            var ngm = Assert.IsType<SqlDBProvider>(G2ConnectionPool.Instance.GetProvider("NgmID"));
            Assert.Equal("NgmDB", ngm.ConnectionContext.Catalog);
            // The Jet provider's section is not read while SQL Server is active.
            Assert.Equal(DBProviderType.NotSpecified, StorageSetting.GetDBProviderType("LCloud"));
        }
    }
}
