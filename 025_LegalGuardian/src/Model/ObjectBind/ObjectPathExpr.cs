/*
 * Turns a path expression, optionally wrapped in 【 】, into a chain of ObjectPathItem segments
 * split on '・', then binds or counts through its final segment. Each segment is created with this
 * expression and the segment before it, so the last item carries the link back through the chain.
 * Parse appends, so parsing twice on one instance extends the existing chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Legal.Guardian.Model.ObjectBind
{
    ///概要
    ///オブジェクトパス式です。
    internal class ObjectPathExpr
    {

        ///概要
        ///パス式の文字列から初期化します。
        ///引数
        ///パス式文字列
        public ObjectPathExpr(string expr)
            : this()
        {
            Parse(expr);
        }

        /// <summary>
        /// ObjectPathItemのリストです
        /// </summary>
        private List<ObjectPathItem> items = new List<ObjectPathItem>();


        ///概要
        ///デフォルトのコンストラクタです
        public ObjectPathExpr()
        {
        }

        ///概要
        ///文字列をパースして、解釈します。
        ///引数
        ///パス式文字列（String）
        public void Parse(string expr)
        {
            string trimExpr = trimKakko(expr);
            while (true)
            {
                // For example, "【a・b】" trims to "a・b" and yields the items "a" then "b"; a
                // trailing '・' leaves an empty final item.
                int pos = trimExpr.IndexOf('・');
                if (pos < 0)
                {
                    AddItem(trimExpr);
                    break;
                }
                string itemExpr = trimExpr.Substring(0, pos);
                trimExpr = trimExpr.Remove(0, pos + 1);
                AddItem(itemExpr);
            }
        }


        private void AddItem(string itemExpr)
        {
            ObjectPathItem lastItem = null;
            if (items.Count > 0) {
                lastItem = items[items.Count - 1];
            }
            // Passing the previous item links segments in order, so items must be added left to
            // right.
            ObjectPathItem item = new ObjectPathItem(this, lastItem);
            item.Parse(itemExpr);
            items.Add(item);
        }

        /// <summary>
        /// かっこをトリムします
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        private string trimKakko(string expr)
        {
            string trimedStr = expr;
            // Indexing position 0 throws on an empty string, and only one bracket is removed at
            // each end.
            if (trimedStr[0] == '【') {
                trimedStr = trimedStr.Substring(1);
            }
            if (trimedStr[trimedStr.Length-1] == '】') {
                trimedStr = trimedStr.Substring(0, trimedStr.Length - 1);
            }
            return trimedStr;
        }

        


        ///概要
        ///オブジェクトにバインドします。
        ///引数
        ///バインドコンテキスト（IObjectBindCtx）
        ///戻り値
        ///（バインドしたオブジェクトを取得 Object）
        public object BindToObject(IObjectBindCtx bctx)
        {
            // An empty chain binds to null rather than throwing.
            if (items.Count < 1) {
                return null;
            }
            return items[items.Count - 1].BindToObject(bctx);
        }

        ///概要
        ///オブジェクトにバインドし、カウントを取得します。
        ///引数
        ///バインドコンテキスト（IObjectBindCtx）
        ///戻り値
        ///（バインドした件数を取得 Int32）
        public int GetObjectCount(IObjectBindCtx bctx)
        {
            if (items.Count < 1) {
                // Returns -1, not 0, so callers can tell "no path" apart from a path that matched
                // nothing.
                return -1;
            }
            return items[items.Count - 1].GetObjectCount(bctx);
        }
    }
}
