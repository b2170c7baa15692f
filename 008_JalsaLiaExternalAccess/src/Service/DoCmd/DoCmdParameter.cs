/*
 * Holds request query parameters in a dictionary whose keys are compared ignoring case under the
 * current culture, so "anc-key" and "ANC-KEY" find the same entry. The copying constructor
 * rebuilds that comparer over another parameter's items. Source keys that differ only in case
 * throw ArgumentException there.
 */
using System;
using System.Collections.Generic;

namespace JalsaLia.ExternalAccess.Service.DoCmd
{
    /// <summary>
    /// アプリケーション要求パラメタ情報の既定の実装
    /// </summary>
    public class DoCmdParameter : MarshalByRefObject, IJalsaLiaDoCmdParameter
    {
        /// <summary>
        /// クエリパラメーターを格納するディクショナリ
        /// </summary>
        private Dictionary<string, string> _items;

        /// <summary>
        /// 既定のコンストラクタです。
        /// </summary>
        public DoCmdParameter()
        {
            this._items = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// インターフェースから変換するコンストラクタです。
        /// </summary>
        /// <param name="parameter">アプリケーション要求パラメタ情報</param>
        public DoCmdParameter(IJalsaLiaDoCmdParameter parameter)
        {
            // 変換コンストラクタ
            this._items = new Dictionary<string, string>(parameter.Items, StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// 引数要求クエリパラメタのディクショナリを返します。
        /// （ディクショナリは大文字小文字は無視する）
        /// </summary>
        public Dictionary<string, string> Items
        {
            get
            {
                return this._items;
            }
            set
            {
                // The assigned dictionary is stored as given, so lookups ignore case only if its
                // own comparer does.
                this._items = value;
            }
        }
    }
}
