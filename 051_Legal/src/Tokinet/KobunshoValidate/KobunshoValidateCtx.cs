/*
 * Validates the official documents in one folder and shows the outcome in a dialog. Run uses
 * TargetFolder when it is set and otherwise asks for a folder. It then validates with the stored
 * user ID and password and reports failures in a message box with ExitCode -1. On success it opens
 * KobunshoValivatorDialog over a KobunshoValidatorVM, owned by Owner when one is given.
 */
using JalsaLia.Util.IO;
using JalsaLia.Util.Logging;
using Legal.Tokinet.Exchanger;
using Legal.Tokinet.KobunshoValidate;
using System;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Legal.Tokinet.KobunshoValidate
{
    /// <summary>
    /// 公文書検証実行クラス
    /// </summary>
    public class KobunshoValidateCtx
    {
        /// <summary>
        /// EXIT_CODE保存
        /// </summary>
        private int _exitCode;

        private string _userid = string.Empty;
        private string _password = string.Empty;


        public KobunshoValidateCtx(string userid, string password)
        {
            _userid = userid;
            _password = password;
            this.Owner = null;
        }


        public string TargetFolder
        {
            get;
            set;
        }

        public System.Windows.Window Owner
        {
            get;
            set;
        }


        /// <summary>
        /// コマンド実行
        /// </summary>
        public void Run()
        {
            // Cancelling the folder dialog returns without touching _exitCode, so ExitCode stays
            // 0, the same as after a successful run.
            if(string.IsNullOrEmpty(TargetFolder))
            {
                var fbd = new FolderBrowserDialog();
                fbd.Description = "法務省から発行された公文書に付与されている電子署名及び電子証明書を検証します。\r\n公文書が保存されているフォルダを選択してください。";
                fbd.ShowNewFolderButton = false;
                if(fbd.ShowDialog() != DialogResult.OK)
                    return;
                TargetFolder = fbd.SelectedPath;
            }

            // The validator is disposed only after the modal dialog closes, so the view model can
            // read its results while the dialog is open.
            using (var v = new KobunshoValidator(TargetFolder, this._userid, this._password))
            {
                try
                {
                    v.Validate();
                    // A folder that yields no certificates is treated as a failure with exit code
                    // -1, the same as an exception.
                    if (v.Certs.Count == 0)
                    {
                        System.Windows.MessageBox.Show("公文書を解析できません", "公文書検証");
                        _exitCode = -1;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "公文書検証");
                    _exitCode = -1;
                    return;
                }

                var vm = new KobunshoValidatorVM(v);
                var dialog = new KobunshoValivatorDialog();
                dialog.DataContext = vm;

                // With no Owner the dialog opens unowned.
                if (Owner != null)
                    dialog.Owner = Owner;

                dialog.ShowDialog();
                
            }
        }

        public int ExitCode
        {
            get {return _exitCode;}
        }
    }
}
