/*
 * Single-value rights entry whose Type is a RightsMember.
 */
namespace JalsaLia.Model.UserAccount
{
    public interface IRights
    {
        RightsMember Type
        {
            get;
            set;
        }
    }
}
