/*
 * Opens a modal viewer for an identification file. View classifies the file as offer (0), claim
 * (1) or right-specific (2): first by a key in the lower-cased path, then, if no key is found, by
 * element names inside the XML. It returns -1 when no kind is found and 0 after the dialog closes.
 * Each kind loads its own model, wraps it in its own view model and shows it in the shared
 * SikibetuViewer window.
 */
using System;
using System.Xml;
using System.Linq;
using System.Security.Cryptography;

using Legal.Sikibetu.Teikyou.Model;
using Legal.Sikibetu.Viewer.UI;
using Legal.Sikibetu.Viewer.VM;

namespace Legal.Sikibetu.Util.Private
{
    /// <summary>
    /// 表示用のユーティリティ
    /// </summary>
    class ViewUtil
    {
        #region 定義
        /// <summary>
        /// Kind codes returned by SikibetuViewKind; View accepts only 0 to 2.
        /// </summary>
        private const long SIKIBETU_VIEW_TYPE_TEIKYOU = 0;
        private const long SIKIBETU_VIEW_TYPE_TODOKEDE = 1;
        private const long SIKIBETU_VIEW_TYPE_TOKUTEIFILE = 2;
        #endregion

        #region プロパティ
        private static ViewUtil _Instatnce;
        /// <summary>
        /// Created on first access; the class holds no other state.
        /// </summary>
        public static ViewUtil Instance
        {
            get
            {
                if (_Instatnce == null)
                {
                    _Instatnce = new ViewUtil();
                }

                return _Instatnce;
            }
        }
        #endregion

        /// <summary>
        /// ファイルの識別情報区分を返す(ファイル名で取得)
        /// </summary>
        public long SikibetuViewKind(string filepath)
        {
            long ret = -1;

            // The whole path is lower-cased and searched, so a folder name containing a key also
            // decides the kind.
            string filename = filepath.ToLower();

            if (filename.Contains("offerform"))
            {
                ret = SIKIBETU_VIEW_TYPE_TEIKYOU;
            }
            else if (filename.Contains("claimform"))
            {
                ret = SIKIBETU_VIEW_TYPE_TODOKEDE;
            }
            else if (filename.Contains("rightspecific"))
            {
                ret = SIKIBETU_VIEW_TYPE_TOKUTEIFILE;
            }
            else
            {
                // Reached only when the path contains none of the three keys.
                ret = KakuninInXML(filepath);
            }

            return ret;
        }

        #region 識別情報チェック
        /// <summary>
        /// ファイルの識別情報区分を返す(中身で取得)
        /// </summary>
        private long KakuninInXML(string filepath)
        {
            long ret = -1;

            try
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(filepath);

                // The element is searched anywhere in the document, in the same priority order as
                // the path check.
                if (xml.GetElementsByTagName("識別情報提供情報").Count != 0)
                {
                    ret = SIKIBETU_VIEW_TYPE_TEIKYOU;
                }
                else if (xml.GetElementsByTagName("識別情報要求情報").Count != 0)
                {
                    ret = SIKIBETU_VIEW_TYPE_TODOKEDE;
                }
                else if (xml.GetElementsByTagName("権利者特定情報").Count != 0)
                {
                    ret = SIKIBETU_VIEW_TYPE_TOKUTEIFILE;
                }
            }
            catch
            {
                // A file that cannot be loaded as XML gives -1, so View opens no window.
                ret = -1;
            }

            return ret;
        }
        #endregion

        #region ビューア起動
        /// <summary>
        /// 識別情報ビューアを起動する
        /// </summary>
        public long View(string filepath)
        {
            long ret = -1;

            long kind = SikibetuViewKind(filepath);
            if (kind < 0 || kind > 2)
            {
                return ret;
            }

            switch (kind)
            {
                case SIKIBETU_VIEW_TYPE_TEIKYOU:
                    TeikyouView(filepath);
                    ret = 0;
                    break;
                case SIKIBETU_VIEW_TYPE_TODOKEDE:
                    TodokedeView(filepath);
                    ret = 0;
                    break;
                case SIKIBETU_VIEW_TYPE_TOKUTEIFILE:
                    TokuteiFileView(filepath);
                    ret = 0;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// 識別情報提供情報ビューアを起動する
        /// </summary>
        private void TeikyouView(string filepath)
        {
            SikibetuTeikyouValue val = new SikibetuTeikyouValue();
            val.Load(filepath);

            SikibetuViewer window = new SikibetuViewer();
            LTSViewerTeikyouVM vm = new LTSViewerTeikyouVM(window, val);
            window.DataContext = vm;

            // ShowDialog blocks until the window closes, so View returns 0 only afterwards.
            window.ShowDialog();
        }

        /// <summary>
        /// 識別情報要求情報ビューアを起動する
        /// </summary>
        private void TodokedeView(string filepath)
        {
            Legal.Sikibetu.Kenrisya.Model.TSJTodokedeData val = new Legal.Sikibetu.Kenrisya.Model.TSJTodokedeData();
            // The empty instance is replaced by the loader's result, which is null for an
            // unreadable file and is passed to the view model as is.
            val = SikibetuUtil.LoadClaimform(filepath);

            SikibetuViewer window = new SikibetuViewer();
            LTSViewerTodokedeVM vm = new LTSViewerTodokedeVM(window, val);
            window.DataContext = vm;

            window.ShowDialog();
        }

        /// <summary>
        /// 権利者用識別情報ファイルビューアを起動する
        /// </summary>
        private void TokuteiFileView(string filepath)
        {
            Legal.Sikibetu.Kenrisya.Model.TSJTokuteiFileData val = new Legal.Sikibetu.Kenrisya.Model.TSJTokuteiFileData();
            val = SikibetuUtil.LoadRightspecific(filepath);

            SikibetuViewer window = new SikibetuViewer();
            LTSViewerTokuteiFileVM vm = new LTSViewerTokuteiFileVM(window, val);
            window.DataContext = vm;

            window.ShowDialog();
        }
        #endregion
    }
}
