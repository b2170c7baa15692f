/*
 * Generates a key pair for the passphrase read from the context file and writes both keys back to
 * it. DoAction loads the request, calls TokiShikibetsuJohoUtil.GenerateKeyPair, copies publicKey
 * and privateKey into the response and saves. It reports Status 0, or Status -1 with a message.
 */
using System;
using System.IO;
using Fenrobex.Tokinet.Common.TokiShikibetsuJoho;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    class GenerateKeyPair
    {
        GenerateKeyPairCtx _ctx;
        public GenerateKeyPair(string fileName)
        {
            _ctx = new GenerateKeyPairCtx();
            _ctx.FileName = fileName;
        }

        public GenerateKeyPairCtx Ctx { get { return _ctx; } }

        public void DoAction()
        {
            try
            {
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
                TokiShikibetsuJohoUtil.KeyPair kp = TokiShikibetsuJohoUtil.GenerateKeyPair(Ctx.Request.Passphrase);
                Ctx.Response.PublicKey = kp.publicKey;
                Ctx.Response.PrivateKey = kp.privateKey;
                // Status 0 is set only after both keys have been copied. Any throw from the call
                // jumps to a catch that sets -1 instead.
                Ctx.Response.Status = 0;
            }
            catch (FileNotFoundException)
            {
                Ctx.Response.Status = -1;
                Ctx.Response.ErrorMessage = "PublicKey.xmlが存在していません。";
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
