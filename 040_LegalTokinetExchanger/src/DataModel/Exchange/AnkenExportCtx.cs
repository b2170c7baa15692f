/*
 * Collects the cases to export and the target zip path, then validates both and numbers the cases
 * in Prepare. Items are kept in insertion order. AnkenExporter adds items through AddItem, sets
 * OutputZipPath, calls Prepare and then reads the numbered items back through GetExportAnkenItems.
 * Each item's ZipFileName stays empty until Prepare has run, so Prepare must come before those
 * names are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Legal.Tokinet.Exchanger.DataModel.Exchange
{
    class AnkenExportCtx
    {
        #region Properties
        public int ExportAnkenItemCount
        {
            get { return _items.Count; }
        }
        #endregion

        #region メソッド
        #region ExportAnkenItem
        /// <summary>
        /// Rejects a null or empty folder path before anything is stored; the case name may be
        /// null. The new item is returned so the caller can set more values on it.
        /// </summary>
        public ExportAnkenItem AddItem(string ankenFolderPath, string kemmei)
        {
            if (string.IsNullOrEmpty(ankenFolderPath))
            {
                throw new ArgumentNullException("ankenFolderPathが設定されていません");
            }
            ExportAnkenItem item = new ExportAnkenItem();
            item.AnkenFolderPath = ankenFolderPath;
            item.Kemmei = kemmei;
            _items.Add(item);
            return item;
        }
        /// <summary>
        /// Works like the path overload but also copies CategoryID from the session item.
        /// </summary>
        public ExportAnkenItem AddItem(AnkenSessionItem item) 
        {
            if (string.IsNullOrEmpty(item.AnkenFolder))
            {
                throw new ArgumentNullException("ankenFolderPathが設定されていません");
            }
            ExportAnkenItem ExportItem = new ExportAnkenItem();
            ExportItem.AnkenFolderPath = item.AnkenFolder;
            ExportItem.CategoryID = item.CategoryID;
            ExportItem.Kemmei = item.Kemmei;
            _items.Add(ExportItem);
            return ExportItem;
        }
        /// <summary>
        /// Returns a new array on each call; the items in it are the same objects held in the list.
        /// </summary>
        public ExportAnkenItem[] GetExportAnkenItems()
        {
            return _items.ToArray();
        }
        #endregion

        #region Prepare
        /// <summary>
        /// 準備処理
        /// </summary>
        /// <exception cref="System.ArgumentNullException">出力ZIPファイルパスが設定されていない。</exception>
        /// <exception cref="System.ArgumentException">ExportAnkenItemCount = 0</exception>
        public void Prepare()
        {
            if (string.IsNullOrEmpty(this.OutputZipPath))
            {
                throw new ArgumentNullException("出力ZIPファイルが指定されていません");
            }
            if (this.ExportAnkenItemCount < 1)
            {
                throw new ArgumentException("Exportする案件が指定されていません");
            }
            
            // Numbers start at 1 and follow insertion order, so three items become 001Export.zip,
            // 002Export.zip and 003Export.zip. Calling Prepare again renumbers from 1.
            int no = 0;
            foreach (ExportAnkenItem item in _items)
            {
                no++;
                item.SetNoAndZipFileName(no);
            }
        }
        #endregion
        #region OutputZipPath
        public string OutputZipPath
        {
            get;
            set;
        }
        #endregion
        #endregion

        #region fields
        private List<ExportAnkenItem> _items = new List<ExportAnkenItem>();
        #endregion
    }
}
