/*
 * Loads an editor page from the edit context into a WebControl and runs the page's scripts to
 * check and save the input. Refresh builds the input HTML from Ctx and writes it to
 * convertEdit.html in the work folder. It then sets TemporaryPath to that file and raises a change
 * notification. Save first runs the page's writeRadioAndCheck script, then has SaveHiddenNodeValue
 * store the hidden field values. With isUpdate set, it also copies the top-level work-folder files
 * into the Lgl shinsei folder. enableClose runs Check without a message and then Save(true), and
 * the commands wrap these calls for binding.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using HtmlAgilityPack;
using Legal.UI.Controls;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
	/// <summary>
	/// 供託VMクラス。
	/// </summary>
	public class KyoutakuVM : VMBase, IShinseiVM
	{
		/// <summary>
		/// All script calls and hidden-value reads go through this control, so it must be the
		/// control showing the page that Refresh produced.
		/// </summary>
		private WebControl browser;
		private string workfile = String.Empty;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="browser"></param>
		public KyoutakuVM(WebControl browser, ShinseiEditCtx ctx)
		{
			this.browser = browser;
			this.Ctx = ctx;

			// The handler is given this view model, and it is created before the first Refresh
			// writes the page.
			this.HandlerHost = new KyoutakuHandler(this);

			// Refresh reads Ctx.WorkFolder, so Ctx has to be assigned before this call.
			this.Refresh();
		}

        /// <summary>
        /// エディットコンテキスト。
        /// </summary>
        public ShinseiEditCtx Ctx { get; set; }

		/// <summary>
		/// テンポラリファイルへのパス。
		/// </summary>
		public Uri TemporaryPath { get; set; }

		/// <summary>
		/// オブジェクトハンドラ。
		/// </summary>
		public IObjHandler HandlerHost { get; set; }

		/// <summary>
        /// 当期所名プロパティ。
		/// </summary>
		public string ToukishoMei { get; set; }

        /// <summary>
        /// 当期所コードプロパティ。
        /// </summary>
        public string ToukishoCode { get; set; }

        /// <summary>
        /// スクリプトを実行する。
        /// </summary>
        /// <param name="scriptName"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public object InvokeScript(string scriptName, object[] args)
        {
            // The result is passed back unchanged, and Check accepts only a boxed Int32 from it.
            return this.browser.InvokeScript(scriptName, args);
        }

        /// <summary>
        /// 再起動用コマンド。
        /// </summary>
        public void Refresh()
        {
            try
            {
                // The file name is fixed, so each refresh overwrites the page written by the
                // previous one.
                workfile = System.IO.Path.Combine(
                    this.Ctx.WorkFolder,
                    @"convertEdit.html");

                HtmlDocument doc = ShinseiEditorUtility.Instance.CreateInputHtml(this.Ctx);
                doc.Save(workfile);

                string buf = string.Empty;
                using (TextReader rd = new StreamReader(workfile))
                {
                    buf = rd.ReadToEnd();
                    // string.Replace is ordinal and case-sensitive, so only the exact spelling
                    // "xmlvalue" becomes "xmlValue". For example, "XMLVALUE" stays as it is.
                    buf = buf.Replace(@"xmlvalue", @"xmlValue");
                }
                // The file is rewritten only when text was read. An empty saved file is left as
                // HtmlAgilityPack wrote it.
                if (!string.IsNullOrEmpty(buf))
                {
                    using (TextWriter wr = new StreamWriter(workfile))
                    {
                        wr.Write(buf);
                    }
                }
                TemporaryPath = new Uri(workfile);
                // The name passed here must match the property name, or bindings to TemporaryPath
                // will not update.
                OnPropertyChanged(@"TemporaryPath");
            }
            catch
            {
            }
        }

        #region 再起動用コマンド。
        private ICommand _refreshCmd;
        public ICommand RefreshCmd
        {
            get
            {
                if (_refreshCmd == null)
                {
                    // The command is created on first access, and the same instance is returned
                    // afterwards.
                    _refreshCmd = new RelayCommand(OnRefresh);
                }
                return _refreshCmd;
            }
        }
        private void OnRefresh(object parameter)
        {
            this.Refresh();
        }
        #endregion 再起動用コマンド。

		#region チェック用コマンド。
		public bool Check()
		{
			return this.Check(true);
		}

		public bool Check(bool isShowCompleteMessage)
		{
			object obj = this.InvokeScript(@"validate", null);
			// A null result or a value of any type other than Int32 falls through to false, and no
			// message is shown.
			if (obj != null && obj.GetType() == typeof(Int32))
			{
				// Only zero counts as passed. Any other Int32, such as 3, returns false silently.
				if ((Int32)obj == 0)
				{
					if (isShowCompleteMessage)
					{
						new TopMostMessageBox
						{
							Title = @"データチェック",
							Message = @"チェックが完了しました。",
							IsOkOnly = true
						}.ShowDialog();
					}
					return true;
				}
			}
			return false;
		}

        private ICommand _checkCmd;
        public ICommand CheckCmd
        {
            get
            {
                if (_checkCmd == null)
                {
                    _checkCmd = new RelayCommand(OnCheck);
                }
                return _checkCmd;
            }
        }

        private void OnCheck(object parameter)
        {
            // Save(false) copies the current control values into the hidden fields without copying
            // files, so that validate sees the latest input.
            this.Save(false);
            this.Check();
        }
		#endregion チェック用コマンド。

		#region 保存

		public void Save(bool isUpdate)
		{
            // コントロールに入力された値をhiddenに反映する。
            this.InvokeScript(@"writeRadioAndCheck", null);
            // This has to run after writeRadioAndCheck. Otherwise the stored hidden values would
            // not include the latest radio and checkbox state.
            ShinseiEditorUtility.Instance.SaveHiddenNodeValue(this.browser, Ctx);

			if (isUpdate)
			{
				try
				{
					string workupdPath = Ctx.WorkFolder;
					string lgl_updPath = Ctx.LglShinseiFolder ;

					// GetFiles lists only top-level files, so subfolders are not copied. The list
					// includes convertEdit.html written by Refresh.
					foreach (string orgUpdFile in Directory.GetFiles(workupdPath))
					{
						string updFileName = Path.GetFileName(orgUpdFile);

						string work_updPath = Path.Combine(workupdPath, updFileName);
						string lgl_lShinseiUpdPath = Path.Combine(lgl_updPath, updFileName);

						// File.Copy without overwrite throws if the target exists, so any existing
						// file is deleted first.
						if (File.Exists(lgl_lShinseiUpdPath))
						{
                            File.Delete(lgl_lShinseiUpdPath);
						}
						File.Copy(work_updPath, lgl_lShinseiUpdPath);
					}
				}
				catch (Exception ex)
				{
                    // The first failure ends the loop, and files already copied stay in the target
                    // folder.
                    System.Windows.MessageBox.Show(@"保存中にエラーが発生しました" + "\n" + ex.Message);
				}
			}
		}

		private void MakeBackup(string dir, string file)
		{
			string orgFilePath = Path.Combine(dir, file);
			string backupFile = @"_" + file;

			if (File.Exists(orgFilePath))
			{
				String backupFilePath;
				while (true)
				{
					backupFilePath = Path.Combine(dir, backupFile);
					if (!File.Exists(backupFilePath))
					{
						break;
					}
					else
					{
						backupFile = @"_" + backupFile;
					}
				}
				File.Copy(orgFilePath, backupFilePath);
			}

			File.Delete(orgFilePath);
		}

        private ICommand _saveCmd;
        public ICommand SaveCmd
        {
            get
            {
                if (_saveCmd == null)
                {
                    _saveCmd = new RelayCommand(OnSave);
                }
                return _saveCmd;
            }
        }

        private void OnSave(object parameter)
        {
            this.Save(true);
        }
		#endregion
        #region エディタを閉じる
        /// <summary>
        /// 申請エディタを閉じる処理。
        /// チェック処理 -> 保存処理 -> 正常終了
        /// </summary>
        /// <returns>処理結果　正常終了:true,警告または異常終了：false</returns>
        public bool enableClose()
        {
            // If the check fails, the method returns false at once and nothing is saved or copied.
            if (!this.Check(false))
            {
                return false;
            }

            // 保存
            this.Save(true);
            // true is returned after Save, which catches and reports its own copy errors rather
            // than passing them to this method.
            return true;         
        }
        #endregion
	}
}
