/*
 * Submitter contract: PrepareSubmit takes a WsTokinetEndPoint, Submit takes nothing, and the rest
 * report requests, finish and success state, and the failing request.
 */
using Legal.FENROBEX.Tokinet.DataModel;
namespace Legal.FENROBEX.Tokinet.WSClient.Extension {
    public interface IAnkenSubmitter {
        bool IsRenken { get; }
        void Submit();
        bool IsSuccess { get; }
        string ErrorMessage { get; }
        SubmitAnkenRequest ErrorAnkenRequest { get; }
        SubmitAnkenRequest[] GetRequests();
        bool IsFinished { get; }
        void PrepareSubmit(Legal.FENROBEX.Tokinet.DataModel.WsTokinetEndPoint endPoint);
    }
}
