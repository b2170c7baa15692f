/*
 * Entry point that picks the file to check, builds and runs a ValidatorVM, and shows it in a modal
 * window. A session file, if given and not empty, overrides the file argument with the case
 * folder's Shinsei\index.rdf; if still no file exists, the user picks one in an open-file dialog.
 * The stored credentials, footer settings and owner window are passed to the view model and
 * window.
 */
using JalsaLia.Util.Logging;
using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace Legal.XDsigValidator
{
    public class ValidatorCtx
    {
        private static ILog Log = Logger.GetLog(typeof(ValidatorCtx));

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="userPassword"></param>
        public ValidatorCtx(string userID, string userPassword)
        {
            this.UserID=userID;
            this.UserPassword=userPassword;
            this.Owner=null;
        }

        /// <summary>
        /// 操作者のIDを設定、取得する。
        /// </summary>
        private string UserID { get; set; }

        /// <summary>
        /// 操作者のパスワードを設定、取得する。
        /// </summary>
        private string UserPassword { get; set; }

        public bool PrintFooter { get; set; }

        public string Footer { get; set; }

        /// <summary>
        /// 検証画面のオーナーウィンドウを設定、取得する。
        /// </summary>
        public Window Owner { get; set; }

        #region 検証に関すること

        /// <summary>
        /// 検証する。
        /// </summary>
        /// <param name="targetFileName">検証対象のファイル名</param>
        /// <param name="sessionFile">セッションファイル名</param>
        public void DoValidate(string targetFileName, string sessionFile)
        {
            var vm=CreateValidator(targetFileName, sessionFile);
            // Null means no file name was obtained, usually because the file dialog was cancelled;
            // then no window opens.
            if( null == vm ) return;
            // 確認
            UI.XDSigValidatorMainWindow win=new UI.XDSigValidatorMainWindow();
            win.DataContext=vm; // ViewModel
            if( null != this.Owner ) win.Owner = this.Owner;
            // Validate has already run inside CreateValidator, so the window opens with results
            // filled in.
            win.ShowDialog();
        }

        internal UI.ValidatorVM CreateValidator(string targetFileName, string sessionFile)
        {
            ValidateRequest req=null;

            if(!string.IsNullOrEmpty(sessionFile)
                && File.Exists(sessionFile) )
            {
                var session=new ValidateSession();
                session.Load(sessionFile);

                // Only the first request is used, and its folder replaces any file name the caller
                // passed.
                if(session.Requests.Count>0)
                {
                    req=session.Requests.First();
                    targetFileName=System.IO.Path.Combine(req.AnkenFolder, @"Shinsei\index.rdf");
                }
            }

            // ファイルの読み込み対象が未指定の場合、ダイアログを開く
            if(string.IsNullOrEmpty(targetFileName)
                || !File.Exists(targetFileName))
            {
                // Shown when the name is empty or the file is missing, which includes a session
                // path that does not exist on disk.
                OpenFileDialog ff=new OpenFileDialog();
                ff.DefaultExt=".xml";
                ff.Filter="XML Files (.xml)|*.xml|All Files (.*)|*.*"; 

                var flg=ff.ShowDialog();
                // Only a confirmed dialog (true) replaces the name; after cancel the earlier name
                // is kept, and if it is non-empty but missing it still goes on to Validate.
                if( flg.GetValueOrDefault() && flg!=null ) // flg==true  
                {
                    targetFileName=ff.FileName;
                }
            }
            if( string.IsNullOrEmpty( targetFileName ) ) return null;

            if(req==null)
                req=new ValidateRequest();

            // PrintFooter is always copied, but Footer only overrides when non-empty; otherwise
            // the request's getter builds it from the box and case numbers, for example "12-345
            // title".
            req.PrintFooter=this.PrintFooter;
            if(!string.IsNullOrEmpty(this.Footer))
            {
                req.Footer=this.Footer;
            }

            UI.ValidatorVM vm=new UI.ValidatorVM();
            vm.FileName=targetFileName;
            vm.Request=req;
            /*検証を行うには、操作者のIDとパスワードはそれぞれ指定してください。*/
            vm.UserID=this.UserID;
            vm.UserPassword=this.UserPassword;
            vm.Validate();// 検証
            return vm;
        }

        #endregion
    }
}
