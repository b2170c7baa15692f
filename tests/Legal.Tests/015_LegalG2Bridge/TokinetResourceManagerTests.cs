/*
 * Checks that ResourceUpdateManager fetches a missing site list once and then reuses it. Each test
 * sets XDG_DATA_HOME to its own temporary root and restores it in Dispose. It borrows FreePort,
 * Serve, SiteCsv and WithFeedSetting from TokinetDownloaderTests, and reads site-list requests
 * from the array that Serve increments.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.DataModel.DownloadResource;
using Xunit;

namespace Legal.Tests.LegalG2Bridge
{
    /// <summary>
    /// ResourceUpdateManager starts the downloader when the local copy is missing or older, with the
    /// user folders and the local server of TokinetDownloaderTests.
    /// </summary>
    [Collection("UserFolders")]
    public class TokinetResourceManagerTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "TokinetResourceManagerTests_" + Guid.NewGuid().ToString("N"));
        private readonly string _oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public TokinetResourceManagerTests()
        {
            // The downloaded folder must land under this root; the test asserts it starts with the
            // root's Legal folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _root);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldData);
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Fact]
        public void LatestFolderStartsTheDownloaderOnceAndFindsTheSiteList()
        {
            string baseUrl = "http://127.0.0.1:" + TokinetDownloaderTests.FreePort() + "/res/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(baseUrl);
                listener.Start();
                // Shared with the server thread, which increments element 0 for each request other
                // than the feed.
                var requests = new int[1];
                TokinetDownloaderTests.Serve(listener, baseUrl, requests);

                TokinetDownloaderTests.WithFeedSetting(baseUrl + "feed.xml", () =>
                {
                    // The first call finds no local copy, so the download has to run before the
                    // folder is returned.
                    string folder = ResourceUpdateManager.Instance.GetLastestResouceFolder(DownloadResourceType.SiteFudosan);

                    Assert.StartsWith(Path.Combine(_root, "Legal"), folder);
                    Assert.Equal(TokinetDownloaderTests.SiteCsv, File.ReadAllText(Path.Combine(folder, "site_information.csv"), Encoding.GetEncoding(932)));
                    // One fetch of the site list so far; feed requests aren't counted.
                    Assert.Equal(1, requests[0]);

                    // Up to date now: asking again starts no download.
                    Assert.Equal(folder, ResourceUpdateManager.Instance.GetLastestResouceFolder(DownloadResourceType.SiteFudosan));
                    // Still one, so the second call returned the same folder without fetching the
                    // list again.
                    Assert.Equal(1, requests[0]);
                });
                listener.Stop();
            }
        }
    }
}
