/*
 * Checks two conversions from the utility layer. SDMDateTimeValue splits a date into Japanese era
 * year, month and day as full-width digits, and Authority roles are written to an XML file through
 * KVBagList and read back in order.
 */
using System;
using System.IO;
using JalsaLia.Model.UserAccount;
using JalsaLia.Util;
using Legal.Guardian.Model.SDM;
using Xunit;

namespace Legal.Tests.JalsaLiaUtil
{
    public class WarekiTests
    {
        [Fact]
        public void SdmDateShowsFullWidthEraYear()
        {
            SDMDateTimeValue value = new SDMDateTimeValue(new DateTime(2024, 12, 25));
            // 2024 is the sixth year of the Reiwa era, so the year reads ６; month and day keep
            // their Gregorian numbers.
            Assert.Equal("６", value.Nen);
            Assert.Equal("１２", value.Tsuki);
            Assert.Equal("２５", value.Hi);
        }
    }

    public class KVBagXmlTests
    {
        [Fact]
        public void AuthorityRolesSurviveTheKVBagListFile()
        {
            string path = Path.GetTempFileName();
            try
            {
                Authority auth = new Authority("user01");
                auth.AddRole(AuthorityMember.ROLE_ADMIN);
                auth.AddRole(AuthorityMember.ROLE_USER);
                KVBagList.SaveXmlFile(path, auth.ToKVBagList());

                KVBagList list = KVBagList.LoadXmlFile(path);
                // Two roles give two entries in the loaded list.
                Assert.Equal(2, list.Count);
                Authority loaded = new Authority("user01");
                loaded.FromKVBagList(list);
                Assert.Equal(new[] { AuthorityMember.ROLE_ADMIN, AuthorityMember.ROLE_USER }, loaded.Role);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
