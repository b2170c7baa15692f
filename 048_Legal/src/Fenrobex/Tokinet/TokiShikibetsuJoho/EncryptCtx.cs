/*
 * Moves one encrypt exchange between lazily created request and response objects and the XML file
 * at FileName. LoadFile fills them from an existing file, and SaveFile rewrites the file under an
 * ActionCtx root using the same element names.
 */
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    internal class EncryptCtx
    {
        public string FileName
        { get; set; }

        private EncryptRequest _request;
        public EncryptRequest Request
        {
            get
            {
                // Lazy creation lets SaveFile run on a new instance, writing an empty value and
                // Status 0.
                if (_request == null)
                {
                    _request = new EncryptRequest();
                }
                return _request;
            }
        }
        private EncryptResponse _response;
        public EncryptResponse Response
        {
            get
            {
                if (_response == null)
                {
                    _response = new EncryptResponse();
                }
                return _response;
            }
        }

        /// <summary>
        /// Load errors propagate to the caller. A failure inside either section is swallowed, so
        /// fields read before it keep their new values.
        /// </summary>
        public void LoadFile()
        {
            XElement elem = XElement.Load(FileName);
            var req = elem.Element("Request");
            if (req != null)
            {
                try
                {
                    Request.TokiShikibetsuJoho = req.GetStringValue("TokiShikibetsuJoho");
                }
                catch
                {}
            }
            var res = elem.Element("Response");
            if (res != null)
            {
                try
                {
                    // Status comes first because it selects whether Result or ErrorMessage is
                    // read; the other is left unchanged.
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
        /// Replaces the file. ErrorMessage is written only for a nonzero Status, while Result is
        /// always written.
        /// </summary>
        public void SaveFile()
        {
            var elem = new XElement("ActionCtx",
                new XElement("Request",
                        new XElement("TokiShikibetsuJoho", Request.TokiShikibetsuJoho)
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
