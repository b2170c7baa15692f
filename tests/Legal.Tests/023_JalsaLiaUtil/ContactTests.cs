/*
 * Tests the account input rules of AccountValidateUtil, and a UserAccountVM whose current-password
 * check is off until IsValidateNowPwd is set. Each check builds a fresh object, so no state
 * carries between cases.
 */
using System.Linq;
using JalsaLia.DataAccess.UserAccount;
using JalsaLia.Model.UserAccount;
using JalsaLia.Util.Contact;
using JalsaLia.Util.Validate;
using Xunit;

namespace Legal.Tests.JalsaLiaUtil
{
    public class AccountRuleTests
    {
        [Theory]
        [InlineData("abc", true)]
        [InlineData("ab", false)]
        [InlineData("ab_c", false)]
        public void IdIsThreeOrMoreHalfWidthAlphanumerics(string id, bool ok)
        {
            Assert.Equal(ok, new AccountValidateUtil().ValidateProp(AccountValidateUtil.PropType.ID, id));
        }

        [Theory]
        [InlineData("abc123!x", true)]
        [InlineData("abc12!x", false)]
        [InlineData("abcdefg1", false)]
        public void PasswordIsEightOrMoreWithLetterDigitAndSymbol(string pw, bool ok)
        {
            Assert.Equal(ok, new AccountValidateUtil().ValidateProp(AccountValidateUtil.PropType.PASSWORD, pw));
        }
    }

    public class UserAccountVMTests
    {
        [Fact]
        public void RoleSwitchesEditTheRolesThatAccountDAStores()
        {
            IUserAccount account = new AccountDA().Create();
            var vm = new UserAccountVM(null, account);
            Assert.True(vm.IsRoleUser);

            // Clearing the user switch leaves only ROLE_ADMIN stored, and the VM's flag then reads
            // the change back from the account.
            vm.IsRoleUser = false;
            Assert.Equal(new[] { AuthorityMember.ROLE_ADMIN }, account.Authority.Role);
            Assert.False(vm.IsRoleUser);
        }

        [Fact]
        public void PasswordChangeNeedsTheCurrentPasswordOnlyWhenAsked()
        {
            IUserAccount account = new AccountDA().Create();
            account.Password = "old123!x";
            var vm = new UserAccountVM(null, account);
            // Until IsValidateNowPwd is set, the check passes even for a wrong current password.
            vm.Password0 = "wrong";
            Assert.True(vm.IsCheckOldPassword);

            // Once it is set, Password0 must equal the stored password, so "wrong" now fails and
            // the stored value passes.
            vm.IsValidateNowPwd = true;
            Assert.False(vm.IsCheckOldPassword);
            vm.Password0 = "old123!x";
            Assert.True(vm.IsCheckOldPassword);
        }

        [Fact]
        public void NewPasswordMustBeTypedTwiceAlike()
        {
            var vm = new UserAccountVM(null, new AccountDA().Create());
            vm.Password1 = "new123!x";
            vm.Password2 = "new123!y";
            Assert.False(vm.IsSamePassword);
            vm.Password2 = "new123!x";
            Assert.True(vm.IsSamePassword);
        }
    }
}
