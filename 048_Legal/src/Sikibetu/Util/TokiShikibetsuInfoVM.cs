/*
 * Wraps one TokiShikibetsuInfo as a selection-list row, passing its number and file name through
 * and exposing the object itself as Info.
 */
namespace Legal.Sikibetu.Util
{
    /// <summary>
    /// 公文書選択の一覧の1行
    /// </summary>
    public class TokiShikibetsuInfoVM
    {
        public TokiShikibetsuInfoVM(TokiShikibetsuInfo info)
        {
            this.Info = info;
        }

        public TokiShikibetsuInfo Info { get; private set; }

        /// <summary>不動産番号</summary>
        public string HdoBango { get { return this.Info.HdoBango; } }

        /// <summary>公文書のファイル名</summary>
        public string FileName { get { return this.Info.FileName; } }
    }
}
