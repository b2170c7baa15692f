using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Legal.Guardian.AppEnv;
using Legal.Guardian.AppUpdate;
using Legal.Guardian.Model.SDM;
using Xunit;

namespace Legal.Tests.LegalGuardianTests
{
    /// <summary>
    /// The updater as AppUpdateVM drives it: the installed kit's manifest names the feed, the feed names
    /// the kit, and the kit is served with its files from 127.0.0.1.
    /// </summary>
    public class AppUpdaterTests : IDisposable
    {
        /// <summary>
        /// Per-test root holding App/Init as the running kit; Dispose deletes it.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "guardian-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Static: one Guid-suffixed app id, shared by the tests of one run and written into every
        /// manifest.
        /// </summary>
        private static readonly string appId = "GuardianTest" + Guid.NewGuid().ToString("N");
        private readonly KitServer server = new KitServer();
        private readonly AppUpdateTargetEnv env = new AppUpdateTargetEnv();

        private string AppDir { get { return Path.Combine(root, "App"); } }

        public AppUpdaterTests()
        {
            // NetKitLocation keeps the downloaded manifest in the program's own cache folder.
            AppCtx.SetInstance(Path.Combine(root, "App", "Init", "SolviRio.exe"), null);
            // Treats App/Init/SolviRio.exe as the running program; the tests then expect new kits,
            // Launcher.exe and AppStartup.xml one level up, in App.
            env.InitByCurExecutable(Path.Combine(AppDir, "Init", "SolviRio.exe"));
        }

        public void Dispose()
        {
            server.Dispose();
            // The env's temp root lies outside root, so it is removed separately; an IOException
            // is swallowed so a held file doesn't fail the test.
            try { Directory.Delete(env.GetAppTempRootDir(), true); } catch (IOException) { }
            try { Directory.Delete(root, true); } catch (IOException) { }
        }

        private static byte[] Bytes(string s) { return Encoding.UTF8.GetBytes(s); }

        private static KitResourceValue Res(string path, string version, string content)
        {
            var res = new KitResourceValue();
            res.Path = new SDMStringValue(path);
            res.Version = new SDMVersionValue(new Version(version));
            using (SHA256 sha = SHA256.Create())
            {
                // The hash is SHA-256 of the UTF-8 content as upper-case hex without dashes, so
                // BitConverter's "AB-CD" becomes "ABCD". The tampered case shows that a served
                // file whose hash differs from this value fails the update.
                res.HashData = new SDMStringValue(BitConverter.ToString(sha.ComputeHash(Bytes(content))).Replace("-", ""));
            }
            return res;
        }

        private KitManifestValue Manifest(string version, params KitResourceValue[] resources)
        {
            var m = new KitManifestValue();
            m.Version = new SDMVersionValue(new Version(version));
            m.AppId = new SDMStringValue(appId);
            // Points the manifest at this test's server, so the installed manifest leads the
            // updater to the feed below.
            m.WebAppFeedUrl = new SDMStringValue(server.BaseUri + "WebAppFeed.xml");
            m.AppStartup.ConfigFile = new SDMStringValue("AppStartup.xml");
            m.AppStartup.Launcher = new SDMStringValue("Launcher.exe");
            // Every manifest carries the launcher as a start-up resource; the update test checks
            // that it is copied to App.
            m.AppStartup.AppStartupResources.Add(Res("Launcher.exe", "1.0", "launcher"));
            foreach (var res in resources)
            {
                m.KitResources.Add(res);
            }
            return m;
        }

        /// <summary>Installs kit 1.0.0.0 in App/Init, its launcher and start-up config in App, and serves the feed.</summary>
        private void InstallCurrentKit()
        {
            string kit = Path.Combine(AppDir, "Init");
            Directory.CreateDirectory(Path.Combine(kit, "bin"));
            File.WriteAllText(Path.Combine(kit, "bin", "Same.dll"), "same");
            File.WriteAllText(Path.Combine(kit, "bin", "Changed.dll"), "old");
            File.WriteAllText(Path.Combine(kit, "Launcher.exe"), "launcher");
            // The launcher exists both in the kit and in App; App's copy is the one the update
            // replaces.
            File.WriteAllText(Path.Combine(AppDir, "Launcher.exe"), "launcher");
            File.WriteAllText(Path.Combine(AppDir, "AppStartup.xml"), "old config");
            Manifest("1.0.0.0", Res("bin/Same.dll", "1.0", "same"), Res("bin/Changed.dll", "1.0", "old"), Res("Launcher.exe", "1.0", "launcher"))
                .SaveTo(Path.Combine(kit, "KitManifest.xml"));
            // The feed's KitBaseUri entry is the only link from the feed to the kit;
            // UpdaterFromFeed asserts that it comes back unchanged.
            server.Files["/WebAppFeed.xml"] = Bytes("<WebAppFeed><Entries><Entry><Id>KitBaseUri</Id><Url>" + server.BaseUri + "kit/</Url></Entry></Entries></WebAppFeed>");
        }

        /// <summary>Serves kit 1.1.0.0: Same.dll is unchanged and not served, the others are.</summary>
        private void PublishNewKit(string changedContent)
        {
            KitManifestValue m = Manifest("1.1.0.0", Res("bin/Same.dll", "1.0", "same"), Res("bin/Changed.dll", "1.1", "new"),
                Res("bin/Added.dll", "1.1", "added"), Res("Launcher.exe", "1.1", "launcher 1.1"));
            using (var ms = new MemoryStream())
            {
                m.SaveTo(ms);
                server.Files["/kit/KitManifest.xml"] = ms.ToArray();
            }
            // Served content can differ from the manifest's "new": passing "tampered" makes its
            // hash disagree.
            server.Files["/kit/bin/Changed.dll"] = Bytes(changedContent);
            server.Files["/kit/bin/Added.dll"] = Bytes("added");
            server.Files["/kit/Launcher.exe"] = Bytes("launcher 1.1");
        }

        private AppUpdater UpdaterFromFeed()
        {
            string kitUri = new WebAppFeed(env).GetKitBaseUri();
            Assert.Equal(server.BaseUri + "kit/", kitUri);
            return new AppUpdater(KitLocation.CreateKitLocation(kitUri), env);
        }

        [Fact]
        public void CheckForUpdateFindsTheNewerKitThroughTheFeedNamedByTheInstalledManifest()
        {
            InstallCurrentKit();
            PublishNewKit("new");

            AppUpdater updater = UpdaterFromFeed();
            updater.CheckForUpdate();

            Assert.Equal(AppVersionCheckStatus.NewerVersionExist, updater.VersionCheckStatus);
            Assert.Equal(new Version(1, 1, 0, 0), updater.NewVersion);
        }

        [Fact]
        public void UpdateInstallsTheNewKitBesideTheOldOneAndReplacesTheStartupFiles()
        {
            InstallCurrentKit();
            PublishNewKit("new");
            // A stray older kit folder that a successful update is expected to remove.
            Directory.CreateDirectory(Path.Combine(AppDir, "0.9.0.0"));

            AppUpdater updater = UpdaterFromFeed();
            updater.DoUpdateTask();

            Assert.Equal(AppUpdateStatus.UpdateCompleted, updater.UpdateStatus);
            string newKit = Path.Combine(AppDir, "1.1.0.0");
            // Same.dll is not served: it comes from the installed kit.
            Assert.Equal("same", File.ReadAllText(Path.Combine(newKit, "bin", "Same.dll")));
            Assert.Equal("new", File.ReadAllText(Path.Combine(newKit, "bin", "Changed.dll")));
            Assert.Equal("added", File.ReadAllText(Path.Combine(newKit, "bin", "Added.dll")));
            Assert.Equal(new Version(1, 1, 0, 0), KitManifestValue.LoadFromFile(Path.Combine(newKit, "KitManifest.xml")).Version.VersionValue);
            Assert.Equal("launcher 1.1", File.ReadAllText(Path.Combine(AppDir, "Launcher.exe")));
            // The previous start-up config is kept beside the new one with a _backup suffix.
            Assert.Equal("old config", File.ReadAllText(Path.Combine(AppDir, "AppStartup.xml_backup")));
            Assert.Equal("Launcher.exe", (string)XDocument.Load(Path.Combine(AppDir, "AppStartup.xml")).Root.Element("Launcher"));
            Assert.Equal("Launcher.exe", env.GetAppStartupForReboot().Launcher.StringValue);
            // The old leftover kit and the staging folder are gone; the running kit stays.
            Assert.False(Directory.Exists(Path.Combine(AppDir, "0.9.0.0")));
            Assert.False(Directory.Exists(Path.Combine(AppDir, "_NewKitDir")));
            // The running kit in Init stays in place with its old files.
            Assert.True(File.Exists(Path.Combine(AppDir, "Init", "bin", "Changed.dll")));
        }

        [Fact]
        public void AFileWhoseHashDoesNotMatchStopsTheUpdateBeforeAnythingIsReplaced()
        {
            InstallCurrentKit();
            // Changed.dll is served as "tampered" while the manifest's hash is of "new".
            PublishNewKit("tampered");

            AppUpdater updater = UpdaterFromFeed();
            updater.DoUpdateTask();

            Assert.Equal(AppUpdateStatus.Error, updater.UpdateStatus);
            // No version folder appears, and App's launcher and config keep their 1.0 content, so
            // the hash check runs before anything is copied.
            Assert.False(Directory.Exists(Path.Combine(AppDir, "1.1.0.0")));
            Assert.Equal("launcher", File.ReadAllText(Path.Combine(AppDir, "Launcher.exe")));
            Assert.Equal("old config", File.ReadAllText(Path.Combine(AppDir, "AppStartup.xml")));
        }

        [Fact]
        public void AKitFilePathOutsideTheKitFolderStopsTheUpdate()
        {
            InstallCurrentKit();
            KitManifestValue m = Manifest("1.1.0.0", Res("../Evil.dll", "1.1", "evil"));
            using (var ms = new MemoryStream())
            {
                m.SaveTo(ms);
                server.Files["/kit/KitManifest.xml"] = ms.ToArray();
            }
            // Served at the URI that ../Evil.dll resolves to from kit/, so the refusal comes from
            // the path check, not from a failed download.
            server.Files["/Evil.dll"] = Bytes("evil");

            AppUpdater updater = UpdaterFromFeed();
            updater.DoUpdateTask();

            Assert.Equal(AppUpdateStatus.Error, updater.UpdateStatus);
            Assert.False(File.Exists(Path.Combine(AppDir, "Evil.dll")));
        }

        /// <summary>Serves Files by path from 127.0.0.1; other paths answer 404.</summary>
        private sealed class KitServer : IDisposable
        {
            public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
            public readonly string BaseUri;
            private readonly HttpListener listener = new HttpListener();

            public KitServer()
            {
                // Binding port 0 lets the OS pick a free loopback port; the probe is stopped so
                // that HttpListener can take that port.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                BaseUri = "http://127.0.0.1:" + port + "/";
                listener.Prefixes.Add(BaseUri);
                listener.Start();
                // A background thread, so a Serve loop still waiting for a request never keeps the
                // test process alive.
                Thread t = new Thread(Serve);
                t.IsBackground = true;
                t.Start();
            }

            private void Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // GetContext throws once Dispose closes the listener, and that ends the loop.
                    try { ctx = listener.GetContext(); } catch (Exception) { return; }
                    byte[] body;
                    lock (Files)
                    {
                        // Keys are absolute URL paths with the leading slash, such as
                        // /kit/bin/Changed.dll; a missing key leaves body null.
                        Files.TryGetValue(ctx.Request.Url.AbsolutePath, out body);
                    }
                    if (body == null)
                    {
                        ctx.Response.StatusCode = 404;
                    }
                    else
                    {
                        // The length is set before writing, so the response goes out with a known
                        // size rather than chunked.
                        ctx.Response.ContentLength64 = body.Length;
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    // Closing the response sends it, for a 404 as well.
                    ctx.Response.Close();
                }
            }

            public void Dispose()
            {
                listener.Close();
            }
        }
    }
}
