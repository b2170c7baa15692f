/*
 * Checks that building the view model from an owner record does not clear the record's closed
 * flag.
 */
using JalsaLia.QUABEVIK.ToukiJoho.DataModel;
using Xunit;

namespace Legal.Tests.JalsaLiaQUABEVIK
{
    public class ToukiJohoFudousanVMTests
    {
        [Fact]
        public void OpeningAnOwnerRecordKeepsItsClosedFlag()
        {
            var data = new ToukiJohoFudousan { SyuruiFull = "所有者事項", Heisa = "1" };

            var vm = new ToukiJohoFudousanVM(data);

            Assert.False(vm.IsZenbuJikou);
            Assert.Equal("1", data.Heisa);
        }
    }
}
