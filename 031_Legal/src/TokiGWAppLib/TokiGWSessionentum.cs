/*
 * Defines the result contract that SaveSessionInfo reads, and the two action types chosen from the
 * session's ActionType.
 */
namespace Legal.TokiGWAppLib {
    using Legal.FENROBEX.TokiGW2;
    using JalsaLia.Util.Logging;
    using JalsaLia.UI.Core.Util;
    using JalsaLia.Util.Xml;

    public interface ITokiGWSessionResult {
        bool ResultIsSync {get;}
        string[] GetInformerFiles();
    }

    public enum TokiGWAppActionType {
        IE = 0,
        Auto = 1
    }
}
