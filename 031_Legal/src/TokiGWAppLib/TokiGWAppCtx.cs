/*
 * Base for the ways the application runs. It holds the session context passed at construction, and
 * subclasses supply Run and IsMessageLoopTypeApp.
 */
namespace Legal.TokiGWAppLib {
    using Legal.FENROBEX.TokiGW2;
    using JalsaLia.Util.Logging;
    using Legal.ToukiJouhouService.DataModel;
    
    public abstract class TokiGWAppCtx {
        private TokiGWSessionCtx _sessionCtx;
        public abstract bool IsMessageLoopTypeApp {
            get;
        }
        public abstract void Run();
        protected TokiGWAppCtx(TokiGWSessionCtx sessionCtx) {
            _sessionCtx = sessionCtx;
        }

        public TokiGWSessionCtx SessionCtx {
            get { return _sessionCtx; }
        }
    }
}
