/*
 * Checks applicant IDs against the online service. For each request it opens a session on an
 * endpoint, fetches applicant information and records the result on the request itself: success
 * with name fields, or failure with a message. The parameterless Run reads its requests from the
 * file named by SessionFileName, runs them, then writes the results back to that file.
 */
using System;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.Util.Logging;
using Legal.FENROBEX.Tokinet.WSClient;

namespace Legal.Tokinet.ShinseishaJoho
{
    public class ShinseishaJohoCtx
    {
        public string SessionFileName
        {
            get;
            set;
        }

        /// <summary>
        /// SessionFileName must be set first, because loading throws if the file does not exist.
        /// </summary>
        public void Run()
        {
            ShinseishaJohoSesstion s = new ShinseishaJohoSesstion {
                SessionFileName = this.SessionFileName
            };
            s.LoadSessionFile();
            this.Run(s.Requests);
            s.SaveSessionFile();
        }
        public void Run(ShinseishaJohoRequest[] requests)
        {
            foreach (ShinseishaJohoRequest req in requests)
            {
                Run(req);
            }
        }
        public void Run(ShinseishaJohoRequest request)
        {
            try
            {
                // An unmatched server type falls back to FenrobexHonbanSite.
                WsTokinetEndPoint ep = WsTokinetEndPoint.FindByServerType(request.ServerType);
                if (ep == null)
                {
                    ep = WsTokinetEndPoint.FenrobexHonbanSite;
                }
                using (TokinetSession b = TokinetSession.Create(
                    ep,
                    request.UserID, request.UserPassword
                ))
                {
                    TokinetShinseishaJoho shinseishaJoho = b.RetrieveShinseishaJoho();
                    // A null or empty OriginalResult counts as failure and ends in the catch
                    // below.
                    if (
                        shinseishaJoho.OriginalResult == null
                    || shinseishaJoho.OriginalResult.Length < 1
                    )
                    {
                        throw new Exception("申請者情報取得テストに失敗しました");
                    }
                    else
                    {
                        request.Status = 0;
                        request.KeyValues["氏名"] = shinseishaJoho.Shimei;
                        request.KeyValues["氏名カナ"] = shinseishaJoho.ShimeiKana;
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception, including one from creating the session, becomes Status 2 with
                // its message, so one bad ID does not stop the remaining requests.
                request.Status = 2;
                request.ErrorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Always 0, whatever the request outcomes.
        /// </summary>
        public int ExitCode 
        {
            get
            {
                return 0;
            }
        }
    }
}
