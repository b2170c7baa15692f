using System.Windows;

namespace JalsaLia.NAuth
{
    /// <summary>
    /// 인증application type
    /// </summary>
    public enum AuthAppType
    {
        /// <summary>
        /// 알수없는application type
        /// </summary>
        UnKnown,
        /// <summary>
        /// Pro, Std and Hosuh follow UnKnown, so inserting a member before them shifts their
        /// underlying values; add new kinds at the end.
        /// </summary>
        Pro,
        Std,
        Hosuh
    }

    /// <summary>
    /// 사용자 입력값을 가져오기위한 콜백함수
    /// </summary>
    public delegate bool GetTokinetUserCallback(Window owner, out string userId, out string userPassword);
    /// <summary>
    /// 사용자팝업창
    /// </summary>
    public delegate bool ShowDialogCallback(Window owner);
}
