/*
 * Handles one processing-status poll for a submitted application. It compares the newly fetched
 * status with the last one stored in the application folder's trace and pulls related contents
 * through ShoriJokyoContentsRetriever. When something changed it saves the trace, and when
 * something changed or a forced report applies it raises StatusChanged. AnkenFolder must be set
 * first, because InitFromAnkenFolder, OnRetrieveShoriJokyo, OnUnExistShoriJokyo and GetShinseiInfo
 * each reopen the folder. Options arrive as strings in Extra. Errors while fetching contents are
 * logged and passed to the static ShoriJokyoAppErrorReport handler rather than stopping the
 * update.
 */
using Legal.FENROBEX.Tokinet.DataModel;
using System;
using JalsaLia.Util.Logging;

namespace Legal.FENROBEX.Tokinet.WSClient.Extension
{
    public class ShoriJokyoShokaiRequest
    {
        private static ILog Log = Logger.GetLog(typeof(ShoriJokyoShokaiRequest));

        public WsTokinetEndPoint EndPoint { get; set; }
        public string UserName { get; set; }
        public string ShinseiBango { get; set; }
        public string AnkenID { get; set; }
        public string AnkenFolder { get; set; }
        /// <summary>
        /// This class reads the keys KobunsyoTuchi, ResultForce, SaishuKoshinNichiji, ShoriJokyo
        /// and AnkenMei from here, and treats a null value as "not set".
        /// </summary>
        private KVStringSet _extra = new KVStringSet();
        public KVStringSet Extra { get { return _extra; } }

        public event EventHandler<ShoriJokyoShokaiRequestStatusChangeEnventArgs> StatusChanged;
        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed between the
        /// check and the call cannot cause a null invocation.
        /// </summary>
        private void OnStatusChanged(ShoriJokyoShokaiRequestStatusChangeEnventArgs e)
        {
            EventHandler<ShoriJokyoShokaiRequestStatusChangeEnventArgs> eh = StatusChanged;
            if (eh != null)
            {
                eh(this, e);
            }
        }

        public event EventHandler<ShoriJokyoShokaiRequestStatusChangeEnventArgs> ShoriJokyoShokaiUnExisted;
        private void OnShoriJokyoShokaiUnExisted(ShoriJokyoShokaiRequestStatusChangeEnventArgs e)
        {
            EventHandler<ShoriJokyoShokaiRequestStatusChangeEnventArgs> eh = ShoriJokyoShokaiUnExisted;
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// Copies the endpoint, user and application number from the stored submit record. If there
        /// is no record, the properties are left unchanged.
        /// </summary>
        public void InitFromAnkenFolder()
        {
            ShinseiAnkenTrace trace = LoadTrace();
            if (trace.SubmitInformation != null)
            {
                this.EndPoint = trace.SubmitInformation.EndPoint;
                this.UserName = trace.SubmitInformation.UserName;
                this.ShinseiBango = trace.SubmitInformation.ShinseiBango;
            }
        }

        private ShinseiAnkenTrace LoadTrace()
        {
            SdsAnkenFolder af = SdsAnkenFolder.Open(AnkenFolder);
            return af.LoadAnkenTrace();
        }

        /// <summary>
        /// The change flag is set when the new status does not Equal the last stored one, or when
        /// the retriever reports changed contents. The old and new statuses stay available to
        /// StatusChanged handlers through OldJokyo and NewJokyo.
        /// </summary>
        public void OnRetrieveShoriJokyo(TokinetSession session, ShinseiAnkenShoriJokyoShokai jokyo)
        {
            _newJK = jokyo;
            _isChange = false;
            ShinseiAnkenTrace trace = LoadTrace();
            _oldJK = trace.GetLastJokyo();
            if (!jokyo.Equals(_oldJK))
            {
                _isChange = true;
            }

            bool isGyomuSokuho = true;

            bool isHosei; string tyusenID;
            this.GetShinseiInfo(out isHosei, out tyusenID);

            ShoriJokyoContentsRetriever retriever = new ShoriJokyoContentsRetriever(isHosei, tyusenID);
            try
            {
                bool isKobunsyoTuiset = false;
                // Only the exact value "2" turns this option on.
                string val = this.Extra["KobunsyoTuchi"];
                if (val != null && val.Equals("2"))
                {
                    isKobunsyoTuiset = true;
                }
                retriever.RetrieveContents(session, jokyo, trace, isGyomuSokuho, isKobunsyoTuiset);
            }
            catch(Exception exp)
            {
                Log.Write(exp);
                ShoriJokyoAppErrorReport.AddError(exp.Message);
            }
            if (retriever.Changed)
            {
                _isChange = true;
            }

            bool isResultForced = false;

            // Even when nothing changed, the event is forced, without saving, if ResultForce is
            // non-empty or if the caller's SaishuKoshinNichiji or ShoriJokyo differs from the
            // trace's last status. A missing date is formatted from DateTime.MinValue as
            // 00010101000000. Any exception here leaves the report unforced.
            if (!_isChange)
            {
                try
                {
                    string val = this.Extra["ResultForce"];
                    if (!string.IsNullOrEmpty(val))
                    {
                        isResultForced = true;
                    }
                    else
                    {
                        var last = trace.GetLastJokyo();
                        if (
                               Extra["SaishuKoshinNichiji"] != null && !string.Equals(last.SaishuKoshinNichiji.GetValueOrDefault(DateTime.MinValue).ToString("yyyyMMddHHmmss"), Extra["SaishuKoshinNichiji"])
                            || Extra["ShoriJokyo"] != null && !string.Equals(last.ShoriJokyo.ToString(), Extra["ShoriJokyo"])
                            )
                        {
                            isResultForced = true;
                        }
                    }
                }
                catch { }
            }

            if (_isChange || isResultForced)
            {
                if (_isChange)
                {
                    bool val = true;
                    // When a download failed and the status code is above 50, the new status is
                    // not appended, but the trace is still saved and the event still raised.
                    if (retriever.HasDownloadError && jokyo.ShoriJokyo > 50)
                    {
                        val = false;
                    }

                    if (val)
                    {
                        trace.AddShoriJokyoShokai(jokyo);
                    }

                    // The save is tried twice. If the second attempt fails, a retry backup is
                    // attempted and the second failure is rethrown, so StatusChanged is not raised
                    // and the temporary backup below is skipped.
                    try
                    {
                        trace.Save();
                    }
                    catch
                    {
                        try
                        {
                            trace.Save();
                        }
                        catch
                        {
                            try
                            {
                                trace.SaveRetryBkup();
                            }
                            catch { }
                            throw;
                        }
                    }
                }
                OnStatusChanged(new ShoriJokyoShokaiRequestStatusChangeEnventArgs(this, trace));
            }

            // Runs after every poll that gets this far, whether or not anything changed. Failures
            // are logged, and a failure to log is ignored.
            try
            {
                trace.SaveTempBkup();
            }
            catch (Exception exp)
            {
                try { Log.Write(exp); }catch { }
            }
        }

        /// <summary>
        /// Marks a correction filing when ShokaiShinseiBango is non-blank after trimming. Any error
        /// leaves the defaults: false and an empty ID.
        /// </summary>
        private void GetShinseiInfo(out bool isHosei, out string tetuzukiID)
        {
            isHosei = false;
            tetuzukiID = string.Empty;
            try
            {
                SdsAnkenFolder af = SdsAnkenFolder.Open(AnkenFolder);
                tetuzukiID = af.ShinseiFolder.IndexRdf.KanriJoho.TetsuzukiID;
                var tval = af.ShinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango;
                if (!string.IsNullOrEmpty(tval))
                {
                    tval = tval.Trim();
                    if (!string.IsNullOrEmpty(tval))
                    {
                        isHosei = true;
                    }
                }
            }
            catch {}
        }

        private ShinseiAnkenShoriJokyoShokai _oldJK;
        public ShinseiAnkenShoriJokyoShokai OldJokyo { get { return _oldJK; } }

        private ShinseiAnkenShoriJokyoShokai _newJK;
        public ShinseiAnkenShoriJokyoShokai NewJokyo { get { return _newJK; } }

        private bool _isChange;
        public bool IsChange { get { return _isChange; } }

        /// <summary>
        /// Only loads the trace and raises the event; nothing is saved.
        /// </summary>
        public void OnUnExistShoriJokyo()
        {
            ShinseiAnkenTrace trace = LoadTrace();
            OnShoriJokyoShokaiUnExisted(new ShoriJokyoShokaiRequestStatusChangeEnventArgs(this, trace));
        }

        public string AnkenMei { get { return this.Extra["AnkenMei"]; } }
    }

    public class ShoriJokyoShokaiRequestStatusChangeEnventArgs : EventArgs
    {
        private ShoriJokyoShokaiRequest _req;
        private ShinseiAnkenTrace _trace;

        public ShoriJokyoShokaiRequestStatusChangeEnventArgs(ShoriJokyoShokaiRequest req, ShinseiAnkenTrace trace)
        {
            _req = req;
            _trace = trace;
        }

        public ShoriJokyoShokaiRequest Request { get { return _req; } }
        public ShinseiAnkenTrace Trace { get { return _trace; } }
    }

    /// <summary>
    /// One handler is shared by the whole process. Messages are dropped when no handler is set, and
    /// exceptions thrown by the handler are swallowed.
    /// </summary>
    public static class ShoriJokyoAppErrorReport
    {
        public static IShoriJokyoAppErrorReportHandler Handler { get; set; }

        public static void AddError(string message)
        {
            try
            {
                if (Handler != null)
                {
                    Handler.AddError(message);
                }
            }
            catch{}
        }
    }

}
