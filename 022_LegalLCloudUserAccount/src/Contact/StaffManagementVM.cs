using System.Collections.ObjectModel;
using JalsaLia.DataAccess.Contact;
using JalsaLia.Model.Contact;
using JalsaLia.UI.Core.Util;

namespace Legal.LCloud.Contact
{
    /// <summary>
    /// The staff (担当者) list that an account is linked to: read from StaffDA, hidden staff left
    /// out, with the row the user has selected.
    /// </summary>
    public class StaffManagementVM : VMBase
    {
        private ObservableCollection<StaffVM> items = new ObservableCollection<StaffVM>();
        private object selectedItem;

        public StaffManagementVM()
        {
            OnRefresh();
        }

        public ObservableCollection<StaffVM> Items
        {
            get { return items; }
        }

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// 担当者一覧を読み直す
        /// </summary>
        public void OnRefresh()
        {
            items.Clear();
            SelectedItem = null;
            foreach (IStaff staff in new StaffDA().GetList())
            {
                if (staff.XHidden)
                    continue;
                items.Add(new StaffVM(staff));
            }
        }
    }
}
