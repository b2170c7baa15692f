/*
 * Validates the signatures of received cases. DoValidate creates a fresh work folder and lets
 * ExportAnkenAnalyzer.Analyze fill and read it. It then either validates a single case directly or
 * shows a list window to pick one. The work folder is deleted afterwards in every outcome,
 * including a null result or an exception.
 */
using JalsaLia.Util.IO;
using FilePath = Legal.Guardian.AppUpdate.Net.FilePath;
using JalsaLia.Util.Logging;
using Legal.Tokinet.Exchanger;
using Legal.XDsigValidator.UI;
using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace Legal.XDsigValidator
{
    /// <summary>
    /// 共通式からの受信案件の検証
    /// </summary>
    public class ExportedAnkenValidator
    {
        public ExportedAnkenValidator(string userID, string userPassword)
        {
            UserID = userID;
            UserPassword = userPassword;
        }

        private string UserID { get; set; }
        private string UserPassword { get; set; }


        /// <summary>
        /// 検証処理を実行
        /// </summary>
        public void DoValidate(Window owner)
        {
            string tempDir = CreateWorkDir();
            try
            {
                var result = ExportAnkenAnalyzer.Analyze(tempDir);
                if (result == null)
                    return;

                var vm = new ExportAnkenListVM(result, UserID, UserPassword);
                // With exactly one case, the command runs directly; the newly created default view
                // has that case as its current item, so it is the one validated.
                if (result.Ankens.Count() == 1)
                {
                    vm.ValidateCmd.Execute(owner);
                }
                else
                {
                    var window = new ExportAnkenListWindow();
                    window.DataContext = vm;
                    window.Owner = owner;
                    window.ShowDialog();
                }
            }
            finally
            {
                // Runs only after any modal window has closed, since ShowDialog blocks until then.
                var fi = new FilePath(tempDir);
                fi.DeleteDirs();
            }
        }

        /// <summary>
        /// 一時フォルダ配下に作業用のサブフォルダを作成する
        /// </summary>
        /// <returns>作成したフォルダのパス</returns>
        private string CreateWorkDir()
        {
            string rootDir = Path.Combine(FilePath.WinTempDir, "Legal\\AValid");
            // Format "N" gives 32 hex digits without dashes, so each call works in its own folder
            // under Legal\AValid.
            string tempFolderName = Guid.NewGuid().ToString("N");
            string tempPath = Path.Combine(rootDir, tempFolderName);
            Directory.CreateDirectory(tempPath);
            return tempPath;
        }

        private static ILog Log = Logger.GetLog(typeof(ExportedAnkenValidator));
    }
}
