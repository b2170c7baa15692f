/*
 * Reads and writes key pair documents kept in a PKI key safe at
 * G2ConnectionPath.SikibetuKeyPairSafeFilePath, with one folder per DocsetID and a keypair.xml
 * data token inside. LoadSikibetuSafeDocument opens the safe, finds the folder and parses the
 * matching token as XML. The decrypt methods then try each enabled KeyPair element's private key
 * through FenrobexUtil until one succeeds, and LoadKeyPair picks a pair by its SinseisyaSimei
 * attribute. SetKeyPair merges a pair into the loaded document, writes it to a temp keypair.xml
 * and passes it to SaveSikibetuSafeDocument, which replaces the stored token. LoadSikibetuAllInfo
 * reads a document and then deletes its folder.
 */
namespace Legal.Sikibetu.Util.Private
{
    using System.Xml;
    using System.Windows;
    using System.IO;
    using Legal.LibComWrapper.PKI;
    using Legal.Sikibetu.KeyPair;
    using Legal.Fenrobex.Tokinet.TokiShikibetsuJoho;
    using Legal.G2Bridge.G2ENV;

    /// <summary>
    /// K-INKOアクセス
    /// </summary>
    internal class KinkoUtil
    {
        /// <summary>
        /// 
        /// </summary>
        private const string _CONST_ID = "<KEYSAFE_ID>";

        /// <summary>
        /// 
        /// </summary>
        private const string _CONST_PW = "<KEYSAFE_PASSWORD>";

        /// <summary>
        /// 
        /// </summary>
        private static KinkoUtil _Instance = null;

        /// <summary>
        /// 
        /// </summary>
        public static KinkoUtil Instance
        {
            get
            {
                // The instance is created on first read and then reused. It holds no state,
                // because every method opens the safe again from the path.
                if (_Instance == null)
                {
                    _Instance = new KinkoUtil();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="docsetid"></param>
        /// <param name="passphrase"></param>
        /// <param name="encryptedTokiShikibetsuJoho"></param>
        /// <returns></returns>
        public string GetDecryptSikibetuJouhou(string docsetid, string passphrase, string encryptedTokiShikibetsuJoho)
        {
            // work stays empty unless some key decrypts. An empty return therefore covers a
            // missing document, no enabled pairs and every key failing alike.
            string work = string.Empty;

            XmlDocument xmldoc = LoadSikibetuSafeDocument(docsetid);

            if (xmldoc == null)
            {
                return string.Empty;
            }

            // Each attempt overwrites errMsg, so when all keys fail the message shown is the last
            // key's, and a success leaves it empty.
            string errMsg = string.Empty;
            foreach (XmlElement element in xmldoc.GetElementsByTagName("KeyPair"))
            {
                KeyPairCtx keypair = null;

                string disabled = element.GetAttribute("Disabled");
                // A pair is used only when Disabled is missing or empty. Any value at all skips
                // it: for example, both Disabled="1" and Disabled="0" leave keypair null.
                if (string.IsNullOrEmpty(disabled) || (string.IsNullOrEmpty(disabled) && disabled != "1"))
                {
                    keypair = new KeyPairCtx();

                    keypair.PublicKey = element.GetAttribute("PublicKey");
                    keypair.PrivateKey = element.GetAttribute("PrivateKey");
                }

                if (keypair != null)
                {
                    // Enabled pairs are tried in document order with the same passphrase and
                    // ciphertext. The first non-empty result ends the loop.
                    work = FenrobexUtil.Instance.DecryptTokiShikibetsuJoho2(keypair.PrivateKey, passphrase, encryptedTokiShikibetsuJoho, ref errMsg);
                    if (!string.IsNullOrEmpty(work))
                    {
                        break;
                    }
                }
            }

            // The message box appears at most once, after all keys are tried, and not at all if no
            // enabled pair was found to try.
            if (string.IsNullOrEmpty(work) && !string.IsNullOrEmpty(errMsg))
            {
                MessageBox.Show(errMsg);
            }

            return work;
        }

        /// <summary>
        /// 識別情報ファイル(バーコード)を復号する
        /// </summary>
        /// <param name="docsetid">出力管理番号</param>
        /// <param name="passphrase">識別情報内OCRイメージを暗号化している時に使用したバスプレース。</param>
        /// <param name="encryptedBarcodeJoho">暗号化された識別情報</param>
        /// <returns>パスフレーズが正しくなかった時などは null が返却される。</returns>
        public byte[] GetDecryptBarcodeJoho(string docsetid, string passphrase, string encryptedBarcodeJoho)
        {
            // Uses the same key search as GetDecryptSikibetuJouhou, but success is a non-null byte
            // array, and null is returned for every kind of failure.
            byte[] work = null;

            XmlDocument xmldoc = LoadSikibetuSafeDocument(docsetid);

            if (xmldoc == null)
            {
                return null;
            }

            string errMsg = string.Empty;
            foreach (XmlElement element in xmldoc.GetElementsByTagName("KeyPair"))
            {
                KeyPairCtx keypair = null;

                string disabled = element.GetAttribute("Disabled");
                // Same rule as above: only a missing or empty Disabled attribute lets this pair be
                // tried.
                if (string.IsNullOrEmpty(disabled) || (string.IsNullOrEmpty(disabled) && disabled != "1"))
                {
                    keypair = new KeyPairCtx();

                    keypair.PublicKey = element.GetAttribute("PublicKey");
                    keypair.PrivateKey = element.GetAttribute("PrivateKey");
                }

                if (keypair != null)
                {
                    work = FenrobexUtil.Instance.DecryptBarcodeJoho(keypair.PrivateKey, passphrase, encryptedBarcodeJoho, ref errMsg);
                    if (work != null)
                    {
                        break;
                    }
                }
            }

            // As in the text variant, this shows the last failing key's message once, and only
            // when no key produced bytes.
            if (work == null && !string.IsNullOrEmpty(errMsg))
            {
                MessageBox.Show(errMsg);
            }

            return work;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="DocSetID"></param>
        /// <param name="SinseisyaSimei"></param>
        /// <returns></returns>
        public KeyPairCtx LoadKeyPair(string DocSetID, string SinseisyaSimei)
        {
            // Reads keypair.xml from the DocSetID folder. A missing safe, folder or token, or any
            // read error, gives null.
            XmlDocument xmldoc = LoadSikibetuSafeDocument(DocSetID);

            if (xmldoc == null)
            {
                return null;
            }

            KeyPairCtx work = null;

            // The loop does not stop at a match, so when several enabled elements share a
            // SinseisyaSimei, the last one in document order wins. A later disabled match does not
            // clear an earlier enabled one.
            foreach (XmlElement element in xmldoc.GetElementsByTagName("KeyPair"))
            {
                string sinseisyaSimei = element.GetAttribute("SinseisyaSimei");
                string disabled = element.GetAttribute("Disabled");
                // The comparison is exact and case-sensitive. An element without SinseisyaSimei
                // never matches, even when the argument is empty.
                if (!string.IsNullOrEmpty(sinseisyaSimei) && sinseisyaSimei == SinseisyaSimei)
                {
                    if (string.IsNullOrEmpty(disabled) || (string.IsNullOrEmpty(disabled) && disabled != "1"))
                    {
                        work = new KeyPairCtx();
                        work.PublicKey = element.GetAttribute("PublicKey");
                        work.PrivateKey = element.GetAttribute("PrivateKey");
                    }
                }
            }

            return work;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        private XmlDocument LoadSikibetuSafeDocument(string folderName)
        {
            // Passing an empty file name makes the overload read keypair.xml, and throwOnError
            // stays false, so errors become null.
            return this.LoadSikibetuSafeDocument(folderName, "");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private XmlDocument LoadSikibetuSafeDocument(string folderName, string fileName, bool throwOnError = false)
        {
            // Every failure, malformed XML included, ends in the catch and returns null, so
            // callers cannot tell a missing entry from a read error; with throwOnError the
            // failure is passed on instead.
            try
            {
                // An empty folder name falls back to the sikibetu folder, and an empty file name
                // falls back to keypair.xml, the name SetKeyPair saves under.
                string foldername = folderName;
                if (string.IsNullOrEmpty(foldername))
                {
                    foldername = "sikibetu";
                }

                string infoFileName = fileName;
                if (string.IsNullOrEmpty(infoFileName))
                {
                    infoFileName = "keypair.xml";
                }

                string safeFilePath = G2ConnectionPath.SikibetuKeyPairSafeFilePath;

                // K-INKO2 DLLインスタンスの作成
                using (PkiKeySafeMgr pkimanager = PkiKeySafeMgr.Instance)
                {
                    // Without the safe file there is nothing to read, so null is returned before
                    // the safe is opened.
                    if (!System.IO.File.Exists(safeFilePath))
                    {
                        return null;
                    }

                    // 新規でK-INKOに接続
                    bool isUpdated = false;
                    if (!System.IO.File.Exists(safeFilePath))
                    {
                        isUpdated = true;
                    }

                    // The safe is opened with the ID and password constants. Every handle is
                    // disposed by its using block on every exit, including the early returns and
                    // the return of the parsed document.
                    using (PkiKeySafe pkisafe = pkimanager.openKeySafeEz(isUpdated, safeFilePath, _CONST_ID, _CONST_PW, System.IntPtr.Zero))
                    {
                        using (PkiKeySafeFolder pkifolder = pkisafe.findKeySafeFolderByName(foldername))
                        {

                            if (pkifolder == null)
                            {
                                return null;
                            }

                            using (PkiEnumDataToken pkienumdatatoken = pkifolder.getEnumDataToken())
                            {
                                if (pkienumdatatoken != null)
                                {
                                    //K-INKOの処理
                                    while (!pkienumdatatoken.isEndData())
                                    {
                                        // A token matches when Title equals the file name without
                                        // its extension and Ext equals the extension without its
                                        // dot, both ignoring case. For keypair.xml that means
                                        // Title "keypair" and Ext "xml".
                                        if (Path.GetFileNameWithoutExtension(infoFileName).Equals(pkienumdatatoken.getNVStr("Title"), System.StringComparison.OrdinalIgnoreCase)
                                            && Path.GetExtension(infoFileName).Replace(".", "").Equals(pkienumdatatoken.getNVStr("Ext"), System.StringComparison.OrdinalIgnoreCase))
                                        {
                                            using (PkiDataToken pkidatatoken = pkienumdatatoken.getData())
                                            {
                                                // Only tokens of type 2 are read. A matching title
                                                // with another type is passed over, and the search
                                                // moves on to the next token.
                                                if (pkidatatoken.getDataTokenType() == 2u)
                                                {
                                                    byte[] readStream = pkidatatoken.exportTo();

                                                    using (MemoryStream ms = new MemoryStream(readStream))
                                                    {
                                                        XmlDocument doc = new XmlDocument();
                                                        // The exported bytes are parsed as XML, and the
                                                        // first matching token is returned without looking
                                                        // at later ones.
                                                        doc.Load(ms);

                                                        return doc;
                                                    }
                                                }
                                            }
                                        }

                                        pkienumdatatoken.nextData();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                if (throwOnError)
                {
                    throw;
                }
            }

            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pair"></param>
        public void SetKeyPair(KeyPairCtx pair)
        {
            // Merges the pair into this case's stored document, or into a new KeyPairCollection
            // when none is stored, then writes the whole document back. A stored document that
            // cannot be read stops the add with its exception, so it is not replaced.
            XmlDocument xmldoc = null;

            try
            {
                // 鍵ペアのKey.xmlデータを取得する
                try
                {
                    // pair.DocsetID selects the folder; an empty DocsetID reads from the sikibetu
                    // folder, as does the save below.
                    string foldername = pair.DocsetID;
                    xmldoc = LoadSikibetuSafeDocument(foldername, "", true);
                }
                catch
                {
                    throw;
                }

                // 取得できない場合はKey.xml骨格を作成する
                if (xmldoc == null)
                {
                    try
                    {
                        xmldoc = new System.Xml.XmlDocument();
                        // The new document has only the KeyPairCollection root, which the append
                        // step below finds by name.
                        xmldoc.AppendChild(xmldoc.CreateElement("KeyPairCollection"));
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
                throw;
            }

            // 公開キーが一致するノードを検索する。
            try
            {
                // ノードのデータを置き換える。
                bool updated = false;
                // Only an enabled element with the same PublicKey is updated, and only its two key
                // attributes; its SinseisyaJuusyo and SinseisyaSimei stay as they were. If the
                // matching element is disabled, it is left alone and a new element is appended
                // instead.
                foreach (XmlElement element in xmldoc.GetElementsByTagName("KeyPair"))
                {
                    string publicKey = element.GetAttribute("PublicKey");
                    string disabled = element.GetAttribute("Disabled");
                    if (!string.IsNullOrEmpty(publicKey) && publicKey == pair.PublicKey)
                    {
                        if (string.IsNullOrEmpty(disabled) || (string.IsNullOrEmpty(disabled) && disabled != "1"))
                        {
                            element.SetAttribute("PrivateKey", pair.PrivateKey);
                            element.SetAttribute("PublicKey", pair.PublicKey);

                            updated = true;
                            break;
                        }
                    }
                }

                // ノードが見つからない場合
                if (!updated)
                {
                    {
                        // The new element goes under the first KeyPairCollection in the document.
                        // Errors in this block are swallowed, and the save below still runs with
                        // the document as it stands.
                        System.Xml.XmlNode keyPairCollectionNode = xmldoc.GetElementsByTagName("KeyPairCollection").Item(0);

                        System.Xml.XmlElement keyPairNode = null;
                        keyPairNode = xmldoc.CreateElement("KeyPair");
                        {
                            keyPairNode.SetAttribute("SinseisyaJuusyo", pair.SinseisyaJuusyo);
                            keyPairNode.SetAttribute("SinseisyaSimei", pair.SinseisyaSimei);
                            keyPairNode.SetAttribute("PrivateKey", pair.PrivateKey);
                            keyPairNode.SetAttribute("PublicKey", pair.PublicKey);
                        }
                        keyPairCollectionNode.AppendChild(keyPairNode);
                    }
                }
            }
            catch
            {
            }

            // 電子金庫へ格納
            {
                string temppath = null;
                string entrustfile = null;

                // 処理を判定する
                try
                {
                    // 作業用のTEMPパスを取得
                    temppath = Path.GetTempPath();

                    // 電子金庫保存ファイルパスを取得
                    entrustfile = Path.Combine(temppath, "keypair.xml");

                    // 取引書ファイルが存在していたら、削除する。
                    if (File.Exists(entrustfile))
                    {
                        // The temp file is named keypair.xml, the title and extension that the
                        // load and replace loops search for. Any older copy in the temp folder is
                        // removed first.
                        File.Delete(entrustfile);
                    }

                    // 電子金庫に入れるためにDOMドキュメントを出力しておく。
                    xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
                    // If anything in this block throws, the exception is swallowed, so SetKeyPair
                    // gives no sign of a failed store apart from the message
                    // SaveSikibetuSafeDocument may show.
                    xmldoc.Save(entrustfile);

                    // 電子金庫に保存する
                    SaveSikibetuSafeDocument(entrustfile, pair.DocsetID);

                    // ファイルを削除しておく
                    File.Delete(entrustfile);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// keypair.xmlを暗号化し、電子金庫に保存する
        /// </summary>
        /// <param name="savefilepath">keypair.xml</param>
        /// <param name="foldername">保存先(事務データ)フォルダ名称</param>
        public XmlDocument SaveSikibetuSafeDocument(string savefilepath, string foldername)
        {
            // An empty folder name stores into sikibetu, the same default the load uses.
            if (string.IsNullOrEmpty(foldername))
            {
                foldername = "sikibetu";
            }

            try
            {
                string safeFilePath = G2ConnectionPath.SikibetuKeyPairSafeFilePath;
                if (string.IsNullOrEmpty(safeFilePath))
                {
                    MessageBox.Show("デバッグ：金庫パスが見つかりません。");
                    // 電子金庫パスを指定して
                    safeFilePath = @"c:\legal\quabevik\data\usrdata\safe\sikibetu";
                }

                // K-INKO2 DLLインスタンスの作成
                using (PkiKeySafeMgr pkimanager = PkiKeySafeMgr.Instance)
                {

                    // 新規でK-INKOに接続
                    bool isUpdated = false;
                    // openKeySafeEz gets true only when the safe file is missing. The reading
                    // methods instead return before opening a missing safe.
                    if (!System.IO.File.Exists(safeFilePath))
                    {
                        isUpdated = true;
                    }

                    using (PkiKeySafe pkisafe = pkimanager.openKeySafeEz(isUpdated, safeFilePath, _CONST_ID, _CONST_PW, System.IntPtr.Zero))
                    {
                        // フォルダーオブジェクトを生成
                        if (pkisafe.findKeySafeFolderByName(foldername) == null)
                        {
                            pkisafe.openKeySafeFolder(foldername); // 無い場合は
                        }

                        // The folder is looked up again after the possible create, and this
                        // lookup's handle is the one that gets disposed.
                        using (PkiKeySafeFolder pkifolder = pkisafe.findKeySafeFolderByName(foldername))
                        {
                            using (PkiEnumDataToken pkienumdatatoken = pkifolder.getEnumDataToken())
                            {
                                if (pkienumdatatoken != null)
                                {
                                    // 前データが存在していたら冗長に増大させない為に削除する。
                                    //K-INKOの処理
                                    while (!pkienumdatatoken.isEndData())
                                    {
                                        // The first type-2 token titled keypair with extension xml
                                        // is destroyed and the loop stops. At most one old copy is
                                        // removed per save, so a folder holding two would keep one
                                        // of them.
                                        if ("keypair".Equals(pkienumdatatoken.getNVStr("Title"), System.StringComparison.OrdinalIgnoreCase)
                                            && "xml".Equals(pkienumdatatoken.getNVStr("Ext"), System.StringComparison.OrdinalIgnoreCase))
                                        {
                                            using (PkiDataToken pkidatatoken = pkienumdatatoken.getData())
                                            {
                                                if (pkidatatoken.getDataTokenType() == 2u)
                                                {
                                                    // キャッシュの破棄（過去バージョンの絡みもあり）
                                                    pkidatatoken.destroy();

                                                    break;
                                                }
                                            }
                                        }

                                        pkienumdatatoken.nextData();
                                    }
                                }
                            }

                            // The file is added whether or not an old token was found, and even
                            // when the token enumerator was null.
                            pkifolder.addFileDataToken(savefilepath, System.IntPtr.Zero);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Failures are only shown to the user. The method returns null in every case, so
                // callers get no result to test.
                MessageBox.Show("電子金庫アクセスエラー:Save " + e.Message);
            }

            return null;
        }

        #region resources access

        /// <summary>
        /// 
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public XmlDocument LoadSikibetuAllInfo(string folderName, string fileName)
        {
            // With an empty folderName the read falls back to sikibetu, but DestroyFolder is given
            // the empty name as it is. The folder is deleted whether or not the read succeeded, so
            // the stored data is read once and then removed.
            XmlDocument xmldoc = LoadSikibetuSafeDocument(folderName, fileName);

            // 情報取得
            DestroyFolder(folderName);

            return xmldoc;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="folderName"></param>
        private void DestroyFolder(string folderName)
        {
            // Any failure, including a missing safe file, ends silently, and the caller cannot
            // tell whether the folder was removed.
            try
            {
                string safeFilePath = G2ConnectionPath.SikibetuKeyPairSafeFilePath;

                // K-INKO2 DLLインスタンスの作成
                using (PkiKeySafeMgr pkimanager = PkiKeySafeMgr.Instance)
                {
                    if (!System.IO.File.Exists(safeFilePath))
                    {
                        return;
                    }

                    // 新規でK-INKOに接続
                    bool isUpdated = false;
                    if (!System.IO.File.Exists(safeFilePath))
                    {
                        isUpdated = true;
                    }

                    using (PkiKeySafe pkisafe = pkimanager.openKeySafeEz(isUpdated, safeFilePath, _CONST_ID, _CONST_PW, System.IntPtr.Zero))
                    {
                        using (PkiKeySafeFolder folder = pkisafe.findKeySafeFolderByName(folderName))
                        {
                            if (folder != null)
                            {
                                // Deletion goes by the FolderID found through the name. An unknown
                                // name leaves the safe unchanged.
                                pkisafe.deleteFolder(folder.FolderID);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion resources access

    }

}
