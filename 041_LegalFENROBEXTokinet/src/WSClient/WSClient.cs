/*
 * Wraps the generated WCF proxy response objects behind the client's response interfaces, exposing
 * the same values with PascalCase names. Each property reads through to the wrapped object on
 * every access rather than copying values at construction, so the response passed in must not be
 * null.
 */
using System;

namespace Legal.FENROBEX.Tokinet.WSClient
{
    #region WCF proxy wraper

    internal class TokinetRenkenShinseiAnkenSubmitResponse : ITokinetRenkenShinseiAnkenSubmitResponse
    {
        private Legal.FENROBEX.Tokinet.WSDLProxy.renkenShinseiAnkenSubmitResponse _response;

        public TokinetRenkenShinseiAnkenSubmitResponse(Legal.FENROBEX.Tokinet.WSDLProxy.renkenShinseiAnkenSubmitResponse response)
        {
            _response = response;
        }

        public DateTime?[] SaishuKoshinNichijis { get { return _response.saishuKoshinNichijis; } }
        public string[] ShinseiBangos { get { return _response.shinseiBangos; } }
        public int Status { get { return _response.status; } }
    }

    internal class TokinetShinseiAnkenSubmitResponse : ITokinetShinseiAnkenSubmitResponse
    {
        private Legal.FENROBEX.Tokinet.WSDLProxy.shinseiAnkenSubmitResponse _response;
        public TokinetShinseiAnkenSubmitResponse(Legal.FENROBEX.Tokinet.WSDLProxy.shinseiAnkenSubmitResponse response)
        {
            _response = response;
        }

        /// <summary>
        /// The proxy carries a separate Specified flag for this optional date. When that flag is
        /// false, the property returns null instead of the proxy's default DateTime.
        /// </summary>
        public DateTime? SaishuKoshinNichiji { get { return _response.saishuKoshinNichijiSpecified ? (DateTime?)_response.saishuKoshinNichiji : null; } }
        public string ShinseiBango { get { return _response.shinseiBango; } }
        public int Status { get { return _response.status; } }
    }
    #endregion

}
