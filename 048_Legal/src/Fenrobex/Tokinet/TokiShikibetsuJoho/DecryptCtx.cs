/*
 * Moves one decrypt exchange between lazily created request and response objects and the XML file
 * at FileName. LoadFile reads the Request and Response sections of an existing file, and SaveFile
 * rewrites the whole file under an ActionCtx root using the same element names.
 */
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    internal class DecryptCtx
    {
        public string FileName
        { get; set; }

        private DecryptRequest _request;
        public DecryptRequest Request
        {
            get
            {
                // Created on first access, so SaveFile on a fresh instance still writes every
                // element, with Status 0.
                if (_request == null)
                {
                    _request = new DecryptRequest();
                }
                return _request;
            }
        }
        private DecryptResponse _response;
        public DecryptResponse Response
        {
            get
            {
                if (_response == null)
                {
                    _response = new DecryptResponse();
                }
                return _response;
            }
        }

        /// <summary>
        /// A missing or malformed file throws from XElement.Load. A failure inside either section
        /// is swallowed, keeping the values read before it.
        /// </summary>
        public void LoadFile()
        {
            XElement elem = XElement.Load(FileName);
            var req = elem.Element("Request");
            if (req != null)
            {
                try
                {
                    Request.PrivateKey = req.GetStringValue("PrivateKey");
                    Request.Passphrase = req.GetStringValue("Passphrase");
                    Request.EncryptedTokiShikibetsuJoho = req.GetStringValue("EncryptedTokiShikibetsuJoho");
                }
                catch
                {}
            }
            var res = elem.Element("Response");
            if (res != null)
            {
                try
                {
                    // Status is read first because it decides which of Result or ErrorMessage is
                    // loaded; the other field is left unchanged.
                    Response.Status = res.GetInt32Value("Status", -1);
                    if (Response.Status == 0)
                    {
                        Response.Result = res.GetStringValue("Result");
                    }
                    else
                    {
                        Response.ErrorMessage = res.GetStringValue("ErrorMessage");
                    }
                }
                catch
                {}
            }
        }

        /// <summary>
        /// Replaces the file at FileName. Result is always written, and ErrorMessage is added only
        /// when Status is nonzero, the same case in which LoadFile reads it.
        /// </summary>
        public void SaveFile()
        {
            var elem = new XElement("ActionCtx",
                new XElement("Request",
                        new XElement("PrivateKey", Request.PrivateKey),
                        new XElement("Passphrase", Request.Passphrase),
                        new XElement("EncryptedTokiShikibetsuJoho", Request.EncryptedTokiShikibetsuJoho)
                )
            );
            var res = new XElement("Response",
                new XElement("Status", Response.Status),
                new XElement("Result", Response.Result)
            );
            if (Response.Status != 0)
            {
                res.Add(new XElement("ErrorMessage", Response.ErrorMessage));
            }
            elem.Add(res);

            var doc = new XDocument();
            doc.Add(elem);
            doc.Save(FileName);
        }
    }
}
