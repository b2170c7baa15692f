/*
 * Declares three application modes with default zero-based values.
 */
namespace Legal.TJSNavigator {
    using Legal.FENROBEX.TokiGW2;

    public enum TJSNaviAppMode {
        TJSMain,
        TJSSub,
        MOJOPSSub
    }
}
