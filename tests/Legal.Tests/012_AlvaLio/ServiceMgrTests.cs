using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using JalsaLia.Driver;
using JalsaLia.ExternalAccess.Service.DoCmd;
using Xunit;

namespace Legal.Tests.AlvaLio
{
    public class ServiceMgrTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "LegalTests012_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// AlvaLio's start and button, run in a program folder of their own (the kit is QUABEVIK 12.0), with
        /// AlvaLio.exe and its plug-ins where the build puts them.
        /// </summary>
        [Fact]
        public void StartMakesTheDriverAndTheButtonsSelectIsAnsweredByThePlugin()
        {
            Directory.CreateDirectory(_root);
            // The licence of this machine: concurrent use, with no licence granted.
            new XElement("SymbolMap", new XElement("Symbol", new XAttribute("name", "LglLcLicDir"), _root + Path.DirectorySeparatorChar))
                .Save(Path.Combine(_root, "SymbolMap.xml"));
            File.WriteAllText(Path.Combine(_root, "CLic.ini"), "[authentication]\r\nMethod=ConcurrentUse\r\n");
            new XElement("KitManifest",
                new XElement("AppTitle", "権"),
                new XElement("AppId", "QUABEVIK"),
                new XElement("Version", "12.0"),
                new XElement("DataStoreVersion", "1.0")).Save(Path.Combine(_root, "KitManifest.xml"));
            var domain = AppDomain.CreateDomain("AlvaLio", null, new AppDomainSetup { ApplicationBase = _root });
            try
            {
                var run = (AlvaLioRun)domain.CreateInstanceFromAndUnwrap(typeof(AlvaLioRun).Assembly.Location, typeof(AlvaLioRun).FullName);

                Assert.Equal("QUABEVIK QuabevikBoxAccessService", run.Start());
                Assert.Equal("Error: “権”のライセンスが使用できません", run.Select());
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }

    /// <summary>Runs in the program's domain; the assemblies come from the test's folder.</summary>
    public class AlvaLioRun : MarshalByRefObject
    {
        public AlvaLioRun()
        {
            var bin = Path.GetDirectoryName(typeof(AlvaLioRun).Assembly.Location);
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                var file = Path.Combine(bin, new AssemblyName(e.Name).Name);
                return File.Exists(file + ".dll") ? Assembly.LoadFrom(file + ".dll") : File.Exists(file + ".exe") ? Assembly.LoadFrom(file + ".exe") : null;
            };
        }

        /// <summary>App.Application_Startup's driver (the provider it is handed to is 008's); its AppID and BOX service.</summary>
        public string Start()
        {
            string appid = Legal.G2Bridge.G2ENV.SymbolMap.Instance.GetKitManifestAppID();
            var driver = new AppPrepareDriver(appid, new ServiceMgr());
            return driver.DriverInfo.AppId + " " + driver.GetService("BOX").GetType().Name;
        }

        /// <summary>MainWindow's button: BOX's answer to SELECT.</summary>
        public string Select()
        {
            var doService = new ServiceMgr().GetService("BOX") as IJalsaLiaDoCmdService;
            var response = doService.DoCmd("SELECT", new DoCmdParameter(), new DoCmdRequest());
            return response.Status + ": " + response.GetExceptionBody().Message;
        }
    }
}
