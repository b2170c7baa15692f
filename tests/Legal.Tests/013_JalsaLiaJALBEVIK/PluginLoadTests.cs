/*
 * Lays out a JALBEVIK installation in a temporary folder and loads its external-access plug-in
 * through AppAccessDriver. The AppStart file names the application folder, and that folder holds
 * KitManifest.xml and a ServiceManager.xml that gives the plug-in's file and its manager type. The
 * test then asks two of the plug-in's services whether an anchor target can be deleted, through
 * CanDelete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.Anchor;
using JalsaLia.ExternalAccess.Driver;
using JalsaLia.ExternalAccess.Service.DoCmd;
using Xunit;

namespace Legal.Tests.JalsaLiaJALBEVIK
{
    public class PluginLoadTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "LegalTests013_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        [Fact]
        public void TheDriverLoadsThePluginByFileAndItsCaseServiceAnswers()
        {
            // The installed application names the plug-in file and its service manager, as 008's driver reads them.
            var folder = Path.Combine(_root, "Bin", "App_2.0");
            // The ExternalDriver folder is created first, so the saves below can write into the
            // existing folders.
            Directory.CreateDirectory(Path.Combine(folder, "AppResource", "ExternalDriver"));
            new XElement("KitManifest",
                new XElement("AppTitle", "裁判事務"),
                new XElement("AppId", "JALBEVIK"),
                new XElement("Version", "2.0"),
                new XElement("DataStoreVersion", "1.0")).Save(Path.Combine(folder, "KitManifest.xml"));
            // The plug-in is taken from the test output folder by its full path, so
            // AlvaLio.JALBEVIK.dll must be built there.
            new XElement("kvbag",
                new XElement("item", new XAttribute("key", "assemblyFileName"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlvaLio.JALBEVIK.dll")),
                new XElement("item", new XAttribute("key", "managerType"), "JalsaLia.JALBEVIK.Driver.ServiceMgr"))
                .Save(Path.Combine(folder, "AppResource", "ExternalDriver", "ServiceManager.xml"));
            var appStart = Path.Combine(_root, "Bin", "JalbevikAppStart.xml");
            // AppFolderName is relative to the folder holding this file, which is Bin here.
            new XElement("AppStart", new XElement("AppFolderName", "App_2.0")).Save(appStart);

            var driver = new AppAccessDriver(AccessDriverInfoFactory.CreateByAppStartFile(appStart), null);

            // A case is never deletable from outside: the plug-in's "jiken" service says so without the database.
            var response = CanDelete(driver, "jiken", "baseid:1");
            Assert.Equal(ResponseStatus.OK, response.Status);
            // The OK status only means that the command ran; the answer itself is the boolean
            // body, which is false.
            Assert.False(response.GetBooleanStatusBody().Status);

            // The "document" service is there too; it serves streams only.
            Assert.Equal(ResponseStatus.NotImplemented, CanDelete(driver, "document", "documentid:1").Status);
        }

        private static IJalsaLiaDoCmdResponse CanDelete(AppAccessDriver driver, string serviceName, string key)
        {
            var parameter = new DoCmdParameter();
            // The anchor key passed to the service combines the app id, the service name and the
            // target key.
            parameter.Items["anc-key"] = new ExternalAnchor("JALBEVIK", serviceName, key).ParamKey;
            // The service is cast to the DoCmd interface, so a service without it throws an
            // InvalidCastException; no request object is passed.
            return ((IJalsaLiaDoCmdService)driver.GetService(serviceName)).DoCmd("Anchor/CanDeleteTarget", parameter, null);
        }
    }
}
