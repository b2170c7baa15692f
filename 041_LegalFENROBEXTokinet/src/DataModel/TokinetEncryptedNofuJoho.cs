using System;

namespace Legal.FENROBEX.Tokinet.DataModel {
    /// <summary>
    /// 暗号化された申請情報の納付情報
    /// </summary>
    public class TokinetEncryptedNofuJoho {

        /// <summary>
        /// ActionDate
        /// </summary>
        public DateTime ActionDate { get; set; }

        /// <summary>
        /// NofuBango
        /// </summary>
        public string NofuBango { get; set; }

        /// <summary>
        /// KakuninBango
        /// </summary>
        public string KakuninBango { get; set; }

        /// <summary>
        /// EncryptedNofuJokyo
        /// </summary>
        public string EncryptedNofuJokyo { get; set; }

        /// <summary>
        /// NofuJokyo
        /// </summary>
        public int NofuJokyo { get; set; }

        /// <summary>
        /// NofuNichiji
        /// </summary>
        public DateTime? NofuNichiji { get; set; }
    }
}
