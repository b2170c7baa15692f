/*
 * Provides the entry points for the startup login and for owner registration, building a new
 * AccountManagerVM where one is needed. GetUser loads the accounts and makes sure an owner ID
 * exists, prompting registration if it does not. It then forces creation of an admin account when
 * none exist; otherwise it shows the login dialog and returns the chosen account, or null.
 * ShowOwnerCtx can let the user edit the owner credentials, and it returns the stored context only
 * when that context has an owner name.
 */
using System.Linq;
using System.Windows;

using JalsaLia.Model.UserAccount;
using JalsaLia.SecuredStorage.Auth;

namespace JalsaLia.Util.Contact {
    public class LoginCheckerUtil {
		private IStorageOwnerAuthCtx ownerCtx;
        /// <summary>
        /// Each read returns a new instance, so callers share no cached owner context.
        /// </summary>
        public static LoginCheckerUtil Instance {
            get {
                var app = new LoginCheckerUtil();
                return app;
            }
        }

        public IUserAccount GetUser() {
            return this.SelectUserDialog();
        }

		private IUserAccount SelectUserDialog() {
			var vm = new AccountManagerVM();
			vm.Init();
            //お客様ID登録されているかのチェックをする
            if(!vm.ShowFirstTime()) {
                return null;
            }
            //誰もアカウントを誰も登録していない場合は、ダイアログでアカウント登録表示
            var count = vm.IDs.Count();
			// With no accounts, the user must create an admin account, and that account is
			// returned as the logged-in user.
			if(count == 0) {
                //ここでは、管理者として強制的に登録させる
                return vm.CreateAdminAccount();
            }

            var dialog = new LoginCheckDialog();
            dialog.DataContext = vm;
            dialog.ShowDialog();
            if(dialog.DialogResult != null && dialog.DialogResult == true) {
                return dialog.SelectedAccount;
            }

            return null;
		}

		/// <summary>
		/// Loaded once per instance and cached; a null result is loaded again on the next read.
		/// </summary>
		public IStorageOwnerAuthCtx OwnerCtx {
            get {
                if(ownerCtx == null) {
                    var vm = new AccountManagerVM();
                    ownerCtx = vm.LoadOwnerAuthCtx();
                }
                return ownerCtx;
            }
        }

        /// <summary>
        /// お客様IDのダイアログ表示
        /// </summary>
        /// <param name="isChange">DBを更新するか、表示のみか</param>
        public IStorageOwnerAuthCtx ShowOwnerCtx(bool isChange) {
            var vm = new AccountManagerVM();
            var ctx = vm.LoadOwnerAuthCtx();
            if(isChange) {
                //オーナ認証ファイル作成または変更
                var dialog = new OwnerCtxInputDialog();
                vm.OwnerAction = OwnerAuthAction.Save;
                dialog.DataContext = vm;
                dialog.ShowDialog();
                if(dialog.DialogResult != null && dialog.DialogResult == true) {
                    ctx = vm.LoadOwnerAuthCtx();
                }
            }
            try {
                // A null context makes OwnerName throw, and the catch turns that into a null
                // return, the same result an empty owner name gives.
                if(!string.IsNullOrEmpty(ctx.OwnerName)) {
                    return ctx;
                }
            } catch {}
            return null;
        }

        /// <summary>
        /// ownerアカウントを使ったログインチェック
        /// </summary>
        public bool OwnerLoginCheck() {
            var vm = new AccountManagerVM();
            return vm.OwnerLoginCheck();
        }
    }
}
