/*
 * Resolves one segment of an object path (a name, optionally followed by an index or a count
 * marker in the brackets 〈 and 〉) against an IObjectBindCtx. Each segment points to the segment on
 * its left, so binding recurses leftward. The leftmost segment searches the root objects, and each
 * later one looks up its name in the object its left segment bound to. objectName and objectIdx
 * are set only by Parse, so binding before Parse looks up a null name.
 */
using System;
using System.Collections.Generic;

namespace Legal.Guardian.Model.ObjectBind
{
    //一つのパス項目を保存する
    //また、親を参照している場合は親項目も保存する
    internal class ObjectPathItem
    {
        ObjectPathExpr ownerExpr;
        ObjectPathItem leftItem;
        string objectName;
        /// <summary>
        /// -1 means no index was given, -2 an index that failed to parse, -3 a count request, and 0
        /// or more a zero-based index.
        /// </summary>
        int objectIdx = -1;

        public ObjectPathItem(ObjectPathExpr ownerExpr, ObjectPathItem leftItem)
        {
            this.ownerExpr = ownerExpr;
            this.leftItem = leftItem;
        }

        public object BindToObject(IObjectBindCtx bctx)
        {
            object parentObj = GetTargetObjectFromParent(bctx);
            if (parentObj != null)
            {
                // With an explicit index, a DataTable is first wrapped in a DataTableEnumCtx, and
                // the collection step below then examines the wrapped form.
                if (objectIdx >= 0)
                {
                    if (parentObj is System.Data.DataTable)
                    {
                        parentObj = new DataTableEnumCtx(parentObj as System.Data.DataTable);
                    }
                }

                // A count request on a table or a bindable collection resolves to its item count as a
                // boxed int.
                if (objectIdx == -3)
                {
                    if (parentObj is System.Data.DataTable)
                    {
                        // For a table with 5 rows the result is the boxed int 5. That is not a
                        // collection, so the index step below leaves it as it is.
                        parentObj = ((System.Data.DataTable)parentObj).Rows.Count;
                    }
                    else if (parentObj is SDM.IBindableObjectCollection)
                    {
                        parentObj = ((SDM.IBindableObjectCollection)parentObj).GetObjectItemCount();
                    }
                }

                SDM.IBindableObjectCollection oi = parentObj as SDM.IBindableObjectCollection;
                if (oi != null)
                {
                    // The index defaults to the first item: objectIdx -1 or -2 selects item 0,
                    // while 〈3〉, parsed to 2, selects GetObjectItemByIndex(2). So a collection
                    // reached without an index binds to its first item.
                    int idx = 0;
                    if (this.objectIdx > 0)
                    {
                        idx = this.objectIdx;
                    }
                    parentObj = oi.GetObjectItemByIndex(idx);
                }
            }

            return parentObj;
        }

        public int GetObjectCount(IObjectBindCtx bctx)
        {
            // Returns -1 when the target is missing or is neither a DataTable nor a collection.
            // objectIdx plays no part here, and a table is wrapped before the collection test.
            int retInt = -1;
            object parentObj = GetTargetObjectFromParent(bctx);
            if (parentObj != null)
            {
                if (parentObj is System.Data.DataTable)
                {
                    parentObj = new DataTableEnumCtx(parentObj as System.Data.DataTable);
                }
                SDM.IBindableObjectCollection oi = parentObj as SDM.IBindableObjectCollection;
                if (oi != null)
                {
                    retInt = oi.GetObjectItemCount();
                }
            }
            return retInt;
        }

        private object GetTargetObjectFromParent(IObjectBindCtx bctx)
        {
            object target = null;
            if (this.leftItem == null)
            {
                // The leftmost segment first matches a root by name. If none matches, it asks each
                // root that is an item container for an item of this name, and the first non-null
                // answer wins, in the order the roots were added.
                target = bctx.FindByName(this.objectName);
                if (target == null)
                {
                    object[] alltargets = bctx.GetAllObject();
                    foreach (object oi in alltargets)
                    {
                        target = this.FindThisTargetObjecItem(oi);
                        if (target != null)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // Binding the left segment resolves the whole chain to its left recursively before
                // this segment's name is looked up.
                object leftobj = leftItem.BindToObject(bctx);

                if (leftobj != null)
                {
                    target = this.FindThisTargetObjecItem(leftobj);
                }
            }
            return target;
        }

        private object FindThisTargetObjecItem(object oTarget)
        {
            // An object that is not an item container holds no named items, so the lookup yields
            // null rather than throwing.
            SDM.IBindableObjectItemContainer oi = oTarget as SDM.IBindableObjectItemContainer;
            if (oi == null)
            {
                return null;
            }
            object retObj = oi.GetObjectItem(this.objectName);
            return retObj;
        }

        public void Parse(string expr)
        {
            // Example: Item〈3〉 sets objectName to Item and stores index 2, because the bracketed
            // number counts from 1.
            int leftPosi = expr.IndexOf('〈');
            if (leftPosi < 0)
            {
                // Without an opening bracket, the whole expression is the name and objectIdx keeps
                // its value.
                objectName = expr;
                return;
            }
            this.objectName = expr.Substring(0, leftPosi);
            expr = expr.Remove(0, leftPosi+1);
            int rightPosi = expr.IndexOf('〉');
            // At least one character must come before the closing bracket. For Item〈〉, or when 〉
            // is missing, only the name is set.
            if (rightPosi > 0)
            {
                string tmp = expr.Substring(0, rightPosi).Trim();
                // Text containing 数 is a count request (-3). Other text that int.Parse rejects,
                // after trimming and StringUtility.ZenkakuToHankaku, becomes -2.
                if (tmp.IndexOf('数')< 0){
                    try
                    {
                        tmp = JalsaLia.Util.StringUtility.ZenkakuToHankaku(tmp);
                        this.objectIdx = int.Parse(tmp);
                        // 〈0〉 ends up as -1, which binds the same as no index.
                        this.objectIdx -= 1;
                        
                    }
                    catch
                    {
                        this.objectIdx = -2;
                    }
                }
                else
                {
                    this.objectIdx = -3;
                }
            }

        }
    }
}
