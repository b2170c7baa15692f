/*
 * Checks the validity dates SyoukaiBangouVM derives from an issue date and a limit in days.
 */
using System.Xml.Linq;
using Legal.TJBView.SyoukaiBangou;
using Xunit;

namespace Legal.Tests.TJBView
{
    public class SyoukaiBangouTests
    {
        private static XElement Syoukai(string issued, string limit, string used)
        {
            return new XElement("Syoukai",
                new XElement("SyoukaiNo", "ABC123"),
                new XElement("SyoukaiNoIssuedYMD", issued),
                new XElement("SyoukaiNoLimit", limit),
                new XElement("Used", used));
        }

        [Fact]
        public void ValidityRunsFromIssueForTheLimitInDays()
        {
            SyoukaiBangouVM vm = new SyoukaiBangouVM(Syoukai("20240131", "100", "0"));

            Assert.Equal("2024/01/31", vm.Start);
            // Jan 31 plus 100 days in leap-year 2024: 29 days reach Feb 29, 60 reach Mar 31, 90
            // reach Apr 30 and 100 reach May 10.
            Assert.Equal("2024/05/10", vm.End);
            // An impossible issue date or a non-numeric limit leaves End empty, and the
            // constructor does not throw.
            Assert.Equal(string.Empty, new SyoukaiBangouVM(Syoukai("20240231", "100", "0")).End);
            Assert.Equal(string.Empty, new SyoukaiBangouVM(Syoukai("20240131", "x", "0")).End);
        }
    }
}
