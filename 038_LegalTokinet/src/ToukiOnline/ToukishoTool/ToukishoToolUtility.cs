/*
 * Shows the registry-office selection dialog and looks up office records by name or code for a
 * site kind. ShowSelectDialog loads the last-used prefecture from an XML file under the temp
 * folder and puts it into the condition context. It then shows the dialog through a
 * TransparentWindow and, on confirmation, saves the chosen prefecture back before returning the
 * selected record. The lookup methods scan the site set that the resource manager returns for the
 * kind. One shared instance is created on first access through Instance.
 */
using JalsaLia.Util.Logging;
using System;
using System.Windows;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.DataModel;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;

namespace Legal.Tokinet.ToukiOnline.ToukishoTool
{
    /// <summary>
    /// 登記所名「検索」ツール、「選択」ダイアログ
    /// </summary>
    public class ToukishoToolUtility
    {

        #region ロガーの定義

        /// <summary>
        /// このクラスのロガー
        /// </summary>
        private static ILog Log = Logger.GetLog(typeof(ToukishoToolUtility));

        #endregion

        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        private static ToukishoToolUtility _instance = null;
        /// <summary>
        /// Creates the shared instance on the first read and returns that same object on later
        /// reads.
        /// </summary>
        public static ToukishoToolUtility Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ToukishoToolUtility();
                }
                return _instance;
            }
        }

        /// <summary>
        /// XPathによるXMLの値を取得
        /// </summary>
        private string GetXPathValue(XNode node, string xpath)
        {
            // Any exception from the query is swallowed, so a bad expression and a missing element
            // both give an empty string, and callers cannot tell an empty value from an absent
            // one.
            try
            {
                XElement xe = node.XPathSelectElement(xpath);
                if (xe != null)
                {
                    return xe.Value;
                }
            }
            catch
            {
            }
            return string.Empty;
        }
        /// <summary>
        /// XPathによるXMLの値を設定
        /// </summary>
        private bool SetXPathValue(XNode node, string xpath, string value)
        {
            // Only updates an element that already exists; it returns false when nothing matches
            // or the query throws, which lets the caller append the element instead.
            try
            {
                XElement xe = node.XPathSelectElement(xpath);
                if (xe != null)
                {
                    xe.Value = value;
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// 登記所選択ダイアログを表示
        /// </summary>
        /// <param name="kubun">登記所サイト区分</param>
        /// <param name="tokishoSet">登記所セット</param>
        /// <param name="ctx">登記所情報要求コンテキスト</param>
        /// <returns>選択結果、キャンセル時はnull</returns>
        public ISiteDataRecord ShowSelectDialog(
            TokishoSiteSetKubun kubun,
            ITokishoSiteSet tokishoSet,
            ToukishoConditionCtx ctx)
        {
            // 前回終了時の検索条件を取得
            string file = Path.Combine(
                Path.GetTempPath(),
                "Legal\\LTApps\\ToukishoTool.xml");
            XDocument xml = null;
            if (File.Exists(file))
            {
                xml = XDocument.Load(file);
            }
            else
            {
                xml = new XDocument();
                // The root element matters because the save step appends Prefecture under
                // xml.Root.
                xml.Add(new XElement("ToukishoTool"));      // 子要素付加失敗対策に作成時に子要素を一つ付加する

            }

            #region 都道府県を前回値にする
            // The stored prefecture is used only when the caller supplied none; the //Prefecture
            // query finds the element at any depth.
            if (string.IsNullOrEmpty(ctx.Prefecture) && xml != null)
            {
                string pref = GetXPathValue(xml, @"//Prefecture");
                if (!string.IsNullOrEmpty(pref))
                {
                    ctx.Prefecture = pref;
                }
            }
            #endregion

            ToukishoSiteVM vm = new ToukishoSiteVM(
                kubun,
                tokishoSet,
                ctx);
            ToukishoSelectDialog wnd = new ToukishoSelectDialog();
            // The main window becomes the owner only when it exists and is not itself a
            // ToukishoSelectDialog; otherwise the dialog is centred on screen.
            if (Application.Current.MainWindow != null &&
                Application.Current.MainWindow.GetType() != wnd.GetType())
            {
                wnd.Owner = Application.Current.MainWindow;
            }
            else
            {
                wnd.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            wnd.DataContext = vm;
            // The dialog is handed to a TransparentWindow that is shown modally, and wnd's
            // DialogResult is read once that call returns.
            TransparentWindow transpWnd = new TransparentWindow();
            transpWnd.ViewWindow = wnd;

            transpWnd.ShowDialog();
            // DialogResult is nullable, and both null and false count as cancel: null is returned
            // and the file is not written.
            if (wnd.DialogResult != null && wnd.DialogResult.Value)
            {

                #region 次回表示用に都道府県を保存する
                if (xml != null)
                {
                    if (!string.IsNullOrEmpty(vm.Prefecture))
                    {
                        // When the file has no Prefecture element yet, SetXPathValue returns false
                        // and a new element is appended under the root.
                        if (!SetXPathValue(xml, "/ToukishoTool/Prefecture", vm.Prefecture))
                        {
                            xml.Root.Add(new XElement("Prefecture", vm.Prefecture));
                        }

                    }
                    // The folder under the temp path may not exist yet, so it is created first;
                    // the file is rewritten even when no prefecture was chosen.
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    xml.Save(file);
                }
                #endregion

                return vm.SelectedItem;
            }
            return null;
        }

        /// <summary>
        /// 登記所名から登記所コードを検索して取得
        /// </summary>
        /// <param name="kubun">登記所サイト区分</param>
        /// <param name="toukishoMei">登記所名</param>
        public ISiteDataRecord GetToukishoCode(TokishoSiteSetKubun kubun, string toukishoMei)
        {
            // Returns the first record whose office name matches exactly (case-sensitive string
            // equality), or null; unlike ExistToukishoCode, validity dates are not checked.
            ITokishoSiteSet set = G2TokinetResourceManager.Resources.TokishoSiteManager.GetSiteSetByKubun(kubun);
            foreach (ISiteDataRecord rec in set)
            {
                if (rec.ToukisyoName == toukishoMei)
                {
                    return rec;
                }
            }
            return null;
        }

        /// <summary>
        /// 指定された登記所コードが現在適用可能かチェック
        /// </summary>
        /// <param name="kubun">登記所サイト区分</param>
        /// <param name="toukishoCode">登記所コード</param>
        public bool ExistToukishoCode(TokishoSiteSetKubun kubun, string toukishoCode)
        {
            ITokishoSiteSet set = G2TokinetResourceManager.Resources.TokishoSiteManager.GetSiteSetByKubun(kubun);
            // Taking now once means every record is judged against the same moment.
            DateTime now = DateTime.Now;
            // Any exception during the scan is swallowed and reported as false.
            try
            {
                // A record counts only when its start is set and not in the future, and its end is
                // unset or still ahead. For example, an end exactly equal to now has already
                // expired.
                foreach (ISiteDataRecord rec in set)
                {
                    // 登記所情報レコードの適用期間が不正な場合は除外する
                    if (rec.StartDateTime == null ||
                        rec.StartDateTime.Value.CompareTo(now) > 0)
                    {
                        continue;
                    }
                    if (rec.EndDateTime != null)
                    {
                        if (rec.EndDateTime.Value.CompareTo(now) <= 0)
                        {
                            continue;
                        }
                    }
                    // 指定された登記所コードが存在するかチェック
                    if (rec.ToukisyoCode == toukishoCode)
                    {
                        return true;
                    }

                }
            }
            catch
            {
            }
            return false;
        }
    }
}
