/*
 * Opens the browser at a gateway URL built from the session's Kind and Specific. It then records
 * an async result with no files in the session file right away.
 */
namespace Legal.TokiGWAppLib {
    using Legal.FENROBEX.Site;
    using JalsaLia.Util.Xml;
    using Legal.FENROBEX.TokiGW2;
    using Legal.ToukiJouhouService.DataModel;

    // Ieを起動するクラス
    internal class TokiGWIERunner : TokiGWAppCtx, ITokiGWSessionResult {
        internal TokiGWIERunner(TokiGWSessionCtx sessionCtx):base(sessionCtx) {
            ;
        }

        public override bool IsMessageLoopTypeApp {
            get { return false; }
        }

        /// <summary>
        /// The result is saved right after the process starts, without waiting for it, which is why
        /// ResultIsSync is false here.
        /// </summary>
        public override void Run() {
            string url = this.GetTokiGWUrl();
            System.Diagnostics.Process.Start("IExplore.exe", url);
            this.SessionCtx.SaveSessionInfo(this);
        }

        private string GetTokiGWUrl() {
            return this.GetDirectTokiGWUrl();
        }

        private string GetDirectTokiGWUrl() {
            var url = TokiGWUrlCreator.GenerateTokiGWUrl(this.SessionCtx.Kind, null, this.SessionCtx.Specific);
            return url;
        }

        #region ITokiGWSessionResult Members

        public bool ResultIsSync {
            get { return false; }
        }
        /// <summary>
        /// Returns null rather than an empty array, and SaveSessionInfo then writes no InformerFile
        /// elements.
        /// </summary>
        public string[] GetInformerFiles() {
            return null;
        }

        #endregion
    }
}
