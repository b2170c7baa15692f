/*
 * Feeds the template engine from named root objects. Each request parses its expression as an
 * ObjectPathExpr and binds it against the shared ObjectBindCtx. ForceExistValue decides how
 * unresolved paths report. With it off, a missing string is null and a count may be negative. With
 * it on, these become the empty string and zero.
 */
using System;
using System.Data;
using JalsaLia.TemplateEngine;
using Legal.Guardian.Model.ObjectBind;

namespace Legal.Guardian.Model.ObjectBind
{
    /// <summary>
    /// オブジェクトバインディングによるテンプレートテキストエンジンのデータソース
    /// </summary>
    public class ObjectBindTEDataSource: ITEDataSource,ITEDataCtx
    {
        private bool _forceExistValue = false;

        ObjectBindCtx bctx = new ObjectBindCtx();

        //オブジェクトの追加
        public void AddObject(string name,object val)
        {
            this.bctx.AddObject(name, val);
        }

        //オブジェクトパスの存在の強制フラグ
        public bool ForceExistValue {
            get { return _forceExistValue; }
            set { _forceExistValue = value; } 
        }

        #region ITEDataCtx メンバ

        //文字列の取得
        public string GetStringValue(string expr)
        {
            // A path that resolves to an object yields its ToString. A null result goes on to the
            // flag check exactly like a missing path.
            ObjectPathExpr oexpr = new ObjectPathExpr(expr);
            object oval = oexpr.BindToObject(this.bctx);
            if (oval != null)
            {
                return oval.ToString();
            }
            if (this.ForceExistValue)
            {
                return String.Empty;
            }
            return null;
        }

        //数の取得
        public long GetCollectionCount(string expr)
        {
            ObjectPathExpr oexpr = new ObjectPathExpr(expr);
            int ret = oexpr.GetObjectCount(this.bctx);
            // With the flag set, a negative count is clamped to 0; any other count passes through
            // unchanged.
            if (this.ForceExistValue)
            {
                if (ret < 0)
                {
                    ret = 0;
                }
                return ret;
            }
            else
            {
                return ret;
            }
        }

        public ITEDataEnumCtx GetEnumCtx(string expr)
        {
            ObjectPathExpr oexpr = new ObjectPathExpr(expr);
            object oval = oexpr.BindToObject(this.bctx);
            // An object that is already an enumeration context is used as it is, and a DataTable
            // is wrapped so its rows are enumerated. Anything else, including an unresolved path,
            // gives an empty NullEnumCtx.
            if (oval != null)
            {
                ITEDataEnumCtx ictx = oval as ITEDataEnumCtx;
                if (ictx != null)
                {
                    return ictx;
                }
                DataTable dt = oval as DataTable;
                if (dt != null)
                {
                    return new DataTableEnumCtx(dt);
                }
            }
            return new NullEnumCtx();
        }
        #endregion
    }
}
