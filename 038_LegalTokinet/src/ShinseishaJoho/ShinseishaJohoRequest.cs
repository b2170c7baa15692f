/*
 * Carries one ID check. UserID, UserPassword and ServerType are the inputs; Status, ErrorMessage
 * and KeyValues are the outputs that ShinseishaJohoCtx fills in.
 */
using System.Collections.Generic;

namespace Legal.Tokinet.ShinseishaJoho
{
    public class ShinseishaJohoRequest
    {
        #region private field

        private Dictionary<string, string> _keyValues;

        #endregion private field

        public string UserID
        {
            get;
            set;
        }

        public string UserPassword
        {
            get;
            set;
        }

        public string ServerType
        {
            get;
            set;
        }

        /// <summary>
        /// ShinseishaJohoCtx sets 0 on success and 2 on failure. A request that was never run also
        /// reads 0.
        /// </summary>
        public int Status
        {
            get;
            set;
        }

        /// <summary>
        /// Created on first access, so callers can add keys without a null check.
        /// </summary>
        public Dictionary<string, string>   KeyValues
        {
            get
            {
                if (this._keyValues == null)
                {
                    this._keyValues = new Dictionary<string, string>();
                }
                return this._keyValues;
            }
        }

        public string ErrorMessage
        {
            get;
            set;
        }
    }
}
