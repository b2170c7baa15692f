/*
 * Performs one encryption request. DoAction loads TokiShikibetsuJoho from the context file and
 * encrypts it with TokiShikibetsuJohoUtil.Encrypt. It saves the result back to the same file with
 * Status 0, or Status -1 and a message.
 */
using System;
using System.IO;
using Fenrobex.Tokinet.Common.TokiShikibetsuJoho;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    class Encrypt
    {
        EncryptCtx _ctx;
        public Encrypt(string fileName)
        {
            _ctx = new EncryptCtx();
            _ctx.FileName = fileName;
        }

        public EncryptCtx Ctx { get { return _ctx; } }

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
                Ctx.Response.Result = TokiShikibetsuJohoUtil.Encrypt(Ctx.Request.TokiShikibetsuJoho);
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
