/*
 * Holds the input zip path and the cases AnkenImporter has finished importing; Prepare only checks
 * that the path is set. AnkenImporter.Save writes these items to the session file, and IsCompleted
 * becomes true once at least one has been added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Legal.Tokinet.Exchanger.DataModel.Exchange
{
    class AnkenImportCtx
    {
        #region Properties
        public int ImportAnkenItemCount
        {
            get { return _items.Count; }
        }
        #endregion

        #region メソッド
        #region ImportAnkenItem
        public ImportAnkenItem[] GetImportAnkenItems()
        {
            return _items.ToArray();
        }
        /// <summary>
        /// Nothing is checked for duplicates; each call appends.
        /// </summary>
        public void addItem(ImportAnkenItem item)
        {
            _items.Add(item);
        }
        #endregion
        #region InputZipPath
        public string InputZipPath
        {
            get;
            set;
        }

        #endregion
        #region Prepare
        /// <summary>
        /// 準備処理
        /// </summary>
        /// <exception cref="System.ArgumentNullException">入力ZIPファイルパスが設定されていない。</exception>
        public void Prepare()
        {
            if (string.IsNullOrEmpty(InputZipPath))
            {
                throw new ArgumentNullException("入力ZIPファイルが指定されていません");
            }
        }
        #endregion
        #endregion

        #region fields
        private List<ImportAnkenItem> _items = new List<ImportAnkenItem>();
        #endregion
    }
}
