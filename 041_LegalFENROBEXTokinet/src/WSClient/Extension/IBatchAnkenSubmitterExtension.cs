/*
 * Callback contract notified when one request's or a whole submitter's status changes.
 */
namespace Legal.FENROBEX.Tokinet.WSClient.Extension {
    public interface IBatchAnkenSubmitterExtension {
        void OnRequestSubmitStatusChange(SubmitAnkenRequest request);
        void OnSubmitterStatusChange(IAnkenSubmitter submitter);
    }
}
