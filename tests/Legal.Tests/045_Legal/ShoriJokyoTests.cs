/*
 * Round-trips ShoriJokyoGuard through its file: the test deletes the file, adds three records,
 * sets the confirmation time and saves, then loads a new instance and checks what came back. A
 * record older than 14 days is dropped on save. SaishuKoshinNichiji after loading equals the
 * KakuninNichiji set before saving. The old and new statuses, the unexisting-number flag and an
 * Extra entry, read back as AnkenMei, survive the trip.
 */
using System;
using System.IO;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.LTokinetShoriJokyo;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.Tests.LegalG2Bridge;
using Xunit;

namespace Legal.Tests.Legal045
{
    /// <summary>
    /// What the processing-status inquiry rests on: its history file (ShoriJokyoGuard).
    /// </summary>
    [Collection("UserFolders")]
    public class ShoriJokyoTests
    {
        public ShoriJokyoTests()
        {
            G2Folders.Use();
        }

        [Fact]
        public void Guard_RirekiSavedAndLoaded_KeepsRecentRecordsAndTheLatestUpdate()
        {
            // Deleting the file first makes CreateOrLoadIfExist start empty, which the first
            // assertion checks.
            if (File.Exists(G2ConnectionPath.ShoriJokyoGuardFilePath))
            {
                File.Delete(G2ConnectionPath.ShoriJokyoGuardFilePath);
            }
            // recent is yesterday at 10:00, well inside the 14 days; A3 is dated 20 days back, so
            // only A1 and A2 are kept.
            DateTime recent = DateTime.Today.AddDays(-1).AddHours(10);
            DateTime newest = DateTime.Today.AddHours(9);

            ShoriJokyoGuard guard = ShoriJokyoGuard.CreateOrLoadIfExist();
            Assert.Empty(guard.ShoriJokyos);
            guard.AddRireki(Rireki("A1", 21, 30, newest, false));
            guard.AddRireki(Rireki("A2", 30, 40, recent, true));
            // Older than 14 days: dropped on save.
            guard.AddRireki(Rireki("A3", 40, 50, DateTime.Today.AddDays(-20), false));
            guard.KakuninNichiji = newest;
            guard.Save();

            ShoriJokyoGuard loaded = ShoriJokyoGuard.CreateOrLoadIfExist();
            Assert.Equal(newest, loaded.SaishuKoshinNichiji);
            Assert.Equal(2, loaded.ShoriJokyos.Count);
            AnkenShoriJokyoGuard a2 = null;
            foreach (AnkenShoriJokyoGuard r in loaded.ShoriJokyos)
            {
                Assert.NotEqual("A3", r.ShinseiBangou);
                if (r.ShinseiBangou == "A2") a2 = r;
            }
            Assert.NotNull(a2);
            Assert.Equal(40, a2.NewStatus.shoriJokyo);
            Assert.Equal(30, a2.OldStatus.shoriJokyo);
            Assert.True(a2.UnExistBangou);
            Assert.Equal("案件2", a2.AnkenMei);
        }

        /// <summary>
        /// AnkenMei is written through the Extra dictionary as 案件 plus the number's tail, so A2
        /// gives 案件2, which is read back through the AnkenMei property.
        /// </summary>
        private static AnkenShoriJokyoGuard Rireki(string bangou, int oldJokyo, int newJokyo, DateTime koshin, bool unExist)
        {
            var r = new AnkenShoriJokyoGuard();
            r.ShinseiBangou = bangou;
            r.Extra["AnkenMei"] = "案件" + bangou.Substring(1);
            r.OldStatus = new AnkenShoriJokyoGuard.Status() { shoriJokyo = oldJokyo };
            r.NewStatus = new AnkenShoriJokyoGuard.Status() { shoriJokyo = newJokyo };
            r.saishuKoshinNichiji = koshin;
            r.kakuninNichiji = koshin;
            r.UnExistBangou = unExist;
            return r;
        }
    }
}
