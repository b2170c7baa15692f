/*
 * Checks how LglRightsMgr decides a function's rights from CLic.ini, the grade file and the
 * licence file, all kept in the shared test folders. The static constructor writes Grade.dat once,
 * with records that cover level, negative and dependency. Start writes CLic.ini and then builds a
 * manager through its non-public constructor, because the manager reads its settings only when it
 * is created. Each case changes CLic.ini, or the licence file, before calling Start again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Legal.G2Bridge.G2Rights;
using Legal.G2Bridge.G2Rights.Impl;
using Xunit;

namespace Legal.Tests.LegalG2Bridge
{
    /// <summary>
    /// LglRightsMgr reads CLic.ini once, when it is made; each case writes the files and makes a
    /// manager as Instance does.
    /// </summary>
    [Collection("UserFolders")]
    public class G2RightsTests
    {
        /// <summary>
        /// Each record is the NV string from G2NVBLoaderSaver, wrapped between an escape-prefixed
        /// opening marker and a closing escape. The name/value pairs alternate, so an odd count
        /// leaves the last name without a value and throws.
        /// </summary>
        static string Record(params string[] nameValues)
        {
            var nvb = new G2NVBLoaderSaver();
            for (int i = 0; i < nameValues.Length; i += 2) nvb[nameValues[i]] = nameValues[i + 1];
            return "\x1BM" + nvb.SaveToNVString() + "\x1B";
        }

        static LglRightsMgr Start(string clic)
        {
            G2Folders.Write(G2Folders.Eval("$(LglLcLicDir)CLic.ini"), clic);
            try
            {
                // The true argument allows the non-public constructor, so each call gives a new
                // manager rather than a shared instance.
                return (LglRightsMgr)Activator.CreateInstance(typeof(LglRightsMgr), true);
            }
            catch (TargetInvocationException ex)
            {
                // Unwrapping the exception lets Assert.Throws see the constructor's own exception,
                // since it matches the exact type only.
                throw ex.InnerException;
            }
        }

        public G2RightsTests()
        {
            // Other classes in the collection may have pointed the variables somewhere else, so
            // each test points them back at G2Folders.Root.
            G2Folders.Use();
        }

        static G2RightsTests()
        {
            // Use has to come first, because the Eval path depends on the redirected folders.
            G2Folders.Use();
            G2Folders.Write(G2Folders.Eval("$(SysDataDir)Rights\\Grade.dat"),
                Record("func", "FuncA", "level", "1") +
                Record("func", "FuncOff", "level", "0") +
                Record("func", "FuncNeg", "level", "1", "negative", "1") +
                Record("func", "FuncDep", "level", "1", "good", "FuncUnlicensed") +
                Record("func", "FuncDepOk", "level", "1", "good", "FuncA"));
        }

        [Fact]
        public void GetRights_RefusesARightThatNoLicenceGrants()
        {
            // Concurrent use with no licence file: nothing is granted.
            var mgr = Start("[authentication]\r\nMethod=ConcurrentUse\r\n");
            // No licence file exists at this point, so concurrent use grants nothing and the right
            // is Unknown rather than NoGood.
            Assert.Equal(TagRIGHTS.RIGHTS_Unknown, mgr.getRights("FuncA"));

            // G1 with the grade's rights: only what they grant.
            mgr = Start("[authentication]\r\nMethod=G1\r\nDefaultGrade=Grade.dat\r\n");
            Assert.Equal(TagRIGHTS.RIGHTS_OK, mgr.getRights("FuncA"));
            Assert.Equal(TagRIGHTS.RIGHTS_Unknown, mgr.getRights("FuncUnlicensed"));
            // This function is not in Grade.dat, yet it is still expected to be OK under G1.
            Assert.Equal(TagRIGHTS.RIGHTS_OK, mgr.getRights("ナビゲート"));
        }

        [Fact]
        public void GetRights_LevelNegativeAndDependencyDecide()
        {
            // The method name "g1" is accepted in lower case.
            var mgr = Start("[authentication]\r\nMethod=g1\r\nDefaultGrade=Grade.dat\r\n");
            // A level of 0 and a negative flag each give NoGood.
            Assert.Equal(TagRIGHTS.RIGHTS_NoGood, mgr.getRights("FuncOff"));
            Assert.Equal(TagRIGHTS.RIGHTS_NoGood, mgr.getRights("FuncNeg"));
            // The dependency names a function that the grade does not grant, so the result is
            // NoGood.
            Assert.Equal(TagRIGHTS.RIGHTS_NoGood, mgr.getRights("?FuncDep"));
            // The dependency FuncA is granted, so the function is granted too.
            Assert.Equal(TagRIGHTS.RIGHTS_OK, mgr.getRights("FuncDepOk"));
        }

        [Fact]
        public void ConcurrentUse_AnExpiredLicenceGrantsNothing_AndAnUnknownMethodIsRefused()
        {
            string lic = G2Folders.Eval("$(LglSysLicDir)LglLicense.xml");
            Func<string, string> license = expire =>
                "<license><logon_list><logon_entry><licid>L1</licid></logon_entry></logon_list>" +
                "<lic_list><lic_entry><licid>L1</licid><expire>" + expire + "</expire>" +
                "<base_rights>Grade.dat</base_rights></lic_entry></lic_list></license>";
            try
            {
                // The licence expired yesterday, so nothing is granted; with today's date it still
                // counts as valid.
                G2Folders.Write(lic, license(DateTime.Today.AddDays(-1).ToString("yyyy/MM/dd")));
                var mgr = Start("[authentication]\r\nMethod=ConcurrentUse\r\n");
                Assert.Equal(TagRIGHTS.RIGHTS_Unknown, mgr.getRights("FuncA"));

                G2Folders.Write(lic, license(DateTime.Today.ToString("yyyy/MM/dd")));
                mgr = Start("[authentication]\r\nMethod=ConcurrentUse\r\n");
                Assert.Equal(TagRIGHTS.RIGHTS_OK, mgr.getRights("FuncA"));
            }
            finally
            {
                // The licence file is deleted even when an assertion fails, so that other tests
                // find no licence.
                System.IO.File.Delete(lic);
            }

            // An authentication method the manager does not know makes its constructor throw a
            // plain Exception.
            Assert.Throws<Exception>(() => Start("[authentication]\r\nMethod=Trial\r\n"));
        }
    }
}
