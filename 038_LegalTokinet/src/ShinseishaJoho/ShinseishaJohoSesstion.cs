/*
 * Reads and writes the XML session file used by the parameterless ShinseishaJohoCtx.Run.
 * LoadSessionFile turns each Requests/Request element into a ShinseishaJohoRequest. After the
 * requests are processed, SaveSessionFile reloads the file, replaces its Results element with one
 * Result per request, and saves it over the same path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using JalsaLia.Util.Xml;
using Legal.Tokinet.ToukiOnline;

namespace Legal.Tokinet.ShinseishaJoho
{
    public class ShinseishaJohoSesstion
    {
        private List<ShinseishaJohoRequest> _requests = new List<ShinseishaJohoRequest>();

        public string SessionFileName
        {
            get;
            set;
        }

        public ShinseishaJohoRequest[]  Requests
        {
            get
            {
                // Returns a new array holding the same request objects, so changes
                // ShinseishaJohoCtx makes through it are seen by SaveSessionFile.
                return this._requests.ToArray();
            }
        }

        /// <summary>
        /// Strips the first Results element, so a later save replaces the earlier results instead
        /// of adding a second block.
        /// </summary>
        private XElement LoadRequestSession()
        {
            XElement x = XElement.Load(this.SessionFileName);
            XElement eResults = x.Element("Results");
            if(eResults!=null)
            {
                eResults.Remove();
            }
            return x;
        }

        public void LoadSessionFile()
        {
            this.LoadSessionFile(this.SessionFileName);
        }
        /// <summary>
        /// Checks fileName for existence but loads through SessionFileName; the public overload
        /// passes that same value.
        /// </summary>
        private void LoadSessionFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(fileName);
            }

            XElement root = this.LoadRequestSession();

            // A file with no Requests element throws NullReferenceException here.
            var rReqs = from x in root.Element("Requests").Elements("Request") select x;
            foreach (XElement rReq in rReqs) {
                // Any exception while reading an entry skips that entry rather than failing the
                // whole load.
                try
                {
                    ShinseishaJohoRequest req = new ShinseishaJohoRequest {
                        UserID = rReq.GetStringValue("UserID"),
                        UserPassword = rReq.GetStringValue("UserPassword"),
                        ServerType = rReq.GetStringValue("ServerType"),
                    };
                    this._requests.Add(req);
                }
                catch
                {
                }
            }


        }

        public void SaveSessionFile()
        {
            try
            {
                XElement xResults = new XElement("Results");
                foreach (ShinseishaJohoRequest req in this._requests)
                {
                    XElement xResult = new XElement(
                        "Result",
                        new XAttribute("Status", req.Status), 
                        new XElement("UserID", req.UserID),
                        new XElement("UserPassword", req.UserPassword)
                    );
                    // A failure stores only its error message; a success stores each KeyValues
                    // pair. Example: Status 0 with 氏名 set gives a KeyValue element with Key 氏名 and
                    // its Value.
                    if (req.Status != 0)
                    {
                        xResult.Add(
                            new XElement("ErrorMessage", req.ErrorMessage)
                        );
                    }
                    else
                    {
                        foreach (string key in req.KeyValues.Keys)
                        {
                            xResult.Add(
                                new XElement("KeyValue",
                                    new XElement("Key", key),
                                    new XElement("Value", req.KeyValues[key])
                                )
                            );
                        }
                    }
                    xResults.Add(xResult);
                }
                // Reads the file again instead of keeping the loaded tree, so the Requests part is
                // written back exactly as it is on disk.
                XElement root = LoadRequestSession();
                root.Add(xResults);

                root.Save(this.SessionFileName);
            }
            catch
            {
                // Rethrows unchanged, so save errors reach the caller.
                throw;
            }
        }
    }
}
