/*
 * Reads a session XML file and turns each Request element under the root's Requests element into
 * an AnkenRequest, appending them to one list that callers read through Requests. Load is the only
 * way the list is filled. It checks that the file exists, then maps child elements by name onto
 * request properties, one request per element in document order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.Tokinet.Anken
{
    /// <summary>
    /// 案件セッション（/SessionFile の Requests/Request を案件リクエストとして読む）
    /// </summary>
    public class AnkenSession
    {
        /// <summary>
        /// Created once and never replaced, so each Load call appends to what earlier calls read
        /// instead of starting over.
        /// </summary>
        private List<AnkenRequest> _requests = new List<AnkenRequest>();

        /// <summary>
        /// 案件リクエスト
        /// </summary>
        public List<AnkenRequest> Requests
        {
            get { return this._requests; }
        }

        /// <summary>
        /// セッションファイルを読み込む
        /// </summary>
        /// <param name="fileName"></param>
        public void Load(string fileName)
        {
            // A missing file is reported as FileNotFoundException carrying the path, before
            // XElement.Load is tried.
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(fileName);
            }
            XElement root = XElement.Load(fileName);
            // Only direct children of the root are looked at, so a Requests element nested deeper
            // is not found.
            XElement eReqs = root.Element("Requests");
            // A file with no Requests element is not an error: Load returns and the list keeps
            // what it had.
            if (eReqs == null)
            {
                return;
            }
            foreach (XElement x in eReqs.Elements("Request"))
            {
                // Every property comes from the child element of the same name; ShinseiBi is read
                // as a nullable date, and Nofugaku as a decimal with 0m passed as its default.
                AnkenRequest req = new AnkenRequest
                {
                    UserID = x.GetStringValue("UserID"),
                    ServerType = x.GetStringValue("ServerType"),
                    AnkenID = x.GetStringValue("AnkenID"),
                    ShinseiBangou = x.GetStringValue("ShinseiBangou"),
                    AnkenFolder = x.GetStringValue("AnkenFolder"),
                    AnkenMei = x.GetStringValue("AnkenMei"),
                    TetsudukiMei = x.GetStringValue("TetsudukiMei"),
                    Client = x.GetStringValue("Client"),
                    Kenrisya = x.GetStringValue("Kenrisya"),
                    Gimusya = x.GetStringValue("Gimusya"),
                    Toukisyo = x.GetStringValue("Toukisyo"),
                    ShinseiBi = x.GetNullableDateTimeValue("ShinseiBi"),
                    Nofusya = x.GetStringValue("Nofusya"),
                    Nofugaku = x.GetDecimalValue("Nofugaku", 0m),
                    BoxMidasi = x.GetStringValue("BoxMidasi"),
                    BoxBangou = x.GetStringValue("BoxBangou"),
                    JikenBangou = x.GetStringValue("JikenBangou"),
                    Dairinin = x.GetStringValue("Dairinin"),
                    DairininAdd = x.GetStringValue("DairininAdd"),
                    DairininZip = x.GetStringValue("DairininZip"),
                    DairininTel = x.GetStringValue("DairininTel"),
                    DairininJName = x.GetStringValue("DairininJName"),
                    DairininJKatagaki = x.GetStringValue("DairininJKatagaki"),
                    DairininJNameH = x.GetStringValue("DairininJNameH"),
                    DairininJKatagakiH = x.GetStringValue("DairininJKatagakiH"),
                    ToukiKubun = x.GetStringValue("ToukiKubun"),
                    GenerateCategory = x.GetStringValue("GenerateCategory"),
                    CategoryID = x.GetStringValue("CategoryID"),
                    ShokaiShinseiBangou = x.GetStringValue("ShokaiShinseiBangou"),
                    ShokaiUketsukeNengappi = x.GetStringValue("ShokaiUketsukeNengappi"),
                    IsPrintGaijiMode = x.GetStringValue("IsPrintGaijiMode"),
                    IsPrintFontMode = x.GetStringValue("IsPrintFontMode"),
                };
                XElement eBangos = x.Element("ShokaiUketsukeBangos");
                if (eBangos != null)
                {
                    // Child element names are not checked and each child's text is taken in order,
                    // so two children with texts 12 and 15 add "12" then "15", whatever the
                    // children are called.
                    req.ShokaiUketsukeBangos.AddRange(eBangos.Elements().Select(e => e.Value));
                }
                this._requests.Add(req);
            }
        }
    }
}
