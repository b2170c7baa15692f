/*
 * Stores named objects in a dictionary whose keys ignore case, for lookup by object paths.
 * Registration reports failure by logging and returning false instead of throwing, and lookup
 * returns null for any unknown name.
 */
using System;
using System.Collections.Generic;
using Legal.Guardian.Model.SDM;
using JalsaLia.Util.Logging;

namespace Legal.Guardian.Model.ObjectBind
{
    /// <summary>
    /// Name-Valueペアのコンテナ
    /// </summary>
    public class NVBindableObjectItemContainer : IBindableObjectItemContainer
    {
        private Dictionary<string, object> container = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private static ILog Log = Logger.GetLog(typeof(NVBindableObjectItemContainer));

        #region IBindableObjectContainer メンバ
        public bool SetNamedObject(string name, object value)
        {
            try
            {
                if (String.IsNullOrEmpty(name))
                {
                    // A null or empty name goes through the same catch, so it is logged and false
                    // is returned.
                    throw new Exception("NVBindableObjectItemContainerでオブジェクト登録するにはキーが必要です。キーがNullまたはEmptyです。");
                }
                // Add throws on a duplicate name, including one that differs only in case, so the
                // first value stays and false is returned.
                container.Add(name, value);
                return true;
            }
            catch (Exception e)
            {
                Log.Write(e, "NVBindableObjectItemContainerのオブジェクト登録に失敗");
                return false;
            }
        }

        public object GetObjectItem(string name)
        {
            try
            {
                //名前付けされているものがあればそれを返す
                return container[name];
            }
            catch
            {
                //名前がない場合はnullを返す
            }
            return null;
        }
        #endregion
    }
}
