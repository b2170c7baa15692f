/*
 * Holds a fixed list of sheets to choose from, copied once in the constructor; nothing reloads it
 * later. The first sheet starts as the selection, and its case base is exposed as BaseEntity.
 */
using System.Collections.Generic;
using JalsaLia.UI.Core.Util;
using JalsaLia.JALBEVIK.Jiken.Model;
using JalsaLia.Util.Logging;
using JalsaLia.Util;

namespace JalsaLia.JALBEVIK.Jiken.View
{
    public class SheetSelectVM : VMBase
    {
        private JikenEntity _baseEntity;
        private SheetEntity _selectedItem = null;
        private List<SheetEntity> _list = new List<SheetEntity>();

        public SheetSelectVM(IEnumerable<SheetEntity> sheetCollection)
        {
            // If the copy or GetJikenBase throws, the exception is dropped and the fields keep
            // whatever was set before the failure.
            try
            {
                if (sheetCollection != null)
                {
                    // 引数は実際には daoの返すIList<SheetEntity>
                    foreach (var item in sheetCollection)
                    {
                        _list.Add(item);
                    }
                }
                // A null or empty collection leaves both the selection and BaseEntity null.
                if (_list.Count != 0)
                {
                    _selectedItem = _list[0];
                    // BaseEntity comes only from the first sheet; selecting another sheet does not
                    // change it.
                    _baseEntity = _list[0].GetJikenBase();
                }
            }
            catch
            {
                //EMPTY
            }
        }

        public JikenEntity BaseEntity
        {
            get { return _baseEntity; }
        }

        public IList<SheetEntity> List
        {
            get { return _list; }
        }

        public SheetEntity SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }
    }
}
