/*
 * Tests how AccessDriverInfoFactory reads an installed application: an app-start file in Bin names
 * the current application folder, whose KitManifest.xml supplies the app id, title and version.
 * InstallVersion writes such a folder and rewrites the app-start file to point at it, so calling
 * it twice simulates installing a newer version over an older one. The tests cover the info built
 * from the app-start file and its XML round trip, the detection and reload of a newer version, and
 * isUsableInfo, which depends on files placed beside the manifest.
 */
using System;
using System.IO;
using System.Xml.Linq;
using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.Driver;
using JalsaLia.ExternalAccess.Driver.Info;
using Xunit;

namespace Legal.Tests.JalsaLiaExternalAccess
{
    /// <summary>
    /// An installed application as the driver discovery finds it: Bin\XxxAppStart.xml names the
    /// current application folder, which holds KitManifest.xml.
    /// </summary>
    public class DriverDiscoveryTests : IDisposable
    {
        private readonly string _bin;
        private readonly string _appStart;

        public DriverDiscoveryTests()
        {
            // Bin sits under a unique parent folder, and Dispose deletes that parent with
            // everything in it.
            _bin = Path.Combine(Path.GetTempPath(), "LegalTests008_" + Guid.NewGuid().ToString("N"), "Bin");
            Directory.CreateDirectory(_bin);
            _appStart = Path.Combine(_bin, "JalbevikAppStart.xml");
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(_bin), true);
        }

        private string InstallVersion(string folderName, string version)
        {
            var folder = Path.Combine(_bin, folderName);
            Directory.CreateDirectory(folder);
            new XElement("KitManifest",
                new XElement("AppTitle", "裁判事務"),
                new XElement("AppId", "JALBEVIK"),
                new XElement("Version", version),
                new XElement("DataStoreVersion", "2.0")).Save(Path.Combine(folder, "KitManifest.xml"));
            // The app-start file is rewritten on every call, so the folder from the latest call
            // counts as the installed version.
            new XElement("AppStart", new XElement("AppFolderName", folderName)).Save(_appStart);
            return folder;
        }

        [Fact]
        public void AppStartFileGivesTheDriverInfoOfTheInstalledApplication()
        {
            var folder = InstallVersion("App_3.1.0", "3.1.0");

            var info = AccessDriverInfoFactory.CreateByAppStartFile(_appStart);

            Assert.Equal("JALBEVIK", info.AppId);
            Assert.Equal("裁判事務", info.AppTitle);
            Assert.Equal(folder, info.ApplicationFolderPath);
            // The driver type is AppAccessDriver, and the driver assembly is expected directly
            // inside the application folder.
            Assert.Equal(typeof(AppAccessDriver).FullName, info.DriverType);
            Assert.Equal(folder, Path.GetDirectoryName(info.DriverAssemblyPath));
            // The domain name begins with the app id followed by a dot.
            Assert.StartsWith("JALBEVIK.", info.DriverDomainName);
            Assert.Equal(new Version(3, 1, 0), ((AppStartAccessDriverInfo)info).AppVersion);

            // The cached form (ExternalDriverConfig.xml) loads back to the same application.
            var loaded = AccessDriverInfoFactory.Load(info.ToXml());
            Assert.Equal("JALBEVIK", loaded.AppId);
            Assert.Equal(folder, loaded.ApplicationFolderPath);
        }

        [Fact]
        public void ANewlyInstalledVersionIsSeenAndReloaded()
        {
            InstallVersion("App_3.1.0", "3.1.0");
            var info = AccessDriverInfoFactory.CreateByAppStartFile(_appStart);

            var newFolder = InstallVersion("App_3.2.0", "3.2.0");
            // The older info now sees an app-start file that names a different version and reports
            // a new driver, while info built freshly from the same file is current and reports
            // none.
            Assert.True(info.IsExistNewDriver);
            Assert.False(AccessDriverInfoFactory.CreateByAppStartFile(_appStart).IsExistNewDriver);

            // Reload re-reads the app-start file and the manifest, so the folder moves to
            // App_3.2.0 and the version to 3.2.0.
            info.Reload();
            Assert.Equal(newFolder, info.ApplicationFolderPath);
            Assert.Equal(new Version(3, 2, 0), ((AppStartAccessDriverInfo)info).AppVersion);
        }

        [Fact]
        public void InfoIsUsableOnlyWithTheDriverAssemblyAndItsServiceManager()
        {
            var folder = InstallVersion("App_3.1.0", "3.1.0");
            var info = AccessDriverInfoFactory.CreateByAppStartFile(_appStart);
            // Only the manifest exists at this point, so the info is not usable yet.
            Assert.False(info.isUsableInfo());

            // Empty files are enough to make the info usable, so the check looks at whether the
            // files exist, not at their content.
            File.WriteAllText(info.DriverAssemblyPath, "");
            var manager = Path.Combine(folder, "Manager.dll");
            File.WriteAllText(manager, "");
            var definition = Path.Combine(folder, "AppResource", "ExternalDriver", "ServiceManager.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(definition));
            // ServiceManager.xml names the manager assembly by file name only, and
            // ServiceManagerDefinition resolves that name inside the application folder, as the
            // AssemblyPath assertion shows.
            ServiceManagerXml("Manager.dll", "JalsaLia.JALBEVIK.Driver.ServiceMgr").Save(definition);

            Assert.True(info.isUsableInfo());
            Assert.Equal("JalsaLia.JALBEVIK.Driver.ServiceMgr", new ServiceManagerDefinition(info).ManagerType);
            Assert.Equal(manager, new ServiceManagerDefinition(info).AssemblyPath);

            // Deleting only the manager assembly makes the info unusable again, so the check
            // covers the assembly named in ServiceManager.xml as well as the driver assembly.
            File.Delete(manager);
            Assert.False(info.isUsableInfo());
        }

        /// <summary>ServiceManager.xml in the form KVBag.LoadXmlFile reads.</summary>
        private static XElement ServiceManagerXml(string assemblyFileName, string managerType)
        {
            // The kvbag is a list of item elements, each keyed by its key attribute and holding
            // the value as text.
            return new XElement("kvbag",
                new XElement("item", new XAttribute("key", "assemblyFileName"), assemblyFileName),
                new XElement("item", new XAttribute("key", "managerType"), managerType));
        }
    }
}
