/*
 * Reads a session XML file into a list of ValidateRequest objects. Only the first request is used,
 * by ValidatorCtx, to find the file to check. Load(string) skips a missing file; Load(TextReader)
 * clears the list first and then adds a request per Request element.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using JalsaLia.Util.Xml;

namespace Legal.XDsigValidator
{
    /// <summary>
    /// ファイルチェックの設定を受ける情報の格納用クラス
    /// </summary>
    public class ValidateSession
    {
        #region メンバ変数、プロパティ

        private  List<ValidateRequest> _requests=new List<ValidateRequest>();

        /// <summary>
        /// 申し送り情報を取得します。
        /// </summary>
        public List<ValidateRequest> Requests
        {
            get { return this._requests; }
        }

        # endregion

        #region データの読込み

        /// <summary>
        /// 指定したXMLファイルからデータを読み込みます。
        /// ファイルが存在していない場合は、何もしません。
        /// </summary>
        public void Load(string filepath)
        {
            // A missing file leaves any earlier requests in the list, as the clear happens only in
            // the reader overload.
            if(File.Exists(filepath))
            {
                using(StreamReader rdr=new StreamReader(filepath))
                {
                    this.Load(rdr);
                }
            }
        }

        /// <summary>
        /// 指定したTextReaderからXMLデータを読み込みます。
        /// 既存のデータは消去されます。
        /// </summary>
        public void Load(TextReader textreader)
        {
            try
            {
                // Cleared before parsing, so a load that fails part way keeps only the requests
                // read so far.
                this._requests.Clear();
                XDocument doc=XDocument.Load(textreader);
                // If the root has no Requests child, the Elements call below throws and the outer
                // catch leaves the list as it is.
                if(doc.Root==null) return;
                foreach(XElement req in doc.Root.Element("Requests").Elements("Request"))
                {
                    try
                    {
                        // Only the folder, the ID and the three fields the Footer getter joins are
                        // read; the other properties keep their defaults.
                        ValidateRequest request=new ValidateRequest();
                        request.AnkenFolder=req.GetStringValue("AnkenFolder");
                        request.AnkenID=req.GetStringValue("AnkenID");
                        request.BoxBangou=req.GetStringValue("BoxBangou");
                        request.BoxMidasi=req.GetStringValue("BoxMidasi");
                        request.JikenBangou=req.GetStringValue("JikenBangou");
                        // Each element has its own try, so one bad Request is skipped without
                        // losing the others.
                        this._requests.Add(request);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        #endregion
    }
}
