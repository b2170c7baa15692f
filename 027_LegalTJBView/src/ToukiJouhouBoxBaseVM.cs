/*
 * Base view model for a registration box that holds the box, builds the material and SyoukaiBangou
 * child collections from it, and exposes save and display text. Save writes the box and then the
 * SyoukaiBangou collection. IsExistInformer finds the first file whose name starts with "informer"
 * through GetInformerPath, checks the file's embedded date with IsJis2004Informer, and caches the
 * answer in _isExistInformer. The informer summary and detail texts are chosen from that cached
 * result.
 */
namespace Legal.TJBView
{
    using System;
    using System.IO;
    using Material;
    using SyoukaiBangou;
    using Ltkb = Legal.ToukiJouhouBox;
    using System.Windows.Threading;
    using System.Windows;

    /// <summary>
    /// 登記情報BOXのベースクラス
    /// </summary>
    public abstract class ToukiJouhouBoxBaseVM : BaseDataVM
    {
        // 占有している登記情報BOX
        protected Ltkb.ToukiJouhouBox _box;

        // 関連資料コレクション
        MaterialCollectionVM _materials;

        // 紹介番号コレクション
        SyoukaiBangouCollectionVM _syoukaiBangous;

        //InformerのCache
        protected bool? _isExistInformer = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="box">登記情報</param>
        public ToukiJouhouBoxBaseVM(Ltkb.ToukiJouhouBox box)
        {
            _box = box;

            //関連資料
            _materials = new MaterialCollectionVM(box);
            AddChild(_materials);

            //紹介番号
            _syoukaiBangous = new SyoukaiBangouCollectionVM(Path.Combine(box.RootDirectry, "Syoukai.xml"));
            AddChild(_syoukaiBangous);

            MaterialCache.CleanMarerialCache();
        }

        /// <summary>
        /// アプリ
        /// </summary>
        public TJBViewAppCtx Parent { get; set; }

        /// <summary>
        /// 登記情報BOXの種別
        /// </summary>
        public Ltkb.ToukiJouhouBoxType BoxType
        {
            get { return _box.BoxType; }
        }

        /// <summary>
        /// 登記情報BOXを保存する
        /// </summary>
        public void Save()
        {
            // The box is saved first, so if that call throws, the SyoukaiBangou collection is not
            // saved.
            _box.Save();
            _syoukaiBangous.Save();
        }

        /// <summary>
        /// Informerの存在する判断
        /// </summary>
        public bool IsExistInformer
        {
            get
            {
                // The value is computed once. It is set to false before the search, so any failure
                // below leaves a cached false, and later reads skip the directory scan.
                if (_isExistInformer == null)
                {
                    _isExistInformer = false;

                    string informerPath = GetInformerPath();

                    string szShotFilename = System.IO.Path.GetFileName(informerPath);
                    if (!String.IsNullOrEmpty(szShotFilename))
                    {
                        try
                        {
                            // The full name must start with "informer" in any letter case and must
                            // carry a date on or after the cutoff. A name shorter than eight
                            // characters throws here and is caught, giving false.
                            if (szShotFilename.Substring(0, 8).ToLower() == "informer"
                               && IsJis2004Informer(szShotFilename))
                            {
                                _isExistInformer = true;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                return (bool)_isExistInformer;
            }
        }
        protected string GetInformerPath()
        {
            try
            {
                // Returns the first match in the order that Directory.GetFiles gives, comparing
                // the first eight characters of each name without its extension. Shorter names
                // throw inside the inner try and are skipped.
                foreach (string target in Directory.GetFiles(_box.RootDirectry))
                {
                    if (!String.IsNullOrEmpty(target))
                    {
                        try
                        {
                            string szShotFilename = System.IO.Path.GetFileNameWithoutExtension(target);
                            if (szShotFilename.Substring(0, 8).ToLower() == "informer")
                            {
                                return target;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure while listing the directory is logged and shown to the user. The
                // method then returns the empty string, which IsExistInformer treats as no
                // informer.
                Log.Write(e);
                MessageBox.Show(e.Message);
            }

            return string.Empty;
        }

        protected bool IsJis2004Informer(string file)
        {
            try
            {
                // Characters 9 through 22 of the file name are taken, and the first eight of them
                // are read as year, month and day. The name therefore needs one skipped character
                // after "informer" and at least 23 characters. A short or non-numeric name, or an
                // invalid date, is caught and gives false.
                string szTempDate = System.IO.Path.GetFileName(file).Substring(9, 14);
                int year = int.Parse(szTempDate.Substring(0, 4));
                int month = int.Parse(szTempDate.Substring(4, 2));
                int day = int.Parse(szTempDate.Substring(6, 2));

                DateTime shotDate = new DateTime(year, month, day);
                DateTime compareDate = new DateTime(2013, 02, 09);
                // A date equal to the fixed cutoff also counts as a match.
                if (shotDate.CompareTo(compareDate) >= 0)
                {
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        public string CommentFooter
        {
            get
            {
                // IsReadOnly comes from the base class. Outside read-only mode the footer is
                // empty.
                if (IsReadOnly)
                {
                    return "読み取り専用で起動しています。";
                }
                return string.Empty;
            }
        }

        public string CommentInformerSummary
        {
            get
            {
                // Both informer texts read IsExistInformer, so whichever is read first triggers
                // the single directory scan.
                if (IsExistInformer)
                {
                    return "オンライン申請用物件情報（取得済）";

                }
                else
                {
                    return "オンライン申請用物件情報（未取得）";
                }
            }
        }

        public virtual string CommentInformerDetail
        {
            get
            {
                if (IsExistInformer)
                {
                    return "オンライン申請で使用する物件情報を取得済みです。";
                }
                else
                {
                    return "オンライン申請で使用する物件情報は取得されていません";
                }
            }
        }

        /// <summary>
        /// 関連資料
        /// </summary>
        public MaterialCollectionVM Materials
        {
            get
            {
                return _materials;
            }
        }

        /// <summary>
        /// 紹介番号
        /// </summary>
        public SyoukaiBangouCollectionVM SyoukaiBangous
        {
            get
            {
                return _syoukaiBangous;
            }
        }
    }
}
