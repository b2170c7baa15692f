/*
 * Submit results: single responses carry one ShinseiBango and SaishuKoshinNichiji, Renken ones
 * arrays of each, and both an integer Status.
 */
using System;

namespace Legal.FENROBEX.Tokinet.WSClient {
    public interface ITokinetShinseiAnkenSubmitResponse {
        DateTime? SaishuKoshinNichiji { get; }
        string ShinseiBango { get; }
        int Status { get; }
    }
    public interface ITokinetRenkenShinseiAnkenSubmitResponse {
        DateTime?[] SaishuKoshinNichijis { get; }
        string[] ShinseiBangos { get; }
        int Status { get; }
    }
}
