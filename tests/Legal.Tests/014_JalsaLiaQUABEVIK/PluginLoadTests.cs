/*
 * Installs QUABEVIK in a temporary folder as a product does and checks that AppAccessDriver loads
 * its plug-in and its services. InstallQuabevik writes the folders and returns the AppStart path,
 * which is the only thing the driver is given. The test looks services up by name and sends the
 * BOX service a status query for a box id that cannot be parsed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.Anchor;
using JalsaLia.ExternalAccess.Driver;
using JalsaLia.ExternalAccess.Service.DoCmd;
using JalsaLia.ExternalAccess.Service.DoCmd.Anchor;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using Xunit;

namespace Legal.Tests.JalsaLiaQUABEVIK
{
    public class PluginLoadTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "LegalTests014_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        /// <summary>Installs QUABEVIK as a product does: AppStart file, KitManifest.xml and a ServiceManager.xml naming the plug-in.</summary>
        private string InstallQuabevik()
        {
            // The folder name has to match the AppFolderName written into the AppStart file below.
            var folder = Path.Combine(_root, "Bin", "App_12.0");
            Directory.CreateDirectory(Path.Combine(folder, "AppResource", "ExternalDriver"));
            new XElement("KitManifest",
                new XElement("AppTitle", "権"),
                new XElement("AppId", "QUABEVIK"),
                new XElement("Version", "12.0"),
                new XElement("DataStoreVersion", "1.0")).Save(Path.Combine(folder, "KitManifest.xml"));
            // The plug-in's path is taken from its loaded assembly, and the next line checks that
            // this is the file the manifest is meant to name.
            var plugin = typeof(global::JalsaLia.QUABEVIK.Driver.ServiceMgr).Assembly.Location;
            Assert.Equal("AlvaLio.QUABEVIK.dll", Path.GetFileName(plugin));
            new XElement("kvbag",
                new XElement("item", new XAttribute("key", "assemblyFileName"), plugin),
                new XElement("item", new XAttribute("key", "managerType"), "JalsaLia.QUABEVIK.Driver.ServiceMgr"))
                .Save(Path.Combine(folder, "AppResource", "ExternalDriver", "ServiceManager.xml"));
            var appStart = Path.Combine(_root, "Bin", "QuabevikAppStart.xml");
            new XElement("AppStart", new XElement("AppFolderName", "App_12.0")).Save(appStart);
            return appStart;
        }

        [Fact]
        public void DriverLoadsThePluginByFileAndItsBoxServiceAnswers()
        {
            var driver = new AppAccessDriver(AccessDriverInfoFactory.CreateByAppStartFile(InstallQuabevik()), null);

            // The service is found from a lower-case name, and its reported name is compared
            // without regard to case.
            Assert.Equal("TOUKIJOHO", driver.GetService("toukijoho").ServiceName, StringComparer.OrdinalIgnoreCase);
            // An unknown service name gives null rather than throwing.
            Assert.Null(driver.GetService("JIKEN"));
            var box = (IJalsaLiaDoCmdService)driver.GetService("BOX");

            // A box id that is no number finds no box: the response is an error with an unknown status.
            var parameter = new DoCmdParameter();
            // The anchor key is built from the app id, the service name and a box id that is not a
            // number.
            parameter.Items[AnchorParameterDef.Request_Param_Key_AnchorKey] = new ExternalAnchor("QUABEVIK", "BOX", "boxid:abc").ParamKey;
            var response = box.DoCmd(AnchorCommandDef.Cmd_Path_Anchor_GetStatus, parameter, null);

            Assert.Equal(ResponseStatus.Error, response.Status);
            // Along with the error status, the body still carries an anchor status, and that
            // status is UnKnown.
            Assert.Equal(AnchorTargetStatus.UnKnown, response.GetAnchorStatusBody().Status);
        }
    }
}
