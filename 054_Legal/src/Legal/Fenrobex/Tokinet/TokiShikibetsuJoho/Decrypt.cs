/*
 * Runs one decryption request through a context file. DoAction loads the request from FileName and
 * decrypts it with TokiShikibetsuJohoUtil.Decrypt. It then writes the request plus a
 * Status/Result/ErrorMessage response back to the same path. Status is 0 on success and -1 on any
 * failure, and the exception type picks the message.
 */
using System;
using Fenrobex.Tokinet.Common.TokiShikibetsuJoho;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    class Decrypt
    {
        DecryptCtx _ctx;
        public Decrypt(string fileName)
        {
            _ctx = new DecryptCtx();
            _ctx.FileName = fileName;
        }

        public DecryptCtx Ctx { get { return _ctx; } }

        public void DoAction()
        {
            try
            {
                // When loading fails, nothing has been read yet, so the saved file replaces the
                // input with empty request elements and the load-failure message.
                Ctx.LoadFile();
            }
            catch (Exception)
            {
                Ctx.Response.Status = -1;
                Ctx.Response.ErrorMessage = "ファイルロード失敗";
                Ctx.SaveFile();
                return;
            }
            try
            {
                Ctx.Response.Result = TokiShikibetsuJohoUtil.Decrypt(
                    Ctx.Request.PrivateKey,
                    Ctx.Request.Passphrase,
                    Ctx.Request.EncryptedTokiShikibetsuJoho);
                Ctx.Response.Status = 0;
            }
            catch (DecryptedTokiShikibetsuJohoException)
            {
                Ctx.Response.Status = -1;
                Ctx.Response.ErrorMessage = "秘密鍵を復号化中にエラーが発生しました（パスフレーズ誤りなど）";
            }
            catch (DecryptedPrivateKeyException)
            {
                Ctx.Response.Status = -1;
                Ctx.Response.ErrorMessage = "登記識別情報を復号化中にエラーが発生しました（秘密鍵誤りなど）";
            }
            catch (Exception e)
            {
                Ctx.Response.Status = -1;
                Ctx.Response.ErrorMessage = e.Message;
            }
            // SaveFile runs on every path that gets past loading, and an exception it throws is
            // not caught.
            Ctx.SaveFile();
        }
    }
}
