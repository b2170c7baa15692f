/*
 * Collects ErrorItem entries in the order they are added; ErrorCount tells whether any were
 * recorded.
 */
using System.Collections.Generic;

namespace Legal.FENROBEX.Tokinet.DataModel.Common
{
    /// <summary>
    /// エラー項目の一覧
    /// </summary>
    public class ErrorItemList
    {
        private readonly List<ErrorItem> _items = new List<ErrorItem>();

        public void AddItem(string targetName, string message)
        {
            AddItem(new ErrorItem(targetName, message));
        }

        public void AddItem(ErrorItem item)
        {
            _items.Add(item);
        }

        public int ErrorCount
        {
            get { return _items.Count; }
        }

        public ErrorItem[] GetItems()
        {
            // Returns a new array each call, so callers cannot change the list through it.
            return _items.ToArray();
        }
    }
}
