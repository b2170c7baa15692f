/*
 * Runs an anchor command end to end. A test application is laid out in a temporary folder with an
 * app-start file, KitManifest.xml, and a ServiceManager.xml that names RecordingServiceMgr from
 * this test assembly. A driver is built from that app-start file and registered as the provider.
 * An ExternalAnchor then sends GetStatus, which travels through the provider and the service
 * manager to the shared RecordingDoCmdService. The test also checks the status returned for an
 * application id with no driver and for a service name the manager does not supply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.Anchor;
using JalsaLia.ExternalAccess.Driver;
using JalsaLia.ExternalAccess.Driver.Provider;
using JalsaLia.ExternalAccess.Service;
using JalsaLia.ExternalAccess.Service.DoCmd;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using Xunit;

namespace Legal.Tests.JalsaLiaExternalAccess
{
    /// <summary>An application's service manager, named in its ServiceManager.xml as 012/013/014 name theirs.</summary>
    public class RecordingServiceMgr : IJalsaLiaServiceManager, IDisposable
    {
        /// <summary>
        /// Static because the manager instance is built from the type named in ServiceManager.xml,
        /// so the test holds no reference to it and reads what the service received through this
        /// field.
        /// </summary>
        public static RecordingDoCmdService Jiken = new RecordingDoCmdService();

        public IJalsaLiaService GetService(string serviceName)
        {
            // Service names match without regard to case, so an anchor naming Jiken still reaches
            // the recorder; any other name gets null, which comes back to the caller as
            // NotSupport.
            return "jiken".Equals(serviceName, StringComparison.OrdinalIgnoreCase) ? Jiken : null;
        }

        public void Dispose()
        {
        }
    }

    public class DoCmdRouterTests : IDisposable
    {
        private readonly string _root;
        /// <summary>
        /// This cache path is shared with the rest of the machine and lies outside the per-test
        /// root, so it needs its own cleanup rule.
        /// </summary>
        private readonly string _driverCache = Path.Combine(Path.GetTempPath(), "Legal", "Driver", "ExternalDriverConfig.xml");
        /// <summary>
        /// True only when this test created the cache, so Dispose never deletes a cache that
        /// existed before the test.
        /// </summary>
        private readonly bool _ownCache;

        public DoCmdRouterTests()
        {
            _root = Path.Combine(Path.GetTempPath(), "LegalTests008_" + Guid.NewGuid().ToString("N"));
            // The driver cache that the provider reads instead of scanning <system drive>\Legal.
            _ownCache = !File.Exists(_driverCache);
            if (_ownCache)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_driverCache));
                // An empty ExternalDriverConfig element gives the provider a cache that lists no
                // drivers.
                new XElement("ExternalDriverConfig").Save(_driverCache);
            }
        }

        public void Dispose()
        {
            if (_ownCache)
            {
                File.Delete(_driverCache);
            }
            Directory.Delete(_root, true);
        }

        /// <summary>Installs JALBEVIK: Bin\JalbevikAppStart.xml, its application folder with KitManifest.xml and ServiceManager.xml.</summary>
        private string InstallJalbevik()
        {
            // The application folder sits under Bin, and the ExternalDriver resource folder is
            // created inside it so that ServiceManager.xml can be saved there.
            var folder = Path.Combine(_root, "Bin", "App_2.0");
            Directory.CreateDirectory(Path.Combine(folder, "AppResource", "ExternalDriver"));
            new XElement("KitManifest",
                new XElement("AppTitle", "裁判事務"),
                new XElement("AppId", "JALBEVIK"),
                new XElement("Version", "2.0"),
                new XElement("DataStoreVersion", "1.0")).Save(Path.Combine(folder, "KitManifest.xml"));
            // The kvbag items give the full path of this test assembly and the full type name of
            // RecordingServiceMgr, so the manager is loaded from this assembly.
            new XElement("kvbag",
                new XElement("item", new XAttribute("key", "assemblyFileName"), typeof(RecordingServiceMgr).Assembly.Location),
                new XElement("item", new XAttribute("key", "managerType"), typeof(RecordingServiceMgr).FullName))
                .Save(Path.Combine(folder, "AppResource", "ExternalDriver", "ServiceManager.xml"));
            var appStart = Path.Combine(_root, "Bin", "JalbevikAppStart.xml");
            // AppFolderName names App_2.0 inside Bin, which is the folder holding KitManifest.xml.
            new XElement("AppStart", new XElement("AppFolderName", "App_2.0")).Save(appStart);
            return appStart;
        }

        [Fact]
        public void AnchorCommandTravelsThroughTheRegisteredProviderToTheApplicationsService()
        {
            // Application start: the driver of this application, its provider, the user.
            var driver = new AppAccessDriver(AccessDriverInfoFactory.CreateByAppStartFile(InstallJalbevik()), null);
            var provider = new DefaultExternalDriverProvider(driver);
            // The anchors below carry no reference to the driver, so they reach it through the
            // provider registered here; this must happen before any anchor command is sent.
            ExternalDriverProviderManager.InitProvider(provider);
            // This user is what reaches the service's handler as its appUser, which the UserId
            // assertion checks.
            provider.AppUser = new AppUserInfo { AppId = "JALBEVIK", UserId = "taro", UserName = "太郎" };

            // The application id is given in lower case and the service as Jiken, and both still
            // match; the parameter key jikenId arrives in the handler as jikenid.
            var anchor = new ExternalAnchor("jalbevik", "Jiken", new Dictionary<string, string> { { "jikenId", "42" } });
            var response = anchor.DoCmdGetStatus();

            var service = RecordingServiceMgr.Jiken;
            Assert.Equal("GetStatus", service.Called);
            Assert.Equal("42", service.ParamList["jikenid"]);
            Assert.Equal("taro", service.User.UserId);
            Assert.Equal(ResponseStatus.Success, response.Status);
            // The Deleted status set by the recorder's GetStatus handler comes back intact in the
            // response body.
            Assert.Equal(AnchorTargetStatus.Deleted, response.GetAnchorStatusBody().Status);

            // An application id with no installed driver gives NotFound, while the installed
            // application with a service its manager returns null for gives NotSupport.
            var absent = new ExternalAnchor("AKIRA", "jiken", "jikenid:1").DoCmdGetStatus();
            Assert.Equal(ResponseStatus.NotFound, absent.Status);
            var noService = new ExternalAnchor("JALBEVIK", "box", "boxid:1").DoCmdGetStatus();
            Assert.Equal(ResponseStatus.NotSupport, noService.Status);
        }
    }
}
