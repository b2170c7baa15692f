/*
 * One stored password with its modify date, which stays null until set.
 */
using System;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    public class ToukijouhouPassword
    {
        public ToukijouhouPassword() {
            Password = string.Empty;
            Modify = null;
        }

        public string Password { get; set; }
        public DateTime? Modify { get; set; }
    }

}
