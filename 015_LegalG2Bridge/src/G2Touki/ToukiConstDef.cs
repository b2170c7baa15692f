/*
 * Holds shared constants for the registration document store. These are the entry names of
 * persisted streams, the short keys used inside each document's name-value properties, and the
 * numeric group and status codes compared against those properties. ToukiUtil and ToukiSyoruiInfo
 * read these values to locate the document list, pull properties out of a record and decide which
 * documents are exported.
 */
namespace Legal.G2Bridge.G2Touki
{
    internal class ToukiConstDef
    {
        /// <summary>
        /// The entry names are appended to a storage path after ";/" to address one stream, as
        /// ToukiUtil does with PERSIST_FN_SYOLIST.
        /// </summary>
        public const string PERSIST_FN_TOUKI = "Touki";
        public const string PERSIST_FN_MOKLIS = "MokList";
        public const string PERSIST_FN_SYOLIST = "SyoruiList";
        public const string PERSIST_FN_NTLIST = "NTList";
        public const string PERSIST_FN_NILIST = "NIList";
        public const string PERSIST_FN_STLIST = "STList";
        public const string PERSIST_FN_TOUKIATTR = "ToukiAttr";

        /// <summary>
        /// These short keys are looked up in each document's name-value dictionary; for example
        /// "sid" holds the system-assigned number, "t" holds the type ID and "ma" holds the make
        /// status.
        /// </summary>
        public const string TS_PKEY_STYLE = "sl";
        public const string TS_PKEY_MODE = "m";
        public const string TS_PKEY_TYPE = "t";
        public const string TS_PKEY_VALID = "v";
        public const string TS_PKEY_MAKE = "ma";
        public const string TS_PKEY_JISYO = "j";
        public const string TS_PKEY_SOWNER = "so";
        public const string TS_PKEY_H_TOUROKU = "h";
        public const string TS_PKEY_FKEY = "sk";
        public const string TS_PKEY_TITLE = "ti";
        public const string TS_PKEY_SYUBETU = "syubetu";
        public const string TS_PKEY_TATEGAKI = "tategaki";
        public const string TS_PKEY_EDITMODE = "edit_mode";
        public const string TS_PKEY_SYO_ID = "sid";
        public const string TS_PKEY_OPTION = "option";
        public const string TS_PKEY_NERAI = "nerai";
        public const string TS_PKEY_START_MK = "smk";
        public const string TS_PKEY_NOW_MK = "nmk";
        public const string TS_PKEY_WDTEMPLATE = "tmpl";
        public const string TS_PKEY_DOCVER = "docver";


        /// <summary>
        /// The group codes are compared with the "group" value of a document type definition;
        /// LoadExportableSyoruiList drops groups 19, 22, 64 and 101.
        /// </summary>
        public const int TOUKI_SYORUI_GROUP_TXTIDX = 16;

        public const int TOUKI_SYORUI_GROUP_MOK = 17;
        public const int TOUKI_SYORUI_GROUP_NTLIST = 18;
        public const int TOUKI_SYORUI_GROUP_NILIST = 19;
        public const int TOUKI_SYORUI_GROUP_NVLIST = 20;
        public const int TOUKI_SYORUI_GROUP_STLIST = 21;
        public const int TOUKI_SYORUI_GROUP_SILIST = 22;
        public const int TOUKI_SYORUI_GROUP_SVLIST = 23;
        public const int TOUKI_SYORUI_GROUP_JTLIST = 24;
        public const int TOUKI_SYORUI_GROUP_JILIST = 25;
        public const int TOUKI_SYORUI_GROUP_JVLIST = 26;
        public const int TOUKI_SYORUI_GROUP_TEXT = 27;
        public const int TOUKI_SYORUI_GROUP_FORM = 28;
        /// <summary>
        /// 登記の事由
        /// </summary>
        public const int TOUKI_SYORUI_GROUP_TEIKEI_T = 32;
        /// <summary>
        /// 訂正事項
        /// </summary>
        public const int TOUKI_SYORUI_GROUP_TEIKEI_F = 34;
        /// <summary>
        /// 抹消登記情報
        /// </summary>
        public const int TOUKI_SYORUI_GROUP_TEIKEI_M = 64;
        /// <summary>
        /// 訂正事項のハンモト
        /// </summary>
        public const int TOUKI_SYORUI_GROUP_TEIKEI_HAN_F = 100;
        /// <summary>
        /// 抹消登記情報のハンモト
        /// </summary>
        public const int TOUKI_SYORUI_GROUP_TEIKEI_HAN_M = 101;


        public const int TYOUHYOU_GROUP = 512;
        /// <summary>
        /// 148 is the MakeStatus fallback when "ma" is absent; 149 marks a reference document,
        /// which IsSansyoSyorui reports and the export filter skips.
        /// </summary>
        public const int TOUKI_SYORUI_KOUSHIN = 148;
        public const int TOUKI_SYORUI_SANSYOU = 149;  //参照書類

        /// <summary>
        /// The class carries only constants, so the constructor does nothing.
        /// </summary>
        public ToukiConstDef()
        { }
    }
}
