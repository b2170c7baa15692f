/*
 * Holds one barcode decryption exchange and moves it to and from an XML file. The file's ActionCtx
 * root has a Request child (PrivateKey, Passphrase, EncryptedBarcodeJoho) and a Response child
 * (Status, Result, ErrorMessage). LoadFile fills the lazily created Request and Response objects
 * from FileName. SaveFile rebuilds the whole document from them and overwrites the same path.
 * Binary output travels as Base64 text in Result, and ResultByte converts in both directions.
 */
using System;
using System.Xml.Linq;
using JalsaLia.Util.Xml;
using System.Xml;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    class DecryptBarcodeJohoCtx
    {
        /// <summary>
        /// Ctxファイルパス（入出力用）
        /// </summary>
        public string FileName { get; set; }

        DecryptBarcodeJohoRequest _request;
        /// <summary>
        /// 復号リクエスト情報
        /// </summary>
        public DecryptBarcodeJohoRequest Request { get { if (_request == null) { _request = new DecryptBarcodeJohoRequest(); } return _request; } }


        DecryptBarcodeJohoResponse _response;
        /// <summary>
        /// 復号レスポンス情報
        /// </summary>
        public DecryptBarcodeJohoResponse Response { get { if (_response == null) { _response = new DecryptBarcodeJohoResponse(); } return _response; } }

        /// <summary>
        /// xmlファイルから復号情報を取得
        /// </summary>
        public void LoadFile()
        {
            XElement doc;
            // DTD processing is prohibited and no resolver is set, so a document with a DOCTYPE
            // throws XmlException instead of loading. That exception reaches the caller.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, IgnoreWhitespace = true };
            using (XmlReader reader = XmlReader.Create(FileName, settings))
            {
                doc = XElement.Load(reader);
            }

            // The root element's name is not checked. Only its direct Request and Response
            // children are read, and either may be absent.
            XElement requestElement = doc.Element("Request");
            if (requestElement != null)
            {
                try
                {
                    Request.PrivateKey = requestElement.GetStringValue("PrivateKey");
                    Request.Passphrase = requestElement.GetStringValue("Passphrase");
                    Request.EncryptedBarcodeJoho = requestElement.GetStringValue("EncryptedBarcodeJoho");
                }
                catch
                {
                }
            }

            XElement responseElement = doc.Element("Response");
            if (responseElement != null)
            {
                try
                {
                    // A missing or non-numeric Status reads as -1, so only an explicit 0 loads
                    // Result. Any other value reads ErrorMessage instead.
                    Response.Status = responseElement.GetInt32Value("Status", -1);
                    if (Response.Status == 0)
                    {
                        Response.Result = responseElement.GetStringValue("Result");
                    }
                    else
                    {
                        Response.ErrorMessage = responseElement.GetStringValue("ErrorMessage");
                    }
                }
                catch
                {
                }
            }

        }

        public void SaveFile()
        {
            XElement root = new XElement("ActionCtx",
                new XElement("Request",
                    new XElement("PrivateKey", this.Request.PrivateKey),
                    new XElement("Passphrase", this.Request.Passphrase),
                    new XElement("EncryptedBarcodeJoho", this.Request.EncryptedBarcodeJoho)));

            XElement responseElement = new XElement("Response",
                new XElement("Status", this.Response.Status),
                new XElement("Result", this.Response.Result));
            // ErrorMessage is written only on failure, while Result is always written. A null
            // Result becomes an empty <Result /> element, which LoadFile reads back as an empty
            // string.
            if (Response.Status != 0)
            {
                responseElement.Add(new XElement("ErrorMessage", this.Response.ErrorMessage));
            }
            root.Add(responseElement);

            XDocument doc = new XDocument();
            doc.Add(root);
            doc.Save(FileName);
        }

    }



    class DecryptBarcodeJohoRequest
    {
        public string PrivateKey { get; set; }
        public string Passphrase { get; set; }
        public string EncryptedBarcodeJoho { get; set; }

    }
    class DecryptBarcodeJohoResponse
    {
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
        public string Result { get; set; }

        public byte[] ResultByte
        {
            get
            {
                try
                {
                    // Worked case: Result "AQID" decodes to the bytes 1, 2, 3. Null or non-Base64
                    // text makes the conversion throw and the getter return null, while an empty
                    // string gives an empty array.
                    return Convert.FromBase64String(Result);
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                try
                {
                    // A null array makes ToBase64String throw, so Result is set to null rather
                    // than keeping its old value.
                    Result = Convert.ToBase64String(value);
                }
                catch
                {
                    Result = null;
                }
            }
        }

    }


}
