/*
 * Finds identification entries in a case's public documents, lets the user pick one, and decrypts
 * its barcode data. LoadTokiShikibetsuInfos stores each entry's encrypted text in _encrypted,
 * keyed by the info object. DecrypteTokiShikibetsuJoho looks that text up again, so it accepts
 * only info objects that the shared Instance itself loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.Util;
using Legal.Sikibetu.Teikyou.UI.BukkenControl;
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.Util
{
    /// <summary>
    /// 公文書から登記識別情報を取り出す。
    /// 案件フォルダの Kobunsho フォルダ（無ければ Kobunsho.zip を展開したもの）の公文書データセットの XML で、
    /// 属性 hdobango を持つ要素が登記識別情報1件：本文は暗号化されたバーコード情報、属性 codesize / modulewidth / dpi はその画像の作り方。
    /// </summary>
    public class KobunshoUtil
    {
        private static KobunshoUtil _Instance = null;

        /// <summary>暗号化されたバーコード情報（取り出した情報ごと）</summary>
        private Dictionary<TokiShikibetsuInfo, string> _encrypted = new Dictionary<TokiShikibetsuInfo, string>();

        public static KobunshoUtil Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new KobunshoUtil();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// 案件の公文書の登記識別情報を一覧から選ばせる。公文書が無いか、選ばなかった時は null。
        /// </summary>
        public TokiShikibetsuInfo[] ShowKobunshoSentaku(JalsaLia.QUABEVIK.Box.OlAnkenSelect.IBoxSummary summary)
        {
            // If the case has no Kobunsho folder yet, Kobunsho.zip is expanded into a folder under
            // the temp path, which the finally block deletes.
            string ankenFolder = OLAnkenUtil.GetAnkenFolder(summary.AnkenID.ToString());
            string expandDir = Path.Combine(ankenFolder, "Kobunsho");
            string tempDir = null;
            try
            {
                if (!Directory.Exists(expandDir))
                {
                    string zip = Path.Combine(ankenFolder, "Kobunsho.zip");
                    if (!File.Exists(zip))
                    {
                        System.Windows.MessageBox.Show("公文書は未取得です", "公文書");
                        return null;
                    }
                    // A new GUID for each call keeps repeated calls from sharing one expansion
                    // folder.
                    tempDir = Path.Combine(Path.GetTempPath(), @"Legal\TokinetAnken", Guid.NewGuid().ToString("N"));
                    KobunshoArchive.ExpandKobunshoZip(zip, tempDir);
                    expandDir = tempDir;
                }

                TokiShikibetsuInfo[] infos = this.LoadTokiShikibetsuInfos(expandDir);
                if (infos.Length == 0)
                {
                    System.Windows.MessageBox.Show("公文書に登記識別情報がありません", "公文書");
                    return null;
                }

                TokiSikibetuSelectorVM vm = new TokiSikibetuSelectorVM(infos);
                TokiSikibetuInfoSelectorDialog dialog = new TokiSikibetuInfoSelectorDialog();
                dialog.DataContext = vm;
                if (dialog.ShowDialog() != true)
                {
                    return null;
                }
                // Only the view's current item is taken, so the array holds at most one entry;
                // with no current item the result is null.
                TokiShikibetsuInfoVM selected = vm.CollectionView.CurrentItem as TokiShikibetsuInfoVM;
                return selected == null ? null : new TokiShikibetsuInfo[] { selected.Info };
            }
            finally
            {
                // Runs on every exit, including the early returns and exceptions. An existing
                // Kobunsho folder is never deleted, because tempDir stays null for it.
                if (tempDir != null && Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, true);
                }
            }
        }

        /// <summary>
        /// 展開済みの公文書の全データセットから登記識別情報を読む（データセット・ファイルの名前順）。
        /// </summary>
        public TokiShikibetsuInfo[] LoadTokiShikibetsuInfos(string expandDir)
        {
            List<TokiShikibetsuInfo> result = new List<TokiShikibetsuInfo>();
            KobunshoArchive archive = KobunshoArchive.Open(expandDir);
            foreach (KobunshoDataSetInfo dataSet in archive.KobunshoInformations)
            {
                // Searches every subfolder of each dataset. The ordinal sort fixes the order
                // whatever the file system returns, e.g. 'B.xml' comes before 'a.xml'.
                string[] files = Directory.GetFiles(Path.Combine(expandDir, dataSet.DirectoryName), "*.xml", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    XmlDocument doc = new XmlDocument();
                    try
                    {
                        doc.Load(file);
                    }
                    catch (XmlException)
                    {
                        // A file that is not well-formed XML is skipped; other load errors, such
                        // as an IOException, propagate.
                        continue;
                    }
                    // Any element at any depth that carries hdobango counts, so one file can yield
                    // several entries.
                    foreach (XmlElement element in doc.SelectNodes("//*[@hdobango]"))
                    {
                        TokiShikibetsuInfo info = new TokiShikibetsuInfo();
                        info.FileName = Path.GetFileName(file);
                        info.HdoBango = element.GetAttribute("hdobango");
                        // int.Parse throws when one of these attributes is missing or is not an
                        // integer, and that ends the whole load.
                        info.CodeSize = int.Parse(element.GetAttribute("codesize"));
                        info.ModuleWidth = int.Parse(element.GetAttribute("modulewidth"));
                        info.Dpi = int.Parse(element.GetAttribute("dpi"));
                        info.Password = string.Empty;
                        // Keys compare by reference, since TokiShikibetsuInfo defines no Equals.
                        // Each loaded object gets its own slot, and a separate object with the
                        // same field values is not found.
                        _encrypted[info] = element.InnerText.Trim();
                        result.Add(info);
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// 登記識別情報のバーコード情報を金庫 key の鍵で復号する。パスワードが空なら入力させる。
        /// 成功すれば info に Password と DecryptedBarcodeJoho を入れて返す。失敗すれば null。
        /// </summary>
        public TokiShikibetsuInfo DecrypteTokiShikibetsuJoho(string key, TokiShikibetsuInfo info)
        {
            string encrypted;
            // A null info, or one that this instance did not load, gives null.
            if (info == null || !_encrypted.TryGetValue(info, out encrypted))
            {
                return null;
            }
            string password = info.Password;
            if (string.IsNullOrEmpty(password))
            {
                // The prompt shows the property number and file name so that the user can tell
                // which entry it is for. Cancel returns an empty string, which ends in null.
                password = Microsoft.VisualBasic.Interaction.InputBox(info.HdoBango + ":" + info.FileName, "パスワードの入力", "");
                if (string.IsNullOrEmpty(password))
                {
                    return null;
                }
            }
            byte[] decrypted = KinkoUtil.Instance.GetDecryptBarcodeJoho(key, password, encrypted);
            if (decrypted == null)
            {
                return null;
            }
            // The password is stored only after a successful decryption, so a failed attempt
            // leaves info unchanged and a later call with a stored password skips the prompt.
            info.Password = password;
            info.DecryptedBarcodeJoho = decrypted;
            return info;
        }
    }
}
