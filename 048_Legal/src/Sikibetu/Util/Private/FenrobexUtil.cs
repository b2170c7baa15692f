/*
 * Runs each cryptographic operation on identification data in a separate process. The request goes
 * into a uniquely named work file, FenrobexApiExecutor.exe is started with the action name and
 * that file's path, and the response is read back from the same file after the process exits.
 * Decrypt, Encrypt, GenerateKeyPair and DecryptBarcodeJoho all follow the same order: GetWorkFile,
 * SaveFile, RunFenrobexApiExecutor, LoadFile, and then deletion of the work file in finally. A
 * response Status of 0 means success. Any other status, or any exception, gives an empty string or
 * null, and every method except GenerateKeyPair also returns the reason through errMsg.
 */
namespace Legal.Sikibetu.Util.Private
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using Legal.Fenrobex.Tokinet.TokiShikibetsuJoho;

    /// <summary>
    /// 
    /// </summary>
    internal class FenrobexUtil
    {
        /// <summary>
        /// 
        /// </summary>
        public class KeyPair
        {
            /// <summary>
            /// Only GenerateKeyPair fills these, copying both key strings from a successful
            /// response as the executor returned them.
            /// </summary>
            public string PublicKey
            {
                get;
                set;
            }

            public string PrivateKey
            {
                get;
                set;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private static FenrobexUtil _Instance = null;

        /// <summary>
        /// 
        /// </summary>
        public static FenrobexUtil Instance
        {
            get
            {
                // The instance is created on first read and then reused. The class has no other
                // fields, so every caller shares the same stateless object.
                if (_Instance == null)
                {
                    _Instance = new FenrobexUtil();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="privatekey"></param>
        /// <param name="passphrase"></param>
        /// <param name="encryptedtokishikibetsujoho"></param>
        /// <returns></returns>
        public string DecryptTokiShikibetsuJoho(string privatekey, string passphrase, string encryptedtokishikibetsujoho)
        {
            // Wraps Decrypt for interactive callers. A failure is shown in a message box here, and
            // the caller only sees an empty string.
            string errMsg = string.Empty;
            string work = this.Decrypt(privatekey, passphrase, encryptedtokishikibetsujoho, ref errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                MessageBox.Show(errMsg);
            }

            return work;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="privatekey"></param>
        /// <param name="passphrase"></param>
        /// <param name="encryptedtokishikibetsujoho"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string DecryptTokiShikibetsuJoho2(string privatekey, string passphrase, string encryptedtokishikibetsujoho, ref string errMsg)
        {
            // Gives the same result as Decrypt and shows nothing, so a caller trying several keys
            // can decide itself whether and when to show errMsg.
            return this.Decrypt(privatekey, passphrase, encryptedtokishikibetsujoho, ref errMsg);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="privatekey"></param>
        /// <param name="passphrase"></param>
        /// <param name="encryptedtokishikibetsujoho"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string Decrypt(string privatekey, string passphrase, string encryptedtokishikibetsujoho, ref string errMsg)
        {
            // errMsg is cleared first, so it is empty after a success and holds only this call's
            // reason after a failure.
            errMsg = string.Empty;

            DecryptCtx ctx = new DecryptCtx();

            try
            {
                ctx.Request.PrivateKey = privatekey;
                ctx.Request.Passphrase = passphrase;
                ctx.Request.EncryptedTokiShikibetsuJoho = encryptedtokishikibetsujoho;

                // The work file is named before anything is written, so finally can remove it even
                // when SaveFile or the executor fails partway through.
                ctx.FileName = GetWorkFile();
                ctx.SaveFile();

                // Blocks until the executor exits. Success is then judged only from the Status
                // that LoadFile reads back, not from the process.
                this.RunFenrobexApiExecutor("Decrypt", ctx.FileName);

                ctx.LoadFile();
                // Status 0 returns the result at once. Any other value copies the executor's
                // ErrorMessage into errMsg and falls through to the empty-string return.
                if (ctx.Response.Status == 0)
                {
                    return ctx.Response.Result;
                }
                else
                {
                    errMsg = ctx.Response.ErrorMessage;
                }
            }
            catch (System.Exception ex)
            {
                errMsg = ex.Message;
            }
            finally
            {
                // FileName may never have been assigned if GetWorkFile threw, and the file may not
                // exist if SaveFile failed, so both are checked before the delete. This cleanup
                // runs on success too, after the return value is taken.
                if (!string.IsNullOrEmpty(ctx.FileName))
                {
                    if (File.Exists(ctx.FileName))
                    {
                        File.Delete(ctx.FileName);
                    }
                }
            }

            // Reached after a nonzero status or an exception. An empty string is therefore the
            // failure signal, which KinkoUtil tests with IsNullOrEmpty.
            return string.Empty;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sikibetu"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string Encrypt(string sikibetu, ref string errMsg)
        {
            errMsg = string.Empty;

            EncryptCtx ctx = new EncryptCtx();

            try
            {
                // Same round trip as Decrypt, except that the request carries only the plain
                // identification text and needs no key or passphrase.
                ctx.Request.TokiShikibetsuJoho = sikibetu;

                ctx.FileName = GetWorkFile();
                ctx.SaveFile();

                this.RunFenrobexApiExecutor("Encrypt", ctx.FileName);

                ctx.LoadFile();
                if (ctx.Response.Status == 0)
                {
                    return ctx.Response.Result;
                }
                else
                {
                    errMsg = ctx.Response.ErrorMessage;
                }
            }
            catch (System.Exception ex)
            {
                errMsg = ex.Message;
            }
            finally
            {
                if (!string.IsNullOrEmpty(ctx.FileName))
                {
                    if (File.Exists(ctx.FileName))
                    {
                        File.Delete(ctx.FileName);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="passphrase"></param>
        /// <returns></returns>
        public KeyPair GenerateKeyPair(string passphrase)
        {
            // There is no errMsg here: a nonzero status or any exception is dropped, and the
            // caller only gets null.
            GenerateKeyPairCtx ctx = new GenerateKeyPairCtx();

            try
            {
                ctx.Request.Passphrase = passphrase;

                ctx.FileName = GetWorkFile();
                ctx.SaveFile();

                this.RunFenrobexApiExecutor("GenerateKeyPair", ctx.FileName);

                ctx.LoadFile();
                if (ctx.Response.Status == 0)
                {
                    KeyPair work = new KeyPair();
                    work.PrivateKey = ctx.Response.PrivateKey;
                    work.PublicKey = ctx.Response.PublicKey;

                    return work;
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (!string.IsNullOrEmpty(ctx.FileName))
                {
                    if (File.Exists(ctx.FileName))
                    {
                        File.Delete(ctx.FileName);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 識別情報ファイル(バーコード)を復号する
        /// </summary>
        /// <param name="privateKey">秘密鍵</param>
        /// <param name="passphrase">識別情報内OCRイメージを暗号化している時に使用したバスプレース。</param>
        /// <param name="encryptedBarcodeJoho">暗号化された識別情報</param>
        /// <param name="errMsg">エラーメッセージ</param>
        /// <returns>パスフレーズが正しくなかった時などは null が返却される。</returns>
        public byte[] DecryptBarcodeJoho(string privateKey, string passphrase, string encryptedBarcodeJoho, ref string errMsg)
        {
            // Same round trip as Decrypt, but the result is the response's byte array, and every
            // failure is signalled by null rather than by an empty string.
            errMsg = string.Empty;

            DecryptBarcodeJohoCtx ctx = new DecryptBarcodeJohoCtx();

            try
            {
                ctx.Request.PrivateKey = privateKey;
                ctx.Request.Passphrase = passphrase;
                ctx.Request.EncryptedBarcodeJoho = encryptedBarcodeJoho;

                ctx.FileName = GetWorkFile();
                ctx.SaveFile();

                this.RunFenrobexApiExecutor("DecryptBarcodeJoho", ctx.FileName);

                ctx.LoadFile();
                if (ctx.Response.Status == 0)
                {
                    return ctx.Response.ResultByte;
                }
                else
                {
                    errMsg = ctx.Response.ErrorMessage;
                }
            }
            catch (System.Exception ex)
            {
                errMsg = ex.Message;
            }
            finally
            {
                if (!string.IsNullOrEmpty(ctx.FileName))
                {
                    if (File.Exists(ctx.FileName))
                    {
                        File.Delete(ctx.FileName);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private static string GetWorkFile()
        {
            // Requests live under the user's temp folder in Legal\FenrobexApi, which is created on
            // first use.
            string temppath = Path.Combine(Path.GetTempPath(), @"Legal\FenrobexApi");
            if (!Directory.Exists(temppath))
            {
                Directory.CreateDirectory(temppath);
            }

            // Each call gives a new name, a 32-digit hex GUID with no extension, so concurrent
            // operations do not share a work file.
            return System.IO.Path.Combine(temppath, System.Guid.NewGuid().ToString("N"));
        }

        private int RunFenrobexApiExecutor(string action, string file)
        {
            // The executor is looked up in the folder this assembly was loaded from, not in the
            // current directory.
            Assembly assembly = Assembly.GetExecutingAssembly();

            string executor = Path.Combine(Path.GetDirectoryName(assembly.Location), "FenrobexApiExecutor.exe");
            // The file path is quoted so spaces in the temp path survive, for example
            // /Action=Decrypt /File="...\Legal\FenrobexApi\<32 hex digits>".
            string arguments = @"/Action=" + action + " /File=" + @"""" + file + @"""";
            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(executor, arguments))
            {
                // 待機
                process.WaitForExit();

                // The exit code is returned, but the methods above decide success only from the
                // response file.
                return process.ExitCode;
            }
        }
    }
}
