/*
 * Moves one barcode-decrypt exchange between in-memory request and response objects and the XML
 * file named by FileName. Request and Response are created on first access. LoadFile fills them
 * from an existing file, and SaveFile writes them back under an ActionCtx root using the same
 * element names that LoadFile reads.
 */
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    internal class DecryptBarcodeJohoCtx
    {
        public string FileName
        { get; set; }

        private DecryptBarcodeJohoRequest _request;
        public DecryptBarcodeJohoRequest Request
        {
            get
            {
                // Created lazily, so SaveFile on a new instance writes empty request elements and
                // a Status of 0 instead of failing.
                if (_request == null)
                {
                    _request = new DecryptBarcodeJohoRequest();
                }
                return _request;
            }
        }
        private DecryptBarcodeJohoResponse _response;
        public DecryptBarcodeJohoResponse Response
        {
            get
            {
                if (_response == null)
                {
                    _response = new DecryptBarcodeJohoResponse();
                }
                return _response;
            }
        }

        /// <summary>
        /// Errors from XElement.Load are not caught. Errors while reading a section are swallowed,
        /// so values assigned before the failure stay and later ones keep their previous values.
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
                    Request.EncryptedBarcodeJoho = req.GetStringValue("EncryptedBarcodeJoho");
                }
                catch
                {}
            }
            var res = elem.Element("Response");
            if (res != null)
            {
                try
                {
                    // Status is read first because it decides whether Result or ErrorMessage is
                    // loaded; the other one keeps whatever value it had.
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
        /// Overwrites the file at FileName. Result is written whatever the Status, while
        /// ErrorMessage is added only for a nonzero Status, which is the case where LoadFile reads
        /// it back.
        /// </summary>
        public void SaveFile()
        {
            var elem = new XElement("ActionCtx",
                new XElement("Request",
                        new XElement("PrivateKey", Request.PrivateKey),
                        new XElement("Passphrase", Request.Passphrase),
                        new XElement("EncryptedBarcodeJoho", Request.EncryptedBarcodeJoho)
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
