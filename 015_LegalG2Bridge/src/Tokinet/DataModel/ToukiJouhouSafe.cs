/*
 * Keeps per-user account data in two stores: the user list and each user's type and memo in a
 * shared profile, and the passwords in a PKI key safe file. In the safe, the idpwd folder holds
 * the current password as a memo token titled with the user name, and the rireki folder holds one
 * XML file token per user listing stored passwords with their modify dates. Loads open the safe
 * without creating it and mostly turn failures into empty or null results. Saves create the safe
 * file when missing and replace a token by destroying the old one and adding a new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Legal.G2Bridge.G2ENV;
using Legal.LibComWrapper.PKI;
using JalsaLia.Util;
using JalsaLia.Util.IO;
using JalsaLia.Util.Xml;
using System.Xml;

namespace Legal.G2Bridge.Tokinet.DataModel
{

    public static class ToukiJouhouSafe
    {
        internal const string Safe_ID = "<SAFE_USER_ID>";
        internal const string Safe_PW = "<SAFE_PASSWORD>";

        /// <summary>
        /// Folder names inside the key safe: the first holds one memo token per user, the second
        /// one XML file token per user.
        /// </summary>
        internal const string Safe_Folder_IdPw = "idpwd";
        internal const string Safe_Folder_Rireki = "rireki";

        internal const string Profile_UserInfo_FilePath = @"Toukibo\Jouhou\UserInfo.ini";
        internal const string Profile_UserInfo_Section_Users = "Users";
        internal const string Profile_UserInfo_Key_UserId = "userid";
        internal const string Profile_UserInfo_Key_UserType = "accounttype";
        internal const string Profile_UserInfo_Key_Memo = "memo";

        /// <summary>
        /// Compared with getDataTokenType to tell a memo token (current password) from a file token
        /// (password list) when both share a title.
        /// </summary>
        private const uint DataTokenType_Memo = 1;
        private const uint DataTokenType_File = 2;

        public static string[] GetUserNameList() {
            // The Users section maps index keys to user names; only the names are returned.
            var section = G2ProfileService.LoadProfile(Profile_UserInfo_FilePath, Profile_UserInfo_Section_Users);
            return section.Values.ToArray();
        }

        public static bool ExistUser(string userName) {
            var users = GetUserNameList();
            // Exact, case-sensitive match against the listed names, with no trimming.
            return users.Contains(userName);
        }

        public static ToukijouhouUserInfo GetUserInfo(string userName) {
            var userInfo = new ToukijouhouUserInfo(userName);
            // A failed password read comes back as an empty string, and Modify is then the date of
            // the matching list entry, or null when none matches.
            userInfo.Password = GetUserPassword(userName);
            userInfo.Modify = GetUserPasswordModify(userName, userInfo.Password);
            var info = G2ProfileService.LoadProfile(Profile_UserInfo_FilePath, userName);
            // Keys missing from the user's own section leave the constructor defaults for UserType
            // and Memo.
            if (info.ContainsKey(Profile_UserInfo_Key_UserType)) {
                userInfo.UserType = info[Profile_UserInfo_Key_UserType];
            }
            if (info.ContainsKey(Profile_UserInfo_Key_Memo)) {
                userInfo.Memo = info[Profile_UserInfo_Key_Memo];
            }

            return userInfo;
        }

        public static void SetUserInfo(ToukijouhouUserInfo userInfo) {
            var found = false;
            var users = G2ProfileService.LoadProfile(Profile_UserInfo_FilePath, Profile_UserInfo_Section_Users);
            // Scanned by value, because the section's keys are index strings.
            foreach (var item in users) {
                if (userInfo.UserName.Equals(item.Value)) {
                    found = true;
                    break;
                }
            }
            if (!found) {
                // The new user gets the next index key; after keys 0, 1 and 2 it is "3", matching
                // the numbering DeleteUserInfo leaves behind.
                users[users.Count.ToString()] = userInfo.UserName;
                G2ProfileService.SaveSharedProfile(Profile_UserInfo_FilePath, Profile_UserInfo_Section_Users, users);
            }

            var bag = new KVBag();
            bag[Profile_UserInfo_Key_UserId] = userInfo.UserName;
            bag[Profile_UserInfo_Key_UserType] = userInfo.UserType;
            bag[Profile_UserInfo_Key_Memo] = userInfo.Memo;
            // The user's section is written whole, so UserType and Memo replace whatever was
            // stored.
            G2ProfileService.SaveSharedProfile(Profile_UserInfo_FilePath, userInfo.UserName, bag);

            // The safe is written only when the password differs from the stored one; a failed
            // read yields an empty string, so any non-empty password is then saved.
            var password = GetUserPassword(userInfo.UserName);
            if (!password.Equals(userInfo.Password)) {
                SaveUserPassword(userInfo.UserName, userInfo.Password);
            }
        }

        public static void DeleteUserInfo(string userName) {

            // Remaining names are copied into a new bag keyed 0, 1, 2 and so on, so the keys stay
            // contiguous: removing B from {0:A, 1:B, 2:C} gives {0:A, 1:C}.
            var users = new KVBag();
            var old = G2ProfileService.LoadProfile(Profile_UserInfo_FilePath, Profile_UserInfo_Section_Users);
            // Only keys "0" up to Count-1 are read, so an entry under any other key is dropped
            // from the rewritten section.
            for (var i = 0; i < old.Count; i++) {
                if (old.ContainsKey(i.ToString())) {
                    if (!userName.Equals(old[i.ToString()])) {
                        users[users.Count.ToString()] = old[i.ToString()];
                    }
                }
            }
            G2ProfileService.SaveSharedProfile(Profile_UserInfo_FilePath, Profile_UserInfo_Section_Users, users);

            // Saving an empty bag clears the user's own section.
            G2ProfileService.SaveSharedProfile(Profile_UserInfo_FilePath, userName, new KVBag());

            var path = G2ConnectionPath.TkjIDPasswordSafeFilePath;
            // Opened without creating a file; either folder may be absent, and its step is then
            // skipped.
            using (var safe = PkiKeySafeMgr.Instance.openKeySafeEz(false, path, Safe_ID, Safe_PW, IntPtr.Zero)) {
                using (var folder = safe.findKeySafeFolderByName(Safe_Folder_IdPw)) {
                    if (folder != null) {
                        // A null password only destroys the memo token, since SaveUserPasswordImpl
                        // adds nothing for an empty value.
                        SaveUserPasswordImpl(folder, userName, null);
                    }
                }

                using (var rireki = safe.findKeySafeFolderByName(Safe_Folder_Rireki)) {
                    if (rireki != null) {
                        // Null passwords and no lastUpdate destroy the XML file token without a
                        // date check and add nothing back.
                        SaveUserPasswordsImpl(rireki, userName, null, null);
                    }
                }
            }
        }

        public static string GetUserPassword(string userName) {
            // Trim throws on a null name before the try, so only failures inside LoadUserPassword
            // become an empty result.
            userName = userName.Trim();
            try {
                return LoadUserPassword(userName);
            } catch {
            }
            return string.Empty;
        }

        public static DateTime? GetUserPasswordModify(string userName, string userPassword) {
            // Returns the date of the first list entry whose password equals userPassword exactly;
            // no match, or an unreadable list, gives null.
            foreach (var password in GetUserPasswords(userName, false)) {
                if (password.Password.Equals(userPassword)) {
                    return password.Modify;
                }
            }
            return null;
        }

        public static ToukijouhouPassword[] GetUserPasswords(string userName, bool sortModify) {
            DateTime? lastUpdate;
            return GetUserPasswords(userName, sortModify, out lastUpdate);
        }

        public static ToukijouhouPassword[] GetUserPasswords(string userName, bool sortModify, out DateTime? lastUpdate) {
            lastUpdate = null;
            try {
                var list = LoadUserPasswords(userName, out lastUpdate);
                // Compares the text GetSimpleDateTimeString gives for each Modify, so the order is
                // only as chronological as that text.
                if (sortModify) {
                    list.Sort(delegate(ToukijouhouPassword x, ToukijouhouPassword y) {
                        return
                            string.Compare(
                                x.Modify.GetSimpleDateTimeString(),
                                y.Modify.GetSimpleDateTimeString()
                                );
                    });
                }
                return list.ToArray();
            } catch {
            }
            // Any error, including one during the sort, yields an empty array rather than an
            // exception.
            return new List<ToukijouhouPassword>().ToArray();
        }

        public static bool GetNextUserPassword(string userName, string password, out ToukijouhouPassword current, out ToukijouhouPassword next) {
            DateTime? lastUpdate;
            // Errors opening the safe are not caught here, unlike in GetUserPasswords.
            var list = LoadUserPasswords(userName, out lastUpdate);
            return GetNextUserPassword(list, userName, password, out current, out next);
        }

        /// <summary>
        /// Picks the password to use after the given one: the first entry after the match in list
        /// order that passes CheckPassword, or, if none follows, the first passing entry before it.
        /// For [A, B, C] with password B, next is C if C passes, otherwise A. The match itself is
        /// never chosen. Returns false with next null when the password is not in the list or no
        /// other entry passes; current stays set when it was found.
        /// </summary>
        public static bool GetNextUserPassword(List<ToukijouhouPassword> list, string userName, string password, out ToukijouhouPassword current, out ToukijouhouPassword next) {
            current = null;
            next = null;
            bool isNext;
            string messageDummy;
            foreach (var item in list) {
                isNext = true;
                // Before the match is seen, entries are tested only until one passes; that one is
                // kept as the wrap-around candidate and later ones are skipped.
                if (current == null) {
                    if (item.Password.Equals(password)) {
                        current = item;
                        isNext = false;
                    } else if (next != null) {
                        isNext = false;
                    }
                }

                if (isNext) {
                    if (ToukijouhouUserInfo.CheckPassword(item.Password, out messageDummy)) {
                        next = item;
                        // Once the match has been seen, the first passing entry replaces any
                        // wrap-around candidate and ends the scan.
                        if (current != null) {
                            break;
                        }
                    }
                }
            }

            // A candidate found while the password never matched is discarded.
            if (current == null) {
                next = null;
            }

            if (next == null) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Makes password the current one: replaces the user's memo token, then restamps the list
        /// entry with this password, or appends a new one, with the current time. The list is
        /// rewritten with no lastUpdate, so no date check is made, and every error is wrapped in
        /// ToukiJouhouUserSafeException.
        /// </summary>
        public static void SaveUserPassword(string userName, string password) {
            var userInfo = GetUserInfo(userName);
            try {
                var path = G2ConnectionPath.TkjIDPasswordSafeFilePath;
                using (var safe = OpenKeySafe(path, Safe_ID, Safe_PW)) {
                    using (var folder = safe.openKeySafeFolder(Safe_Folder_IdPw)) {
                        SaveUserPasswordImpl(folder, userName, password);
                    }
                    using (var rireki = safe.openKeySafeFolder(Safe_Folder_Rireki)) {
                        DateTime? lastUpdate;
                        var now = DateTime.Now;
                        // Read through the same open folder; a failed read yields an empty list,
                        // and the rewritten list then holds only this password.
                        var passwords = new List<ToukijouhouPassword>(LoadUserPasswordsImpl(rireki, userName, out lastUpdate));
                        ToukijouhouPassword currentPassword = null;
                        foreach (var item in passwords) {
                            // Only the first entry with the same password is restamped, so a
                            // repeated password changes one date and adds no duplicate.
                            if (item.Password == password) {
                                currentPassword = item;
                                currentPassword.Modify = now;
                                break;
                            }
                        }
                        if (currentPassword == null) {
                            currentPassword = new ToukijouhouPassword() { Password = password, Modify = now };
                            passwords.Add(currentPassword);
                        }
                        SaveUserPasswordsImpl(rireki, userName, passwords.ToArray(), null);
                    }
                }
            } catch (Exception ex) {
                throw new ToukiJouhouUserSafeException("登記情報電子金庫アクセスエラー", ex);
            }
        }

        /// <summary>
        /// Replaces the user's whole list; a non-null lastUpdate makes the write throw when the
        /// stored token is newer, and a null or empty array just deletes the list. Errors are not
        /// wrapped here.
        /// </summary>
        public static void SaveUserPasswords(string username, ToukijouhouPassword[] passwords, DateTime? lastUpdate) {
            var path = G2ConnectionPath.TkjIDPasswordSafeFilePath;
            using (var safe = OpenKeySafe(path, Safe_ID, Safe_PW)) {
                using (var folder = safe.openKeySafeFolder(Safe_Folder_Rireki)) {
                    SaveUserPasswordsImpl(folder, username, passwords, lastUpdate);
                }
            }
        }

        /// <summary>
        /// A fresh TkjPasswordConfig is loaded on each call, so callers get the defaults overlaid
        /// with whatever the files hold.
        /// </summary>
        public static TkjPasswordConfig LoadPasswordConfig() {
            var path = G2ConnectionPath.TkjIDPasswordSettingPath;
            var config = new TkjPasswordConfig();
            config.Load(path);
            return config;
        }

        public static void SavePasswordConfig(TkjPasswordConfig config) {
            var path = G2ConnectionPath.TkjIDPasswordSettingPath;
            config.Save(path);
        }

        /// <summary>
        /// Writes Config/NotSaveRireki holding True or False, replacing the option file;
        /// LoadRirekiOptionImpl reads it back.
        /// </summary>
        public static void SaveRirekiOption(bool noSave) {
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
            var root = doc.CreateElement("Config");
            doc.AppendChild(root);
            root.AppendNewChildElement("NotSaveRireki", noSave.ToString());

            var path = G2ConnectionPath.TkjIDPasswordOptionPath;
            using (var stream = IOUtils.OpenTransactStream(path, IOUtils.TransactStreamMode.Write)) {
                doc.Save(stream);
            }
        }

        /// <summary>
        /// Goes through the full settings load, so a non-Normal mode in the settings file makes
        /// this false even when the option file says True; any error also gives false.
        /// </summary>
        public static bool LoadRirekiOption() {
            try {
                var config = LoadPasswordConfig();
                return config.NotSaveRireki;
            } catch {
            }
            return false;
        }

        /// <summary>
        /// Reads the flag straight from the option file; bool.Parse accepts the True or False text
        /// SaveRirekiOption writes, and a missing file, missing element or other text all give
        /// false.
        /// </summary>
        internal static bool LoadRirekiOptionImpl() {
            try {
                var path = G2ConnectionPath.TkjIDPasswordOptionPath;
                using (var stream = IOUtils.OpenTransactStream(path, IOUtils.TransactStreamMode.Read)) {
                    var doc = new XmlDocument();
                    // With no resolver the document loads without fetching any external resource
                    // it refers to.
                    doc.XmlResolver = null;
                    doc.Load(stream);
                    var node = doc.SelectSingleNode(@"/Config/NotSaveRireki");
                    return bool.Parse(node.InnerText);
                }
            } catch {
            }
            return false;
        }

        private static string LoadUserPassword(string userName) {
            try {
                var path = G2ConnectionPath.TkjIDPasswordSafeFilePath;
                // Opened without creating the file; a missing idpwd folder makes the enumeration
                // fail inside the try, so that case also ends in the wrapped exception.
                using (var safe = PkiKeySafeMgr.Instance.openKeySafeEz(false, path, Safe_ID, Safe_PW, IntPtr.Zero)) {
                    using (var folder = safe.findKeySafeFolderByName(Safe_Folder_IdPw)) {
                        using (var token = folder.getEnumDataToken()) {
                            if (token != null) {
                                while (!token.isEndData()) {
                                    // Titles are compared exactly with the trimmed name; the first
                                    // memo token with that title wins, and a file token with the
                                    // same title is passed over.
                                    if (userName.Equals(token.getNVStr("Title"))) {
                                        using (var dataToken = token.getData()) {
                                            if (dataToken.getDataTokenType() == DataTokenType_Memo) {
                                                // The exported bytes are read as text by
                                                // StreamReader, which decodes UTF-8 unless a byte
                                                // order mark says otherwise.
                                                var bytes = dataToken.exportTo();
                                                using (var mem = new MemoryStream(bytes)) {
                                                    var reader = new StreamReader(mem);
                                                    return reader.ReadToEnd();
                                                }
                                            }
                                        }
                                    }
                                    token.nextData();
                                }
                            }
                        }
                    }
                }
                // Reached when no memo token matches; the catch below wraps this too, so callers
                // see ToukiJouhouUserSafeException either way.
                throw new Exception("パスワード情報Lへアクセスできませんでした");
            } catch (Exception ex) {
                throw new ToukiJouhouUserSafeException("登記情報電子金庫アクセスエラー", ex);
            }
        }


        /// <summary>
        /// Opens the safe without creating it; a missing rireki folder reaches
        /// LoadUserPasswordsImpl as null and comes back as an empty list.
        /// </summary>
        private static List<ToukijouhouPassword> LoadUserPasswords(string userName, out DateTime? lastUpdate) {
            lastUpdate = null;
            var path = G2ConnectionPath.TkjIDPasswordSafeFilePath;
            using (var safe = PkiKeySafeMgr.Instance.openKeySafeEz(false, path, Safe_ID, Safe_PW, IntPtr.Zero)) {
                using (var folder = safe.findKeySafeFolderByName(Safe_Folder_Rireki)) {
                    return LoadUserPasswordsImpl(folder, userName, out lastUpdate);
                }
            }
        }

        /// <summary>
        /// Returns the entries of the user's first XML file token in document order and sets
        /// lastUpdate from that token's Updt value. Any error is swallowed and returns the entries
        /// read so far, so a damaged file and a missing one both show up as a short or empty list.
        /// </summary>
        private static List<ToukijouhouPassword> LoadUserPasswordsImpl(PkiKeySafeFolder folder, string userName, out DateTime? lastUpdate) {
            lastUpdate = null;
            userName = userName.Trim();
            var passwords = new List<ToukijouhouPassword>();
            try {
                using (var token = folder.getEnumDataToken()) {
                    if (token != null) {
                        while (!token.isEndData()) {
                            // The token must match both the trimmed name and an xml extension,
                            // compared without case, which is how SaveUserPasswordsImpl names its
                            // temporary file.
                            if (userName.Equals(token.getNVStr("Title")) && "xml".Equals(token.getNVStr("Ext"), StringComparison.OrdinalIgnoreCase)) {
                                using (var dataToken = token.getData()) {
                                    if (dataToken.getDataTokenType() == DataTokenType_File) {
                                        // Updt is parsed as yyyy/MM/dd HH:mm:ss; this is the value
                                        // SaveUserPasswordsImpl later compares against before
                                        // overwriting.
                                        lastUpdate = token.getNVStr("Updt").GetDateTimeFromFormatString("yyyy/MM/dd HH:mm:ss");
                                        var bytes = dataToken.exportTo();
                                        using (var mem = new MemoryStream(bytes)) {
                                            var doc = new XmlDocument();
                                            doc.XmlResolver = null;
                                            doc.Load(mem);
                                            // //Auth finds Auth elements at any depth, not only
                                            // under Rireki.
                                            var nodes = doc.SelectNodes("//Auth");
                                            foreach (XmlElement node in nodes) {
                                                var pw = node.GetAttribute("Pw");
                                                var strModifyDate = node.GetAttribute("ModifyDate");
                                                var modifyDate = strModifyDate.GetDateTimeFromSimpleDateTimeString();
                                                // Entries with an empty Pw attribute are dropped.
                                                if (!string.IsNullOrEmpty(pw)) {
                                                    passwords.Add(new ToukijouhouPassword() { Password = pw, Modify = modifyDate });
                                                }
                                            }
                                        }
                                        // Stops after the first matching file token, so further
                                        // tokens with the same title are ignored.
                                        break;
                                    }
                                }
                            }
                            token.nextData();
                        }
                    }
                }
            } catch (Exception) {
            }
            return passwords;
        }

        /// <summary>
        /// Destroys the user's first memo token and, when password is non-empty, adds a new one
        /// titled with the trimmed name; a null or empty password therefore only deletes.
        /// </summary>
        private static void SaveUserPasswordImpl(PkiKeySafeFolder folder, string username, string password) {
            username = username.Trim();
            using (var token = folder.getEnumDataToken()) {
                if (token != null) {
                    while (!token.isEndData()) {
                        if (username.Equals(token.getNVStr("Title"))) {
                            using (var dataToken = token.getData()) {
                                if (dataToken.getDataTokenType() == DataTokenType_Memo) {
                                    dataToken.destroy();
                                    break;
                                }
                            }
                        }
                        token.nextData();
                    }
                }
            }
            if (!string.IsNullOrEmpty(password)) {
                folder.addMemoDataToken(username, password, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Destroys the user's first XML file token and writes a new one from passwords. With
        /// lastUpdate set, a stored Updt later than it throws before anything is destroyed: loaded
        /// at 10:00:00 and found at 10:05:00 means the list changed in between. A null or empty
        /// array leaves the user with no list.
        /// </summary>
        private static void SaveUserPasswordsImpl(PkiKeySafeFolder folder, string username, ToukijouhouPassword[] passwords, DateTime? lastUpdate) {
            using (var token = folder.getEnumDataToken()) {
                if (token != null) {
                    while (!token.isEndData()) {
                        // username is matched as given here, without trimming.
                        if (username.Equals(token.getNVStr("Title")) && "xml".Equals(token.getNVStr("Ext"), StringComparison.OrdinalIgnoreCase)) {
                            if (lastUpdate != null) {
                                var update = token.getNVStr("Updt").GetDateTimeFromFormatString("yyyy/MM/dd HH:mm:ss");
                                if ((update != null) && (update.Value > lastUpdate.Value)) {
                                    throw new Exception("他の端末で更新されている可能性があります。");
                                }
                            }
                            using (var dataToken = token.getData()) {
                                dataToken.destroy();
                                break;
                            }
                        }
                        token.nextData();
                    }
                }
            }
            if ((passwords != null) && (passwords.Length > 0)) {
                // Builds AuthInfo with a Ctx element (Uid plus empty SuPW, Kubun and Memo) and a
                // Rireki element holding one Auth per entry with Pw and ModifyDate, the shape
                // LoadUserPasswordsImpl reads back.
                var doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
                var root = doc.CreateElement("AuthInfo");
                doc.AppendChild(root);
                root.SetAttribute("ID", string.Empty);
                var ctx = root.AppendNewChildElement("Ctx");
                ctx.AppendNewChildElement("Uid", username);
                ctx.AppendNewChildElement("SuPW", "");
                ctx.AppendNewChildElement("Kubun", "");
                ctx.AppendNewChildElement("Memo", "");
                var rireki = root.AppendNewChildElement("Rireki");
                foreach (var item in passwords) {
                    var auth = rireki.AppendNewChildElement("Auth");
                    auth.SetAttribute("Pw", item.Password);
                    auth.SetAttribute("ModifyDate", item.Modify.GetSimpleDateTimeString());
                }
                // The file token is added from a temporary file named after the user. Saving it
                // assumes the VendorWork folder under the temp path already exists. The file is
                // deleted after import, whether or not adding succeeds.
                var path = Path.Combine(Path.Combine(Path.GetTempPath(), "VendorWork"), username + ".xml");
                try {
                    doc.Save(path);
                    folder.addFileDataToken(path, IntPtr.Zero);
                }
                finally {
                    File.Delete(path);
                }
            }
        }

        /// <summary>
        /// Creates a new safe file when none exists at the path, so the save paths work on first
        /// use; the load paths call openKeySafeEz with false directly.
        /// </summary>
        private static PkiKeySafe OpenKeySafe(string pwszFilePath, string pwszUsrName, string pwszPwd) {
            bool openNew = false;
            if (!File.Exists(pwszFilePath)) {
                openNew = true;
            }
            return PkiKeySafeMgr.Instance.openKeySafeEz(openNew, pwszFilePath, pwszUsrName, pwszPwd, IntPtr.Zero);
        }
    }
}
