/*
 * Holds the settings and lazily opened data for creating one application folder. File names given
 * without a directory are resolved against the directory of SessionFileName, so SessionFileName
 * must be set before DataFileFullPath or GetFullPath is used on bare names. Attachment,
 * court-document and exfont lists are built up through Add methods and handed out as array copies.
 * A non-empty HoseiAttainmentPkgFolder marks an amendment; the original folder and its submit
 * items are then opened on first access and cached. The created folder, its fee amount and the
 * form definition are also loaded on demand, and Status combines the shared error list with
 * whether a created folder path exists.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Legal.FENROBEX.Tokinet.DataModel;
using Legal.G2Bridge.LFenrobexShinseishoCheck;
using Legal.FENROBEX.Tokinet.DataModel.Common;
using static Legal.FENROBEX.Tokinet.DataModel.TokinetResources;

namespace Legal.G2Bridge.LTokinetShinseiCreator
{
    /// <summary>
    /// 事件作成コンテキストクラス
    /// </summary>
    class AnkenCreatorCtx
    {
        /// <summary>
        /// セッションファイル名
        /// </summary>
        public string SessionFileName { get; set; }

        /// <summary>
        /// 作成した申請フォルダに対して検証処理を行うかどうか
        /// </summary>
        public bool DoValidationCheck { get; set; }

        /// <summary>
        /// 検証結果をテスト用にして送信するか
        /// </summary>
        public bool DoFenrobexScriptCheck { get; set; }

        /// <summary>
        /// データファイルパス
        /// </summary>
        public string DataFilePath { get; set; }

        /// <summary>
        /// フルパスのデータファイルパスの取得
        /// </summary>
        public string DataFileFullPath
        {
            get
            {
                // This resolves DataFilePath through GetFullPath, so a bare file name is looked up
                // in the session directory.
                return this.GetFullPath(this.DataFilePath);
            }
        }

        /// <summary>
        /// セッションディレクトリの取得
        /// </summary>
        public string GetSessionWorkDirectory()
        {
            //C#で指定したフルパスファイル名からディレクトリ名だけを抜き出す
            return Path.GetDirectoryName(this.SessionFileName);
        }

        /// <summary>
        /// 指定されたファイル名をフルパスにして返す
        /// </summary>
        public string GetFullPath(string fName)
        {
            // Take a session file at C:\work\s.ses. The name "data.xml" has no directory part, so
            // it becomes C:\work\data.xml. "sub\data.xml" has the directory "sub", so it is
            // returned unchanged, even though it is relative.
            string dir = Path.GetDirectoryName(fName);
            if (!string.IsNullOrEmpty(dir))
            {
                return fName;
            }
            return Path.Combine(this.GetSessionWorkDirectory(), fName);
        }

        /// <summary>
        /// Attachment names are kept in the order they were added. ToArray hands out a copy, so
        /// callers cannot change this list.
        /// </summary>
        private List<string> _annexList = new List<string>();
        /// <summary>
        /// 添付ファイルのリストの取得
        /// </summary>
        public string[] GetAnnexList()
        {
            return _annexList.ToArray();
        }
        /// <summary>
        /// 添付ファイルのリストの追加
        /// </summary>
        /// <param name="item"></param>
        public void AddAnnexList(string item)
        {
            _annexList.Add(item);
        }

        /// <summary>
        /// 裁判所提出用書面のリストの取得
        /// </summary>
        private List<string> _offdocList = new List<string>();
        public string[] GetOffDocList()
        {
            return _offdocList.ToArray();
        }
        public void AddOffDocList(string item)
        {
            _offdocList.Add(item);
        }

        /// <summary>
        /// Like the attachment list, this list only grows through its Add method and is read out as
        /// a copy.
        /// </summary>
        private List<string> _exfontset = new List<string>();
        public string[] GetExFontSet()
        {
            return _exfontset.ToArray();
        }
        public void AddExFontSet(string item)
        {
            _exfontset.Add(item);
        }

        /// <summary>
        /// This follows the same add-and-copy pattern as _exfontset.
        /// </summary>
        private List<string> _exfontlist = new List<string>();
        public string[] GetExFontList()
        {
            return _exfontlist.ToArray();
        }
        public void AddExFontList(string item)
        {
            _exfontlist.Add(item);
        }

        /// <summary>
        /// 手続き種別コード
        /// </summary>
        public string TetsudukiID { get; set; }

        public string Nofusya { get; set; }

        /// <summary>
        /// 補正初回申請フォルダのパス
        /// </summary>
        public string HoseiAttainmentPkgFolder { get; set; }

        private SdsShinseiFolder _shokaiShinseiFolder;
        public bool HoseiAddAnexFileFlag { get; set; }
        /// <summary>
        /// An amendment is recognised only by a non-empty original-folder path. No other field
        /// affects this.
        /// </summary>
        public Boolean IsHosei
        {
            get
            {
                if (!string.IsNullOrEmpty(this.HoseiAttainmentPkgFolder))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 補正初回申請フォルダプロパティ
        /// </summary>
        public SdsShinseiFolder ShokaiShinseiFolder
        {
            get
            {
                // The folder is opened once and then cached. If opening fails, the exception is
                // wrapped with its message and the field stays null, so the next access tries
                // again. For a non-amendment the property returns null.
                if (_shokaiShinseiFolder == null && this.IsHosei)
                {
                    try
                    {
                        _shokaiShinseiFolder = SdsShinseiFolder.Open(HoseiAttainmentPkgFolder);
                    }
                    catch (Exception ex)
                    {
                        var msg = "補正元の初回申請フォルダをオープンできません(詳細：" + ex.Message + ")";
                        throw new Exception(msg, ex);
                    }
                }
                return _shokaiShinseiFolder;
            }
        }

        private SdsSubmitShinseiItemCollection _shokaiSubmitItems;
        /// <summary>
        /// 補正初回申請フォルダのSubmit要素リストプロパティ
        /// </summary>
        public SdsSubmitShinseiItemCollection ShokaiSubmitItems
        {
            get
            {
                // For a non-amendment this returns null. For an amendment it may throw through
                // ShokaiShinseiFolder when the original folder cannot be opened.
                if (_shokaiSubmitItems == null && this.IsHosei)
                {
                    _shokaiSubmitItems = this.ShokaiShinseiFolder.GetSubmitItems();
                }
                return _shokaiSubmitItems;
            }
        }

        public bool Status
        {
            get
            {
                // Status is true only when no errors have been recorded and a created folder path
                // has been set.
                if (this.ErrorItems.ErrorCount == 0 && !string.IsNullOrEmpty(this.CreatedShinseiFolderPath))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 申請フォルダに記録された納付額の取得
        /// </summary>
        public decimal NofuGaku
        {
            get
            {
                // The amount is read through ShinseiFolder, so it throws while
                // CreatedShinseiFolderPath is empty.
                return this.ShinseiFolder.IndexRdf.Commission.TesuryoGaku;
            }
        }

        public string ShokaiShinseiBangou { get; set; }


        public IPkgCheckCtx CheckCtx { get; set; }


        /// <summary>
        /// 実際に作成された、申請データフォルダへのフルパス
        /// </summary>
        public string CreatedShinseiFolderPath { get; set; }

        /// <summary>
        /// 申請フォルダプロパティ
        /// </summary>
        private SdsShinseiFolder _shinseiFolder;

        /// <summary>
        /// 手数料小額納付書作成モジュールへ送信するデータをカプセル化した親クラスのプロパティ
        /// </summary>
        public SdsShinseiFolder ShinseiFolder
        {
            get
            {
                // The folder is opened on first access and then cached. Setting
                // CreatedShinseiFolderPath to a new value later does not reopen it.
                if (_shinseiFolder == null)
                {
                    if (string.IsNullOrEmpty(CreatedShinseiFolderPath))
                    {
                        throw new Exception("CreatedShinseiFolderPathが設定されていな状態で呼び出された");
                    }

                    _shinseiFolder = SdsShinseiFolder.Open(CreatedShinseiFolderPath);
                }
                return _shinseiFolder;
            }
        }


        private IYoshiki _yoshiki;

        /// <summary>
        /// 書式情報の取得
        /// </summary>
        public IYoshiki GetYoshiki()
        {
            // The form is looked up once by procedure ID and cached. A change to TetsudukiID after
            // the first call has no effect.
            if (_yoshiki == null)
            {
                if (string.IsNullOrEmpty(TetsudukiID))
                {
                    throw new ArgumentNullException("TesutukiIDが指定されていません");
                }
                _yoshiki = TokinetResources.Resources.YoshikiManager.GetLatestYoshikiByTetsuzukiID(TetsudukiID);
            }
            return _yoshiki;
        }

        /// <summary>
        /// One error list lasts for the whole context. Callers add to it through ErrorItems, and
        /// Status checks its count.
        /// </summary>
        private ErrorItemList _errItems = new ErrorItemList();
        public ErrorItemList ErrorItems
        {
            get
            {
                return _errItems;
            }
        }
    }
}
