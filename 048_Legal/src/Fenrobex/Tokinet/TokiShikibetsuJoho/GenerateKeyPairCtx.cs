/*
 * Persists one key-pair generation exchange as an XML file at FileName, so a request passphrase
 * and the resulting keys or error can be passed along through the file system. SaveFile writes an
 * ActionCtx root holding a Request and a Response element, and LoadFile reads the same layout back
 * into the lazily created Request and Response objects. FileName must be set before either call.
 */
using System.Xml.Linq;
using System.Windows.Threading;
using JalsaLia.Util;
using System.Windows;
using JalsaLia.Util.Xml;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    internal class GenerateKeyPairCtx
    {
        private GenerateKeyPairRequest _request;
        /// <summary>
        /// Created on first access, so LoadFile and callers can assign fields without checking for
        /// null.
        /// </summary>
        public GenerateKeyPairRequest Request
        {
            get
            {
                if (this._request == null)
                {
                    this._request = new GenerateKeyPairRequest();
                }
                return this._request;
            }
        }

        private GenerateKeyPairResponse _response;
        public GenerateKeyPairResponse Response
        {
            get
            {
                if (this._response == null)
                { this._response = new GenerateKeyPairResponse(); }
                return this._response;
            }
        }

        public string FileName { get; set; }

        public void LoadFile()
        {
            // Only child element names are read below and the root's name is not checked; a
            // missing or malformed file throws from here, because this call sits outside the try
            // blocks.
            var ctx = XElement.Load(this.FileName);

            var requestNode = ctx.Element("Request");
            if (requestNode != null)
            {
                try
                {
                    this.Request.Passphrase = requestNode.GetStringValue("Passphrase");
                }
                catch
                {
                }
            }

            var responseNode = ctx.Element("Response");
            if (responseNode != null)
            {
                try
                {
                    // -1 is given as the fallback value, and any non-zero status takes the error
                    // branch, so the keys are loaded only for status 0.
                    this.Response.Status = (int)responseNode.GetInt32Value("Status", -1);
                    if (this.Response.Status == 0)
                    {
                        this.Response.PublicKey = responseNode.GetStringValue("PublicKey");
                        this.Response.PrivateKey = responseNode.GetStringValue("PrivateKey");
                    }
                    else
                    {
                        this.Response.ErrorMessage = responseNode.GetStringValue("ErrorMessage");
                    }
                }
                catch
                {
                }
            }
        }

        public void SaveFile()
        {
            var ctxnode = new XElement("ActionCtx", new XElement("Request", new XElement("Passphrase", this.Request.Passphrase)));

            XElement responseNode = new XElement("Response",
                new XElement("Status", this.Response.Status),
                new XElement("PublicKey", this.Response.PublicKey),
                new XElement("PrivateKey", this.Response.PrivateKey)
                );
            // The keys are written whatever the status, but ErrorMessage is written only for a
            // non-zero status, which matches the fields LoadFile reads back.
            if (this.Response.Status != 0)
            {
                responseNode.Add(new XElement("ErrorMessage", this.Response.ErrorMessage));
            }
            ctxnode.Add(responseNode);
            var xml = new XDocument();
            xml.Add(ctxnode);
            xml.Save(this.FileName);
        }

    }
}
