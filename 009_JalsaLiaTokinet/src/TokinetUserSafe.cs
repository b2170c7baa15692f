/*
 * Keeps a list of applicant IDs and passwords as one XML document inside a "tokinet" folder of a
 * PKI key safe file, opened through the wrapper library with fixed credentials. Every read goes
 * through LoadShinseisyaSafeDocument, which opens the safe, walks its data tokens and parses the
 * first XML-typed token titled idpassword with extension xml. Lookup by ID, the last visible entry
 * and the full list all read that document. Adding rebuilds the whole document from the current
 * list, replacing any entry with the same ID, destroys the old token and adds the new one from a
 * temporary file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using JalsaLia.Util.Xml;
using com = Legal.LibComWrapper.PKI;
using System.Linq;

namespace JalsaLia.Tokinet
{

    ///
    /// トキネット利用者　電子金庫
    ///
    public class TokinetUserSafe
    {
        /// <summary>
        /// Fixed credentials passed to every openKeySafeEz call, both when reading and when writing
        /// the safe file.
        /// </summary>
        const string KEY_SAFE_USER_ID = "KEY_SAFE_USER_ID_PLACEHOLDER";
        const string KEY_SAFE_USER_PW = "KEY_SAFE_USER_PW_PLACEHOLDER";

        /// <summary>
        /// LoadShinseisyaSafeDocument parses a token only when getDataTokenType returns this value;
        /// a token with the right title and extension but another type is skipped.
        /// </summary>
        const uint KEYSAFE_DT_XML = 2u;

        /// <summary>
        /// Set once by the constructor and used both for the File.Exists checks and for opening the
        /// safe.
        /// </summary>
        private string _filepath = string.Empty;

        public TokinetUserSafe(string filepath)
        {
            _filepath = filepath;
        }

        #region 申請者ID

        ///
        /// オンライン申請ユーザーID（申請者ID）とパスワードの取得
        ///
        public string GetShinseiUserPassword(string userName)
        {
            // Throws NullReferenceException on a null name. Stored ids are trimmed at comparison
            // time, so " abc " matches an Item whose id is "abc ", but the match is ordinal and
            // case-sensitive.
            userName = userName.Trim();

            XmlDocument xd = LoadShinseisyaSafeDocument();

            // Items are checked in document order, hidden ones included, and the first match wins;
            // a safe that cannot be read surfaces as TokinetShinseiUserSafeException.
            foreach (XmlElement xe in xd.GetElementsByTagName("Item"))
            {
                string targetId = xe.GetAttribute("id");

                if (!string.IsNullOrEmpty(targetId) && targetId.Trim().Equals(userName))
                {
                    // A missing password attribute gives an empty string, not null.
                    string password = xe.GetAttribute("password");

                    return password;
                }
            }

            // Reached only when no Item's trimmed id equals the trimmed name.
            throw new TokinetShinseiUserNotFoundException(userName);
        }

        ///
        /// 最後の申請者ID
        ///
        public void GetLastShinseiUserPassword(out string userName, out string password)
        {
            // Any failure becomes one generic Exception without the inner exception. This includes
            // no Item with hidden="0", where xe is null, and a safe access error.
            try
            {
                XmlDocument xd = LoadShinseisyaSafeDocument();
                // Picks the last Item in document order whose hidden attribute is exactly "0". For
                // items a(0), b(1), c(0) it picks c. The add method always appends, so this is the
                // most recently saved visible ID.
                XmlElement xe = xd.SelectSingleNode("//Item[@hidden=\"0\"][last()]") as XmlElement;
                userName = xe.GetAttribute("id");
                password = xe.GetAttribute("password");
            }
            catch
            {
                throw new Exception("申請者IDが登録されていません");
            }
        }

        ///
        /// すべての申請者ID
        ///
        /// 申請者ID配列
        public TokinetShinseiUserID[] GetShinseisyaIDsALL()
        {
            // Stays empty if loading fails, so the method never throws for that.
            List<TokinetShinseiUserID> ids = new List<TokinetShinseiUserID>();

            try
            {
                XmlDocument xd = LoadShinseisyaSafeDocument();

                foreach (XmlElement xe in xd.GetElementsByTagName("Item"))
                {
                    // Items with a missing or empty id are skipped entirely.
                    if (!string.IsNullOrEmpty(xe.GetAttribute("id")))
                    {
                        var id = new TokinetShinseiUserID();
                        id.id = xe.GetAttribute("id");
                        id.password = xe.GetAttribute("password") ?? string.Empty;
                        // Only the exact value "0" means visible. A missing attribute, "1" or
                        // anything else such as "false" gives hidden = true.
                        id.hidden = (xe.GetAttribute("hidden") == "0" ? 0 : 1) == 1;
                        try
                        {
                            // A missing Memo child throws here; the throw is swallowed and Memo
                            // stays null.
                            id.Memo = (xe.SelectSingleNode("Memo") as XmlElement).InnerText;
                        }
                        catch { }
                        ids.Add(id);
                    }
                }
            }
            catch { }

            return ids.ToArray();
        }

        /// <summary>
        /// 申請者IDの追加
        /// </summary>
        public bool AddTokinetShinseiUserID(TokinetShinseiUserID sid)
        {
            // Invalid input is rejected before the safe is touched.
            if (sid == null || string.IsNullOrEmpty(sid.id))
            {
                return false;
            }

            TokinetShinseiUserID[] ids = null;

            // GetShinseisyaIDsALL swallows its own errors and returns an empty array, so a stored
            // document is loaded first and any failure to read it stops the add.
            if (File.Exists(_filepath))
            {
                // With noneIsNull, a safe lacking the folder or the token returns null instead of
                // throwing, so the first add into an existing safe can go on. Other read errors
                // propagate and stop the add.
                LoadShinseisyaSafeDocument(true);
            }

            try
            {
                ids = this.GetShinseisyaIDsALL();
            }
            catch { }

            List<TokinetShinseiUserID> list;

            if (ids != null)
            {
                list = new List<TokinetShinseiUserID>(ids);

                // 重複削除
                for (int i = list.Count() - 1; i >= 0; i--)
                {
                    TokinetShinseiUserID id = list[i];
                    if (string.Equals(id.id, sid.id)) { list.RemoveAt(i); }
                }
            }
            else
            {
                list = new List<TokinetShinseiUserID>();
            }

            // リストを更新する
            list.Add(sid);

            // XML ドキュメント化
            var xd = new XmlDocument();
            // The stored document is fully rewritten: root IDPassword, then one Item per entry
            // with id, password, hidden "1"/"0" and a Memo child.
            xd.AppendChild(xd.CreateXmlDeclaration("1.0", null, null));
            var root = xd.CreateElement("IDPassword");
            xd.AppendChild(root);

            foreach (TokinetShinseiUserID id in list)
            {
                var xe = root.AppendNewChildElement("Item");
                xe.SetAttribute("id", id.id);
                xe.SetAttribute("password", id.password);
                xe.SetAttribute("hidden", id.hidden ? "1" : "0");
                xe.AppendNewChildElement("Memo", id.Memo);
            }

            // 電子金庫フォルダへ保存
            try
            {
                using (com.PkiKeySafeMgr safeMgr = com.PkiKeySafeMgr.Instance)
                {
                    // Checked before opening; its negation is the first argument, where the read
                    // path always passes false.
                    var fileexists = File.Exists(_filepath);

                    using (com.PkiKeySafe pkiSafe = safeMgr.openKeySafeEz(!fileexists, _filepath, KEY_SAFE_USER_ID, KEY_SAFE_USER_PW, IntPtr.Zero))
                    {
                        var targetFolderName = "tokinet";
                        var pkiFolder = pkiSafe.findKeySafeFolderByName(targetFolderName);
                        // Unlike the read path, the folder is created when absent.
                        if (pkiFolder == null) { pkiFolder = pkiSafe.openKeySafeFolder(targetFolderName); }
                        using (var folder = pkiFolder)
                        {
                            // Only an existing file can already hold a document token, so the
                            // search for the old one is skipped otherwise.
                            if (fileexists)
                            {
                                using (var enumtoken = pkiFolder.getEnumDataToken())
                                    if (enumtoken != null)
                                    {
                                        while (!enumtoken.isEndData())
                                        {
                                            if ("idpassword".Equals(enumtoken.getNVStr("Title"), StringComparison.OrdinalIgnoreCase) &&
                                                "xml".Equals(enumtoken.getNVStr("Ext"), StringComparison.OrdinalIgnoreCase))
                                            {
                                                using (var data = enumtoken.getData())
                                                {
                                                    // Only the first token with matching Title and Ext
                                                    // is destroyed, and its type is not checked here.
                                                    // The loop then stops.
                                                    data.destroy();
                                                    break;
                                                }
                                            }
                                            enumtoken.nextData();
                                        }
                                    }
                            }


                            // テンポラリディレクトリにファイルを保存
                            var temporaryPath = System.IO.Path.GetTempPath();
                            // The document is staged under a fixed name in the temp folder because
                            // the token is added from a file path. The file is deleted right after
                            // it is added, whether or not adding succeeds.
                            var temporaryFolder = System.IO.Path.Combine(temporaryPath, "Legal");
                            System.IO.Directory.CreateDirectory(temporaryFolder);

                            // The base name and extension match the Title and Ext that both token
                            // searches look for.
                            var tempFile = System.IO.Path.Combine(temporaryFolder, "idpassword.xml");
                            try
                            {
                                xd.Save(tempFile);
                                pkiFolder.addFileDataToken(tempFile, IntPtr.Zero);
                            }
                            finally
                            {
                                System.IO.File.Delete(tempFile);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps every failure from opening the safe to adding the token.
                throw new TokinetShinseiUserSafeException("オンライン申請利用者電子金庫アクセスエラー", ex);
            }

            // True means saved; false is returned only for a null entry or empty id.
            return true;
        }


        // 申請者情報XMLドキュメントのロード
        private XmlDocument LoadShinseisyaSafeDocument(bool noneIsNull = false)
        {
            try
            {
                using (com.PkiKeySafeMgr safeMgr = com.PkiKeySafeMgr.Instance)
                {
                    // Always opened with false here, unlike the add path, which passes true when
                    // the file is missing.
                    using (com.PkiKeySafe pkiSafe = safeMgr.openKeySafeEz(false, _filepath, KEY_SAFE_USER_ID, KEY_SAFE_USER_PW, IntPtr.Zero))
                    {
                        var targetFolderName = "tokinet";
                        // The folder is looked up but never created here, so reading a safe
                        // without a "tokinet" folder fails and is reported as an access error,
                        // or gives null with noneIsNull.
                        using (var folder = pkiSafe.findKeySafeFolderByName(targetFolderName))
                        {
                            if (folder == null && noneIsNull) { return null; }
                            using (var enumtoken = folder.getEnumDataToken())
                                if (enumtoken != null)
                                {
                                    while (!enumtoken.isEndData())
                                    {
                                        if ("idpassword".Equals(enumtoken.getNVStr("Title"), StringComparison.OrdinalIgnoreCase) &&
                                            "xml".Equals(enumtoken.getNVStr("Ext"), StringComparison.OrdinalIgnoreCase))
                                        {
                                            using (var data = enumtoken.getData())
                                            {
                                                // A token with the right title but another type is
                                                // passed over and the search continues.
                                                if (data.getDataTokenType() == KEYSAFE_DT_XML)
                                                {
                                                    // exportTo returns an object; it is cast to a byte
                                                    // array and parsed from memory.
                                                    byte[] buf = (byte[])data.exportTo();
                                                    using (var msIn = new MemoryStream(buf))
                                                    {
                                                        var xdoc = new XmlDocument();
                                                        // With no resolver, parsing the stored bytes does
                                                        // not fetch external DTDs or entities.
                                                        xdoc.XmlResolver = null;
                                                        xdoc.Load(msIn);
                                                        return xdoc;
                                                    }
                                                }
                                            }
                                        }
                                        enumtoken.nextData();
                                    }
                                }
                        }
                    }
                }

                // Reached when no readable idpassword.xml token exists. Unless noneIsNull asks for
                // null, it is wrapped by the catch below like any other failure.
                if (noneIsNull) { return null; }
                throw new Exception("利用者情報XMLへアクセスできませんでした");
            }
            catch (Exception ex)
            {
                // Also wraps the generic exception thrown just above, so callers see one exception
                // type for a missing document and for safe errors.
                throw new TokinetShinseiUserSafeException("オンライン申請利用者電子金庫アクセスエラー", ex);
            }
        }
        #endregion

    }

    #region クラス : 申請ID（バランス・チェック利用者）

    /// <summary>
    /// Holds one Item of the stored document. hidden is written as "1" or "0", and Memo becomes the
    /// Memo child element's text.
    /// </summary>
    public class TokinetShinseiUserID
    {
        /// <summary>利用者ID</summary>
        public string id { get; set; }
        /// <summary>利用者パスワード</summary>
        public string password { get; set; }
        /// <summary>電子金庫でプルダウンメニューに非表示するか</summary>
        public bool hidden { get; set; }
        /// <summary>管理者が任意に指定するメモ</summary>
        public string Memo { get; set; }

        public TokinetShinseiUserID()
        {
        }
    }

    #endregion

    /// <summary>
    /// Thrown by GetShinseiUserPassword when no stored id matches. UserName holds the trimmed name
    /// that was searched for.
    /// </summary>
    public class TokinetShinseiUserNotFoundException : Exception
    {
        private string _userName;

        public TokinetShinseiUserNotFoundException(string userName)
            : base(string.Format("利用者({0})の情報は登録されていません", userName))
        {
            _userName = userName;
        }

        public string UserName
        {
            get { return _userName; }
        }

    }

}
