/*
 * Extends the party entity with the keys of one link row, so a single bag holds both the Attend
 * fields and the link's ID, delete flag, sheet ID, position, status and order number. AttendLinkDA
 * relies on this: it saves the same entity through AttendDA and then to the AttendLink table.
 */
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using JalsaLia.Util;

namespace JalsaLia.JALBEVIK.Attend.Model {
    /// <summary>
    /// 関与者ドメインモデル
    /// 　ドメイン内で利用する関与者モデル
    /// </summary>
    public class AttendLinkEntity : AttendEntity {
    
        public AttendLinkEntity() {}
        public AttendLinkEntity(IKVBag kvb) : base(kvb) {}

        //=============================================================================================================
        //内部プロパティ

        /// <summary>
        /// 関与者リンクID
        /// </summary>
        public int AttLinkID {
            get { return getValueInt("AttLinkID"); }
            set { setValueInt("AttLinkID", value); }
        }

        /// <summary>
        /// 削除フラグ
        /// </summary>
        public bool AttLinkDelFlag {
            // Kept separate from the inherited AttendDelFlag and stored as "1" or "0".
            get { return GetValueBool("AttLinkDelFlag"); }
            set { SetValueBool("AttLinkDelFlag", value); }
        }

        /// <summary>
        /// シートID
        /// </summary>
        public int SheetID {
            get { return getValueInt("SheetID"); }
            set { setValueInt("SheetID", value); }
        }
        
        //=============================================================================================================
        //----------------------------------------------
        //関与者関連リンク専用プロパティ
        //----------------------------------------------
        /// <summary>
        /// 地位
        /// </summary>
        public string Tii {
            // Stored under 地位, one of the keys only link entities carry.
            get { return getValueString("地位"); }
            set { setValueString("地位", value); }
        }

        /// <summary>
        /// 状態
        /// </summary>
        public string Status {
            get { return getValueString("関与者状態"); }
            set { setValueString("関与者状態", value); }
        }

        /// <summary>
        /// 順位番号
        /// </summary>
        public int Order {
            // AttendLinkDA.Create sets this to the new link ID.
            get { return getValueInt("順位番号"); }
            set { setValueInt("順位番号", value); }
        }
    }
}
