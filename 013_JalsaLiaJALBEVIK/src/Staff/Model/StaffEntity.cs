/*
 * Wraps one staff row; the key-value constructor hands the row to EntityBase.
 */
using JalsaLia.Util;

namespace JalsaLia.JALBEVIK.Staff.Model
{
    public class StaffEntity : EntityBase
    {
        public StaffEntity()
        {
        }

        public StaffEntity(IKVBag kvb)
            : base(kvb)
        {
        }
    }
}
