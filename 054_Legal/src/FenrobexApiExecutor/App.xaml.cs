/*
 * Runs one command-line job and then ends the WPF application with an exit code. At startup the
 * arguments are stored, and the values of "/File" and "/Action" are read from them. The action
 * text is parsed into FenrobexApiType, which selects one handler class. That handler is built with
 * the file path and its DoAction is run. The process exits with 0 when the job finishes and with
 * -1 if any exception is thrown.
 */
using System;
using System.Windows;

using Legal.Fenrobex.Tokinet.TokiShikibetsuJoho;

namespace FenrobexApiExecutor
{
    public partial class App : Application
    {
        #region プライベート変数

        private string[] _appStartupArgs;            // 起動引数（コマンド引数）

        #endregion
        //------------------------------------------------------------------
        #region イベントハンドラ
        
        // 起動イベント
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string[] args = e.Args;
            if (args == null || args.Length < 1)
            {
                // An empty array lets the foreach in GetAppStartupArgValue run without a null
                // check when no arguments are given.
                _appStartupArgs = new string[0];
            }
            else
            {
                _appStartupArgs = args;
            }

            try
            {
                // A missing "/File" yields an empty string, which is passed on to the handler
                // unchanged.
                string filePath = this.GetAppStartupArgValue("/File");

                string action = this.GetAppStartupArgValue("/Action");
                // Enum.Parse is case-sensitive here and throws on an empty or unknown name, so a
                // missing "/Action" ends in the catch with exit code -1.
                FenrobexApiType target = (FenrobexApiType)Enum.Parse(typeof(FenrobexApiType), action);
                switch (target)
                {
                    case FenrobexApiType.DecryptBarcodeJoho:
                        DecryptBarcodeJoho decryptBarcodeJoho = new DecryptBarcodeJoho(filePath);
                        decryptBarcodeJoho.DoAction();
                        break;

                    case FenrobexApiType.Decrypt:
                        Decrypt decrypt = new Decrypt(filePath);
                        decrypt.DoAction();
                        break;

                    case FenrobexApiType.Encrypt:
                        Encrypt encrypt = new Encrypt(filePath);
                        encrypt.DoAction();
                        break;

                    case FenrobexApiType.GenerateKeyPair:
                        GenerateKeyPair generateKeyPair = new GenerateKeyPair(filePath);
                        generateKeyPair.DoAction();
                        break;

                    // A numeric action outside the listed members runs nothing but still exits
                    // with 0.
                    default:
                        break;
                }

                this.Shutdown(0);
            }
            catch (Exception)
            {
                // エラー時は-1を返す
                this.Shutdown(-1);
            }
        }

        #endregion
        //------------------------------------------------------------------
        #region プロパティX

        // 起動引数（コマンド引数）
        private string[] AppStartupArgs
        {
            get { return _appStartupArgs; }
        }

        #endregion
        //------------------------------------------------------------------
        #region IF_YL001000

        // 起動引数の値を取得
        private string GetAppStartupArgValue(string paramName)
        {
            // Matching is by prefix, ignoring case, and the first qualifying argument wins. For
            // example, "/action=Encrypt" gives "Encrypt".
            foreach (string indivStr in this._appStartupArgs)
            {
                if (indivStr != null && indivStr.StartsWith(paramName, StringComparison.OrdinalIgnoreCase))
                {
                    int index = indivStr.IndexOf('=');
                    // The '=' must come after at least one character. An argument without '=' is
                    // skipped, and the search goes on to the next one.
                    if (index > 0)
                    {
                        try
                        {
                            return indivStr.Substring(index + 1);
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }
            // When no argument matches, an empty string is returned rather than null.
            return string.Empty;
        }
        #endregion
    }
}
