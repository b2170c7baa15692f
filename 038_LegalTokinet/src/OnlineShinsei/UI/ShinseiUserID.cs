/*
 * Holds one applicant ID for the list screen. Every constructor ends in the four-argument one, so
 * a new instance always starts with an empty Status and IsNewMode true.
 */
using System;
using JalsaLia.Tokinet;

namespace Legal.Tokinet.OnlineShinsei.UI
{
    public class ShinseiUserID : TokinetShinseiUserID
    {
        public ShinseiUserID()
            :this(String.Empty, String.Empty, false, String.Empty)
        {
        }

        /// <summary>
        /// Copies the four stored values into a separate object. A null suid throws before any
        /// field is set.
        /// </summary>
        public ShinseiUserID(TokinetShinseiUserID suid)
            : this(suid.id, suid.password, suid.hidden, suid.Memo)
        {
        }

        public ShinseiUserID(string id, string password, bool hidden, string memo)
        {
            this.id = id;
            this.password = password;
            this.hidden = hidden;
            this.Memo = memo;
            this.Status = String.Empty;
            this.IsNewMode = true;
        }

        public string Status
        {
            get;
            set;
        }

        public bool IsNewMode
        {
            get;
            set;
        }
    }
}
