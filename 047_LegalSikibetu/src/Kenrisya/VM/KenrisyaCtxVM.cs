/*
 * View model for the rights-holder editor. It binds address and name straight through to a
 * TSJKenrisyaRequestCtx and gates key generation on two matching eight-character passphrases.
 * After the key pair is created, a flag locks the passphrase and key inputs and unlocks the two
 * "create" commands. Both create commands validate the context, run Exec and record the result
 * with SetKinkoInfo before closing the window. The signing variant first asks for a signature and
 * removes the generated files if signing is cancelled.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using Legal.Sikibetu.Kenrisya.Model;
using Legal.Sikibetu.Teikyou;
using Legal.Sikibetu.Teikyou.UI;

namespace Legal.Sikibetu.Kenrisya.VM
{
	/// <summary>
	/// 権利者暗号化代理申請情報 ViewModel
	/// </summary>
	public class KenrisyaCtxVM : VMBase
	{
		private Window _AppWindow;
		private TSJKenrisyaRequestCtx _ctx;

		/// <summary>
		/// ctor
		/// </summary>
		public KenrisyaCtxVM(Window dlg, TSJKenrisyaRequestCtx ctx)
		{
			_AppWindow = dlg;
            _ctx = ctx;
            // Puts State at its not-yet-generated text; CreateKeyPairExecuted later replaces it
            // with the done text.
            Init();
		}

		private void Init()
		{
			_State = "未生成";
		}

		/// <summary>
		/// 権利者住所
		/// </summary>
		public string KenrisyaJuusyo
		{
			// No backing field: reads and writes go straight to the request context, which must
			// not be null.
			get { return _ctx.KenrisyaJuusyo; }
			set { _ctx.KenrisyaJuusyo = value; }
		}

		/// <summary>
		/// 権利者氏名
		/// </summary>
		public string KenrisyaSimei
		{
			get { return _ctx.KenrisyaSimei; }
			set { _ctx.KenrisyaSimei = value; }
		}

		private string _State = string.Empty;
		/// <summary>
		/// 状態（未生成～作成済）
		/// </summary>
		public string State
		{
			get { return _State; }
		}

		private bool _IsEditablePassPhrase = true;
		/// <summary>
		/// 編集可否パスフレーズ入力
		/// </summary>
		public bool IsEditablePassPhrase
		{
			get { return _IsEditablePassPhrase; }
		}

		/// <summary>
		/// 鍵作成ボタンの表示可否（パスフレーズ入力後に作成可能とする）
		/// </summary>
		public bool IsCreateKey
		{
			// Computed on every read. The two passphrase setters raise change notices for this
			// name so the binding re-evaluates it.
			get { return CheckPassphrase(); }
		}

		private string _InputStr1 = string.Empty;
		/// <summary>
		/// パスフレーズ入力1回目
		/// </summary>
		public string InputStr1
		{
			get { return _InputStr1; }
			set
			{
				_InputStr1 = value;
				OnPropertyChanged("IsCreateKey");
			}
		}

		private string _InputStr2 = string.Empty;
		/// <summary>
		/// パスフレーズ入力2回目
		/// </summary>
		public string InputStr2
		{
			get { return _InputStr2; }
			set
			{
				_InputStr2 = value;
				OnPropertyChanged("IsCreateKey");
			}
		}
		/// <summary>
		/// True only when both inputs are non-empty, both are exactly eight characters long and
		/// they compare equal. For example, "abcd1234" twice gives true, while "abcd1234" and
		/// "abcd123" give false at the length check.
		/// </summary>
		private bool CheckPassphrase()
		{
			if ((string.IsNullOrEmpty(_InputStr1)) ||
				(string.IsNullOrEmpty(_InputStr2)))
				return false;

			if ((_InputStr1.Length != 8) || (_InputStr2.Length != 8))
				return false;

			if (string.Compare(_InputStr1, _InputStr2) == 0)
				return true;

			return false;
		}
		/// <summary>
		/// 編集可否暗号化鍵生成
		/// </summary>
		public bool IsEditableCreateKP
		{
			// Starts true and turns false only in CreateKeyPairExecuted. While it is true, both
			// create commands refuse to run.
			get { return _IsEditableCreateKP; }
		}
        #region コマンド
        #region 作成しないで閉じるコマンド
        private RelayCommand _CancelCloseCommand;
        /// <summary>
        /// 作成しないで閉じるコマンドの取得
        /// </summary>
        public ICommand CancelCloseCommand
        {
            get
            {
                // Each command is created on first access and cached, so bindings always get the
                // same instance.
                if (_CancelCloseCommand == null)
                    _CancelCloseCommand = new RelayCommand(this.CancelCloseExecuted);
                return _CancelCloseCommand;
            }
        }
        private void CancelCloseExecuted(object sender)
        {
			if (_AppWindow != null)
				_AppWindow.Close();
        }
        #endregion
        #region 作成して閉じるコマンド
        private RelayCommand _SakuseiCloseCommand;
        /// <summary>
        /// 作成して閉じるコマンドの取得
        /// </summary>
        public ICommand SakuseiCloseCommand
        {
            get
            {
                if (_SakuseiCloseCommand == null)
                    _SakuseiCloseCommand = new RelayCommand(this.SakuseiCloseExecuted);
                return _SakuseiCloseCommand;
            }
        }
        private void SakuseiCloseExecuted(object sender)
        {
			// A true flag means no key pair exists yet, so nothing is validated or written.
			if (_IsEditableCreateKP == true)
			{
				MessageBox.Show("暗号化鍵が生成されていません。", "作成確認",
					MessageBoxButton.OK, MessageBoxImage.Information);
				return;
			}

            if (_ctx != null)
            {
                // When validation fails, the window stays open and ValidateErrorStr is shown, so
                // the user can correct the input.
                if (_ctx.Validate() == false)
                {
                    MessageBox.Show("作成するためのデータが正しくありません。\n\n" + _ctx.ValidateErrorStr);
                    return;
                }

                _ctx.Exec();
                // Runs only after a successful Exec. If _ctx is null, the window simply closes.
                _ctx.SetKinkoInfo();
            }

			if (_AppWindow != null)
				_AppWindow.Close();
        }
        #endregion
        #region 署名して閉じるコマンド
        private RelayCommand _SakuseiSignCommand;
        /// <summary>
        /// 署名して閉じるコマンドの取得
        /// </summary>
        public ICommand SakuseiSignCommand
        {
            get
            {
                if (_SakuseiSignCommand == null)
                    _SakuseiSignCommand = new RelayCommand(this.SakuseiSignExecuted);
                return _SakuseiSignCommand;
            }
        }
        private void SakuseiSignExecuted(object sender)
        {
			if (_IsEditableCreateKP == true)
			{
				MessageBox.Show("暗号化鍵が生成されていません。", "作成確認",
					MessageBoxButton.OK, MessageBoxImage.Information);
				return;
			}

            if (_ctx != null)
            {
                if (_ctx.Validate() == false)
                {
                    MessageBox.Show("作成するためのデータが正しくありません。\n\n" + _ctx.ValidateErrorStr);
                    return;
                }

                _ctx.Exec();

                // Only the claim-form file is handed to the signature dialog for signing.
                SigWindow win = new SigWindow();
				win.FilePathList.Add(_ctx.AnnexClaimformFilePath);
				win.ShowDialog();
				// DialogResult is a nullable bool, so only an explicit false counts as
				// cancellation. A null result goes on to SetKinkoInfo and closes the window.
				if (win.DialogResult == false)
				{
					// Cancelling deletes both files that Exec produced and leaves the window open,
					// so the user can run create again.
					if (File.Exists(_ctx.AnnexClaimformFilePath))
						File.Delete(_ctx.AnnexClaimformFilePath);
					if (File.Exists(_ctx.AnnexRightSpecificFilePath))
						File.Delete(_ctx.AnnexRightSpecificFilePath);

					return;
				}
				_ctx.SetKinkoInfo();
			}

			if (_AppWindow != null)
				_AppWindow.Close();
        }
        #endregion
        #region 鍵ペア作成コマンド
        private RelayCommand _CreateKeyPairCommand;
		private bool _IsEditableCreateKP = true;
        /// <summary>
        /// 鍵ペア作成コマンドの取得
        /// </summary>
        public ICommand CreateKeyPairCommand
        {
            get
            {
                if (_CreateKeyPairCommand == null)
                    _CreateKeyPairCommand = new RelayCommand(this.CreateKeyPairExecuted);
                return _CreateKeyPairCommand;
            }
        }
        private void CreateKeyPairExecuted(object sender)
        {
			// Runs the same check as IsCreateKey, because the command can be invoked even when the
			// button state is stale.
			if (CheckPassphrase() == true)
			{
				_IsEditableCreateKP = false;
				_IsEditablePassPhrase = false;
				_State = "作成済";
				// The first passphrase is used; CheckPassphrase has already shown that it matches
				// the second.
				_ctx.GetTodokedeData().GenerateKeyPair(_InputStr1);

				// The notices follow the field changes so that bound controls read the new values
				// and lock the inputs.
				OnPropertyChanged("IsEditableCreateKP");
				OnPropertyChanged("IsEditablePassPhrase");
				OnPropertyChanged("State");
				MessageBox.Show("暗号化鍵を生成しました。");				
			}
			else
				MessageBox.Show("入力された値が一致しません。再度入力してください。");

        }
        #endregion

        #endregion
    }
}
