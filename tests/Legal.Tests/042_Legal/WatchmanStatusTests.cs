/*
 * Sets up a fresh processing-status history file holding five records, then checks which of them
 * MiharibanManager counts as new and waiting for confirmation. The constructor deletes the
 * settings, cache and history files so each test starts from defaults. It then saves the records
 * with the confirmation time set to now, and refreshes the manager's options and then its info so
 * the manager reads the new file. The first test checks the default limit to this machine's
 * records. The second turns that limit off, then saves and refreshes the option before it counts
 * again.
 */
using System;
using System.IO;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.DataModel.Mihariban;
using Legal.Tests.LegalG2Bridge;
using Legal.Tokinet.Model.Mihariban;
using Xunit;

namespace Legal.Tests.Legal042
{
    /// <summary>
    /// How the watchman tells new processing statuses from the inquiry's history file
    /// (MiharibanManager), and the What's New view model that shows and confirms them.
    /// </summary>
    [Collection("UserFolders")]
    public class WatchmanStatusTests
    {
        /// <summary>
        /// The manager is one shared instance, so its state carries from test to test; only the
        /// refresh calls in the constructor make each test see the file that test wrote.
        /// </summary>
        private readonly MiharibanManager _manager = MiharibanManager.Instance;

        public WatchmanStatusTests()
        {
            G2Folders.Use();
            // Deleting all three files leaves MiharibanOptionRefresh nothing a previous test
            // saved, so ClientOnly starts at the default the first test relies on.
            foreach (string f in new[] { G2ConnectionPath.MiharibanLocalSetttingFilePath, G2ConnectionPath.MiharibanLocalCacheFilePath, G2ConnectionPath.ShoriJokyoGuardFilePath })
            {
                if (File.Exists(f)) File.Delete(f);
            }

            // Watched by default: 21 and 30; not watched: 20.
            ShoriJokyoGuard guard = ShoriJokyoGuard.CreateOrLoadIfExist();
            DateTime now = DateTime.Now;
            // B1 has two watched records from this machine, 21 and 30; only 30 is expected in the
            // counts, so each application gets one entry with its highest status.
            guard.AddRireki(Rireki("B1", 21, Environment.MachineName, now.AddMinutes(-30), null));
            guard.AddRireki(Rireki("B1", 30, Environment.MachineName, now.AddMinutes(-10), null));
            guard.AddRireki(Rireki("B2", 20, Environment.MachineName, now.AddMinutes(-10), null));
            // B3 comes from another client, so it is left out while counting is limited to this
            // machine and appears with 21 once ClientOnly is false.
            guard.AddRireki(Rireki("B3", 21, "OTHER-PC", now.AddMinutes(-10), null));
            // B4 has status 0 but UnExistBangou set, and it is expected in the unexisting-number
            // count, not in the status count.
            guard.AddRireki(Rireki("B4", 0, Environment.MachineName, now.AddMinutes(-10), true));
            guard.KakuninNichiji = now;
            guard.Save();

            _manager.MiharibanOptionRefresh();
            _manager.RefreshInfo();
        }

        /// <summary>
        /// Builds one history record whose update time and confirmation time are both the given
        /// time, with an empty old status.
        /// </summary>
        private static AnkenShoriJokyoGuard Rireki(string bangou, int jokyo, string client, DateTime kakunin, bool? unExist)
        {
            var r = new AnkenShoriJokyoGuard();
            r.ShinseiBangou = bangou;
            r.Client = client;
            r.NewStatus = new AnkenShoriJokyoGuard.Status() { shoriJokyo = jokyo };
            r.OldStatus = new AnkenShoriJokyoGuard.Status();
            r.saishuKoshinNichiji = kakunin;
            r.kakuninNichiji = kakunin;
            r.UnExistBangou = unExist;
            return r;
        }

        [Fact]
        public void NewStatuses_WatchedOnesOfThisMachine_HighestStatusPerApplication()
        {
            var counts = _manager.GetConfirmnSyorijokyoCount();
            Assert.Single(counts);
            Assert.Equal(30, counts["B1"]);
            Assert.True(_manager.GetConfirmStatus(MiharibanManager.MiharibanConfirmType.Syorijokyo));

            var unExist = _manager.GetUnExistSyorijokyoCount();
            Assert.Single(unExist);
            Assert.True(unExist.ContainsKey("B4"));
        }

        [Fact]
        public void NewStatuses_AllClients_WhenNotLimitedToThisMachine()
        {
            _manager.MiharibanOption.ClientOnly = false;
            _manager.MiharibanOption.Save();
            _manager.MiharibanOptionRefresh();

            var counts = _manager.GetConfirmnSyorijokyoCount();
            // B1 and B3 are counted; B2 stays out in both tests because status 20 is not watched.
            Assert.Equal(2, counts.Count);
            Assert.Equal(21, counts["B3"]);
        }
    }
}
