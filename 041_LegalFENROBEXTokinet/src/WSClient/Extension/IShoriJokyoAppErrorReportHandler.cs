/*
 * Sink that collects error messages, one string per AddError call.
 */
namespace Legal.FENROBEX.Tokinet.WSClient.Extension {
    public interface IShoriJokyoAppErrorReportHandler {
        void AddError(string message);
    }
}
