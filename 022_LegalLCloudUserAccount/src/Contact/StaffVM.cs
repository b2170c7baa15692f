using JalsaLia.Model.Contact;
using JalsaLia.UI.Core.Util;

namespace Legal.LCloud.Contact
{
    /// <summary>
    /// One staff member (担当者) as a row of the staff list.
    /// </summary>
    public class StaffVM : VMBase
    {
        private IStaff current;

        public StaffVM(IStaff staff)
        {
            current = staff;
        }

        public IStaff GetCurrent()
        {
            return current;
        }

        public string Name
        {
            get { return current.Name; }
        }
    }
}
