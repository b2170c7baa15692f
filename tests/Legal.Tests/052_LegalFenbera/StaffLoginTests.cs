/*
 * Tests two parts of staff login. PasswordVM is built from a StaffEntity that wraps a KVBag, and
 * it reports through IsSamePassword whether the typed password matches the stored one. StaffDA's
 * not-deleted and qualification options are merged into a QueryCondition, and the resulting SQL
 * text is compared. StaffDA.Get returns null for IDs that have no record once MmrMain is routed to
 * the Jet provider.
 */
using System.Collections.Generic;
using JalsaLia.Database;
using JalsaLia.Util;
using Legal.Fenbera.Staff;
using Legal.Fenbera.Staff.Model;
using Xunit;

namespace Legal.Tests.LegalFenbera
{
    public class StaffLoginTests
    {
        /// <summary>
        /// Fills a KVBag under the column keys that StaffEntity reads; the ID is stored as text,
        /// and PasswordVM exposes it as the number 7.
        /// </summary>
        private static StaffEntity Staff(string id, string name, string password)
        {
            var kvb = new KVBag();
            kvb.SetValue("StaffID", id);
            kvb.SetValue("氏名", name);
            kvb.SetValue("パスワード", password);
            return new StaffEntity(kvb);
        }

        [Fact]
        public void PasswordIsAcceptedOnlyWhenItMatchesTheStaffRecord()
        {
            var vm = new PasswordVM(Staff("7", "登記 花子", "pass7"));
            var changed = new List<string>();
            // Records each raised property name, so the test can confirm that IsSamePassword was
            // announced.
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            Assert.Equal(7, vm.StaffID);
            Assert.Equal("登記 花子", vm.StaffName);
            Assert.False(vm.IsSamePassword);

            // The comparison is case-sensitive, so "PASS7" is rejected against the stored "pass7".
            vm.PasswordText = "PASS7";
            Assert.False(vm.IsSamePassword);
            vm.PasswordText = "pass7";
            Assert.True(vm.IsSamePassword);
            // The view's OK button follows IsSamePassword.
            Assert.Contains("IsSamePassword", changed);
        }

        /// <summary>
        /// The not-deleted option is merged first, so any qualification clause is appended after
        /// it, joined by AND.
        /// </summary>
        private static string Query(string qualification)
        {
            var da = new StaffDA();
            var cond = new QueryCondition();
            cond.TableName = "Staff";
            cond.MergeExpressions(da.GetNotDeletedOption());
            cond.MergeExpressions(da.GetQualificationOption(qualification));
            return cond.ToSqlCondition();
        }

        [Fact]
        public void StaffPickerFiltersByQualification()
        {
            // Both "全て表示" and an empty string add no clause, so they produce the bare not-deleted
            // condition.
            string all = Query("全て表示");
            Assert.Equal(all, Query(""));
            Assert.Equal(all + " AND (資格 = '弁護士')", Query("弁護士"));
            // その他: neither a lawyer nor a clerk.
            string other = Query("その他");
            Assert.StartsWith(all + " AND (", other);
            Assert.Contains("'弁護士'", other);
            Assert.Contains("'事務員'", other);
            // Split returns one more piece than there are "NOT" matches, so this asserts exactly
            // three across the whole condition.
            Assert.Equal(3, other.Split(new[] { "NOT" }, System.StringSplitOptions.None).Length - 1);
        }
    }
}

namespace Legal.Tests.LegalFenbera
{
    /// <summary>
    /// The remembered staff (Login.ini's StaffID, -1 on a first login) is looked up in the partner's staff
    /// database MmrMain, configured here as an installed product configures it; it holds no such record (the
    /// database does not open here), so no staff is found and EnterPassword goes to the staff picker.
    /// </summary>
    [Xunit.Collection("UserFolders")]
    public class StaffLookupTests
    {
        /// <summary>
        /// Writes a single key into one section of a shared profile file.
        /// </summary>
        private static void SaveShared(string file, string section, string key, string value)
        {
            var kvb = new KVBag();
            kvb.SetValue(key, value);
            Legal.G2Bridge.G2Storage.StorageSetting.SaveSharedProfile(file, section, kvb);
        }

        [Fact]
        public void AStaffIDWithoutARecordFindsNoStaff()
        {
            Legal.Tests.LegalG2Bridge.G2Folders.Use();
            // Each of these settings routes the MmrMain data source one step further, ending at a
            // Jet .mdb file under the user data folder.
            SaveShared("DataSet\\Config.ini", "ActiveDA", "DAConfig", "AdoSQL70");
            SaveShared("DataAccess\\DARouter.ini", "ProviderMap", "MmrMain", "DaoJet36");
            SaveShared("DataAccess\\Provider\\DaoJet36.ini", "MmrMain", "path", "$(UsrDataDir)MmrMain.mdb");
            Assert.IsType<Legal.G2Bridge.G2Storage.Provider.JetDBProvider>(Legal.G2Bridge.G2Storage.G2ConnectionPool.Instance.GetProvider("MmrMain"));

            // -1 is the ID used on a first login, and 7 has no record here; both lookups return
            // null.
            Assert.Null(new StaffDA().Get(-1));
            Assert.Null(new StaffDA().Get(7));
        }
    }
}
