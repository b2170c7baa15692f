/*
 * A password check that returns whether the password passes and gives a message through its out
 * parameter.
 */
namespace JalsaLia.UI.Core.Tools {
    public delegate bool ExtendCheckCallback(string password, out string message);
}
