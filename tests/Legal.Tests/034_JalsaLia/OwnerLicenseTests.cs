using System;
using System.IO;
using System.Xml;
using JalsaLia.Model.UserAccount;
using JalsaLia.Util;
using Xunit;

namespace Legal.Tests.JalsaLia
{
    /// <summary>
    /// The owner record as the cloud returns it ("download/owner"), and the licence rules the sync
    /// programs check: only an active licence of the category counts, and its remaining time decides.
    /// </summary>
    public class OwnerLicenseTests
    {
        private static string LicenseXml(string status, string category, DateTime end, int count)
        {
            return "<license><status>" + status + "</status><category>" + category + "</category><type>product</type>"
                + "<count>" + count + "</count><startdate>" + DateTimeUtility.FormatString(end.AddYears(-1)) + "</startdate>"
                + "<enddate>" + DateTimeUtility.FormatString(end) + "</enddate></license>";
        }

        private static Owner Parse(params string[] licenses)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<user><result>true</result><licenses>" + string.Concat(licenses) + "</licenses>"
                + "<userinfo/></user>");
            return Owner.FromXmlDocument(doc);
        }

        [Fact]
        public void ActiveScheduleLicence_IsFoundWithItsCountAndRemainingTime()
        {
            Owner owner = Parse(
                LicenseXml("finished", "schedule", DateTime.Now.AddDays(100), 9),
                LicenseXml("active", "schedule", DateTime.Now.AddDays(30), 5));

            Assert.True(owner.Result);
            ILicense license = owner.GetActiveLicense(LicenseCategory.Schedule);
            Assert.Equal(5, license.Count);
            Assert.Equal(LicenseType.Product, license.LicenseType);
            Assert.InRange(license.GetRemain().TotalDays, 29, 30);
            Assert.Single(owner.GetActiveLicenseList());
        }

        [Fact]
        public void MissingFinishedOrExpiredLicence_GrantsNothing()
        {
            // No licence at all, or only a finished one, or one of an unknown category.
            Assert.Null(Parse().GetActiveLicense(LicenseCategory.Schedule));
            Assert.Null(Parse(LicenseXml("finished", "schedule", DateTime.Now.AddDays(30), 5)).GetActiveLicense(LicenseCategory.Schedule));
            Assert.Null(Parse(LicenseXml("active", "mail", DateTime.Now.AddDays(30), 5)).GetActiveLicense(LicenseCategory.Schedule));

            // An active licence past its end date has no time left.
            ILicense expired = Parse(LicenseXml("active", "schedule", DateTime.Now.AddDays(-1), 5)).GetActiveLicense(LicenseCategory.Schedule);
            Assert.True(expired.GetRemain() <= TimeSpan.Zero);

            // A licence that is not active has no remaining time, whatever its end date.
            var finished = new License { Status = LicenseStatus.Finished, EndDate = DateTime.Now.AddDays(30) };
            Assert.Equal(TimeSpan.Zero, finished.GetRemain());

            // A document without a root gives no owner.
            Assert.Null(Owner.FromXmlDocument(new XmlDocument()));
        }

        [Fact]
        public void SaveXmlDocument_KeepsTheLicencesForLoadXmlDocument()
        {
            string file = Path.Combine(Path.GetTempPath(), "owner-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                DateTime end = new DateTime(2099, 3, 31, 0, 0, 0);
                Owner owner = Parse(
                    LicenseXml("active", "schedule", end, 3),
                    LicenseXml("finished", "schedule", new DateTime(2020, 3, 31), 1));

                Assert.True(Owner.SaveXmlDocument(owner, file));
                Owner loaded = Owner.LoadXmlDocument(file);

                Assert.True(loaded.Result);
                Assert.Equal(2, loaded.LicenseList.Count);
                ILicense license = loaded.GetActiveLicense(LicenseCategory.Schedule);
                Assert.Equal(3, license.Count);
                Assert.Equal(end, license.EndDate);
                Assert.Equal(LicenseStatus.Finished, loaded.LicenseList[1].Status);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
