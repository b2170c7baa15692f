/*
 * Values for the gateway kind and the specific mode, which session loading fills in.
 */
namespace Legal.FENROBEX.TokiGW2 {
    public enum TokiGWKind {
        PROPERTY = 0,
        COMMERCE = 1
    }

    public enum TokiGWSpecific {
        Kogo = 0,
        Otsugo = 1
    }
}
