/*
 * Each test writes EnvManifest.xml into its own temporary folder and loads it through
 * EnvManifestLoader into an EnvUpdater built with no arguments. The tests then check which
 * runtimes CheckEnv reports as missing and which events UpdateEnv raises. UpdateEnv runs two shell
 * scripts that exit with 0 and 1, so the failure report can be checked.
 */
using System;
using System.IO;
using JalsaLia.Core.AppEnv;
using Xunit;

namespace Legal.Tests.JalsaLia006
{
    /// <summary>
    /// LegalEnvUpdater's check of the runtimes that EnvManifest.xml asks for, without its window.
    /// (The start of the guarded program, ExecApp, names WPF's MessageBox and so cannot run under Mono.)
    /// </summary>
    public class EnvUpdaterTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "EnvUpdaterTests_" + Guid.NewGuid().ToString("N"));

        public EnvUpdaterTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private EnvUpdater LoadUpdater(string appExe, string envs)
        {
            // envs is inserted as raw XML, so callers pass whole Env elements, or an empty string
            // for an empty DotnetEnvs list.
            File.WriteAllText(Path.Combine(_dir, "EnvManifest.xml"),
                "<EnvManifest><AppExe>" + appExe + "</AppExe><DotnetBaseUrl>http://127.0.0.1:1/dotnet/</DotnetBaseUrl>"
                + "<DotnetEnvs>" + envs + "</DotnetEnvs></EnvManifest>");
            var updater = new EnvUpdater(new string[0]);
            // The manifest file has to be written before Load reads the folder.
            updater.Manifest = EnvManifestLoader.Load(_dir);
            return updater;
        }

        [Fact]
        public void CheckEnvListsTheRuntimesThatAreNotInstalled()
        {
            // No .NET Framework setup keys in this machine's registry: every runtime asked for is missing.
            var updater = LoadUpdater("app.exe",
                "<Env><Title>.NET Framework 3.5 SP1</Title><DotnetType>Dotnet35</DotnetType><DotnetSp>1</DotnetSp><InstallerExe>dotnetfx35.exe</InstallerExe><InstallerArgs>/q</InstallerArgs></Env>"
                + "<Env><Title>.NET Framework 4 Client</Title><DotnetType>Dotnet40Client</DotnetType><InstallerExe>dotNetFx40_Client.exe</InstallerExe></Env>");

            EnvCheckResult result = updater.CheckEnv();

            // With both runtimes missing, Status is false and TargetEnvs lists them in the order
            // of the manifest.
            Assert.False(result.Status);
            Assert.Equal(new[] { ".NET Framework 3.5 SP1", ".NET Framework 4 Client" }, result.TargetEnvs.ConvertAll(e => e.Title).ToArray());
            Assert.Equal(DotnetType.Dotnet35, result.TargetEnvs[0].DotnetType);
            // DotnetSp and InstallerArgs are read from the first Env's elements; the second Env
            // gives neither.
            Assert.Equal(1, result.TargetEnvs[0].DotnetSp);
            Assert.Equal("/q", result.TargetEnvs[0].InstallerArgs);
            // A relative AppExe resolves against the manifest's folder, so app.exe becomes app.exe
            // inside _dir.
            Assert.Equal(Path.Combine(_dir, "app.exe"), updater.Manifest.AppExe);
        }

        [Fact]
        public void UpdateEnvRunsEveryInstallerAndReportsTheOneThatFails()
        {
            // Two installers, named by full path so they run where they are: the first succeeds,
            // the second exits with 1.
            string first = Path.Combine(_dir, "first.sh"), second = Path.Combine(_dir, "second.sh");
            File.WriteAllText(first, "#!/bin/sh\nexit 0\n");
            File.WriteAllText(second, "#!/bin/sh\nexit 1\n");
            // chmod is waited for so that both scripts are executable before UpdateEnv starts
            // them.
            System.Diagnostics.Process.Start("chmod", "+x " + first + " " + second).WaitForExit();
            var updater = LoadUpdater("app.exe",
                "<Env><Title>A</Title><DotnetType>Dotnet35</DotnetType><InstallerExe>" + first + "</InstallerExe></Env>"
                + "<Env><Title>B</Title><DotnetType>Dotnet40Full</DotnetType><InstallerExe>" + second + "</InstallerExe></Env>");
            var events = new System.Collections.Generic.List<EnvUpdateEventArgs>();
            updater.EnvUpdateEvent += (s, e) => events.Add(e);

            // Neither runtime is installed here, so CheckEnv returns both Envs and UpdateEnv
            // starts both installers.
            updater.UpdateEnv(updater.CheckEnv());

            // Both installers start: the first succeeds and the second exits with 1.
            Assert.Equal(2, events.FindAll(e => e.EventType == EnvUpdateEventType.StartInstall).Count);
            EnvUpdateEventArgs last = events[events.Count - 1];
            // The last event is FinishedFail, and its Messaage names only the Env whose installer
            // failed: B, not A.
            Assert.Equal(EnvUpdateEventType.FinishedFail, last.EventType);
            Assert.DoesNotContain("A", last.Messaage);
            Assert.Contains("B", last.Messaage);
        }

        [Fact]
        public void CheckEnvPassesWhenTheManifestAsksForNothing()
        {
            // An empty DotnetEnvs list leaves nothing to find missing, so Status is true.
            Assert.True(LoadUpdater("app.exe", "").CheckEnv().Status);
            // No manifest at all: nothing to check either.
            Assert.Empty(EnvManifestLoader.Load(Path.Combine(_dir, "none")).DotnetEnvs);
        }
    }
}
