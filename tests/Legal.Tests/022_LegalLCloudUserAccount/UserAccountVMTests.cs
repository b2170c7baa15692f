/*
 * Checks that UserAccountVM works on the IUserAccount it wraps rather than on a copy. Role
 * switches change account.Authority.Role, and a direct change to that array shows up in the VM's
 * flags and its role column text. The password flags compare the typed fields with the stored
 * password and with each other.
 */
using JalsaLia.DataAccess.UserAccount;
using JalsaLia.Model.UserAccount;
using Legal.LCloud.UserAccount;
using Xunit;

namespace Legal.Tests.LegalLCloudUserAccount
{
    /// <summary>
    /// The account row of the LCloud account screen (Legal.LCloud.UserAccount.UserAccountVM), over
    /// accounts as 034's AccountDA creates them.
    /// </summary>
    public class UserAccountVMTests
    {
        [Fact]
        public void RoleSwitchesEditTheStoredRolesAndTheRoleColumnFollows()
        {
            IUserAccount account = new AccountDA().Create();
            var vm = new UserAccountVM(null, account);
            Assert.True(vm.IsRoleAdmin);
            Assert.Equal("管理者", vm.AuthList);

            vm.IsRoleUser = false;
            Assert.Equal(new[] { AuthorityMember.ROLE_ADMIN }, account.Authority.Role);

            // Setting the array on the account, not through the VM, shows that the VM rereads the
            // roles on every get.
            account.Authority.Role = new[] { AuthorityMember.ROLE_USER };
            Assert.False(vm.IsRoleAdmin);
            Assert.Equal("ユーザー", vm.AuthList);
        }

        [Fact]
        public void PasswordChangeNeedsTheCurrentPasswordAndTheNewOneTypedTwiceAlike()
        {
            IUserAccount account = new AccountDA().Create();
            account.Password = "old123!x";
            var vm = new UserAccountVM(null, account);

            vm.Password0 = "wrong";
            Assert.False(vm.IsCheckOldPassword);
            vm.Password0 = "old123!x";
            Assert.True(vm.IsCheckOldPassword);

            vm.Password1 = "new123!x";
            vm.Password2 = "new123!y";
            Assert.False(vm.IsSamePassword);
            vm.Password2 = "new123!x";
            Assert.True(vm.IsSamePassword);
        }
    }
}
