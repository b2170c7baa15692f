/*
 * Handles a barcode decryption request in three steps: load the context file named in the
 * constructor, call TokiShikibetsuJohoUtil.DecryptBarcodeJoho, and save the request and response
 * back to that file. The decrypted bytes are assigned to ResultByte, which keeps them as Base64
 * text in Result so they can be written as XML.
 */
using System;
using Fenrobex.Tokinet.Common.TokiShikibetsuJoho;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    class DecryptBarcodeJoho
    {
        DecryptBarcodeJohoCtx _ctx;
        public DecryptBarcodeJoho(string fileName)
        {
            _ctx = new DecryptBarcodeJohoCtx();
            _ctx.FileName = fileName;
        }

        public DecryptBarcodeJohoCtx Ctx { get { return _ctx; } }

        public void DoAction()
        {
            try
            {
                // A failed load writes a -1 response over the input file and returns without
                // calling the decryptor.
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
                Ctx.Response.ResultByte = TokiShikibetsuJohoUtil.DecryptBarcodeJoho(
                    Ctx.Request.PrivateKey,
                    Ctx.Request.Passphrase,
                    Ctx.Request.EncryptedBarcodeJoho);
                // Status becomes 0 only after the call returns and ResultByte is set. Any
                // exception skips this line, and its catch sets -1 instead.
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
            Ctx.SaveFile();
        }
    }
}
