/*
 * View model that lists non-deleted staff for selection. Refresh reloads the list from StaffDA,
 * clears the selection if the new list lacks it, and notifies the view of both properties.
 */
using System;
using System.Collections.Generic;
using JalsaLia.JALBEVIK.Staff.Model;
using JalsaLia.UI.Core.Util;

namespace JalsaLia.JALBEVIK.Staff.View
{
    public class StaffSelectVM : VMBase
    {
        StaffEntity _selectedItem = null;
        /// <summary>
        /// Stays empty until Refresh is first called.
        /// </summary>
        IList<StaffEntity> _list = new List<StaffEntity>();

        public StaffSelectVM() {
            
        }

        public void Refresh()
        {
            _list = new StaffDA().GetList();            
            if (_list.Contains(_selectedItem) == false)
            {
                _selectedItem = null;
            }
            OnPropertyChanged("List");
            OnPropertyChanged("SelectedItem");
        }

        public IList<StaffEntity> List
        {
            get { return _list; }
        }

        public StaffEntity SelectedItem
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
