/*
 * Two password edit states, Init and Retry, numbered 0 and 1.
 */
using System.Windows.Controls;

namespace JalsaLia.UI.Core.Tools.Password {
    public enum PasswordEditState
    { 
        Init=0,
        Retry=1
    }
}
