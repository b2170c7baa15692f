/*
 * Checks that MiharibanOption saves and loads its watch settings through the settings file under
 * the user folders. It also checks how CheckSyoriJokyo answers with a saved file, with no file,
 * and with a file that has no status list. The constructor points the folders at the test location
 * and deletes any saved file, so each test starts without one.
 */
using System;
using System.IO;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.Tokinet.DataModel.Mihariban;
using Legal.Tests.LegalG2Bridge;
using Xunit;

namespace Legal.Tests.Legal042
{
    /// <summary>
    /// The watchman's settings (MiharibanOption, in its settings file under the user folders).
    /// </summary>
    [Collection("UserFolders")]
    public class MiharibanTests
    {
        public MiharibanTests()
        {
            G2Folders.Use();
            if (File.Exists(G2ConnectionPath.MiharibanLocalSetttingFilePath))
            {
                File.Delete(G2ConnectionPath.MiharibanLocalSetttingFilePath);
            }
        }

        [Fact]
        public void Option_SavedAndLoaded_KeepsTheSettingsAndTheWatchedStatuses()
        {
            var option = new MiharibanOption();
            option.WebCheck = false;
            option.ClientOnly = false;
            option.CommunicateTime = "00:30";
            option.Interval = "02:00";
            option.WhatsNew = false;
            foreach (var item in option.SyoriJokyos)
            {
                // Sets 21 off and 20 on, the opposite of their defaults, so the reload shows saved
                // values rather than defaults.
                if (item.Code == 21) item.Value = false;
                if (item.Code == 20) item.Value = true;
            }
            option.Save();

            var loaded = new MiharibanOption();
            loaded.Load();
            Assert.False(loaded.WebCheck);
            Assert.False(loaded.ClientOnly);
            Assert.Equal("00:30", loaded.CommunicateTime);
            Assert.Equal("02:00", loaded.Interval);
            Assert.False(loaded.WhatsNew);
            Assert.True(loaded.CheckSyoriJokyo(20));
            Assert.False(loaded.CheckSyoriJokyo(21));
            // Code 30 was left untouched and still reads as watched after the reload.
            Assert.True(loaded.CheckSyoriJokyo(30));
        }

        [Fact]
        public void Option_WithoutFile_WatchesTheDefaultStatusesOnly()
        {
            var option = new MiharibanOption();
            option.Load();
            Assert.True(option.WebCheck);
            Assert.True(option.CheckSyoriJokyo(21));
            // With no file the defaults apply: 21 is watched and 20 is not.
            Assert.False(option.CheckSyoriJokyo(20));
            // A code the option does not list is never reported.
            Assert.False(option.CheckSyoriJokyo(99));
        }

        [Fact]
        public void Option_BrokenFile_ReportsNoStatus()
        {
            string path = G2ConnectionPath.MiharibanLocalSetttingFilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Writes a file that has a setting but no status list.
            File.WriteAllText(path, "<MiharibanOption><WebCheck>false</WebCheck></MiharibanOption>");

            var option = new MiharibanOption();
            option.Load();
            // The missing list leaves SyoriJokyos empty, so even the default code 21 is not
            // reported.
            Assert.False(option.CheckSyoriJokyo(21));
            Assert.Empty(option.SyoriJokyos);
        }
    }
}
