/*
 * Holds a list of selectable items, reports whether exactly two are checked, and returns the
 * checked ones in list order.
 */
using System.Collections.Generic;

namespace Legal.TJBView.Material
{
    public class DiffSelectVM
    {
        private List<DiffSelectItemVM> _items = new List<DiffSelectItemVM>();
        public List<DiffSelectItemVM> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Counts checked items and succeeds only at exactly two, so zero, one or three checked all
        /// return false.
        /// </summary>
        public bool Check()
        {
            int checkedN = 0;
            foreach (var item in this.Items)
            {
                if (item.Checked)
                {
                    checkedN++;
                }
            }
            if (checkedN != 2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This doesn't consult Check, so the array can hold any number of items, or none.
        /// </summary>
        public DiffSelectItemVM[] GetSelectedItems()
        {
            var ret = new List<DiffSelectItemVM>();
            foreach (var item in this.Items)
            {
                if (item.Checked)
                {
                    ret.Add(item);
                }
            }
            return ret.ToArray();
        }
    }
}
