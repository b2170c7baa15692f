/*
 * Holds compile-time constants for the rights and license code: Int64 result codes, license,
 * password and purchase file names, symbolic path templates, and XML tag names and values for
 * rights, license, logon and user data. These are public const fields, so their values are copied
 * into referring code when that code is built. A change here reaches other assemblies only after
 * they are rebuilt.
 */
using System;

namespace Legal.G2Bridge.G2Rights.Impl
{
    public static class ConstDef
    {
        /// <summary>
        /// Result codes have the same Int64 type as the IRightsMethod return values. A nonzero test
        /// catches both error kinds, while the sign separates a shown error (1) from a silent one
        /// (-1).
        /// </summary>
        public const Int64 RERR_NO_ERROR = 0;               //エラー無し
        public const Int64 RERR_ERROR_DISP = 1;             //エラー有り表示あり
        public const Int64 RERR_ERROR_NODISP = -1;          //エラー有り表示無し

        /// <summary>
        /// Each license file name has a twin that appends .lcs, and the purchase file below follows
        /// the same pattern.
        /// </summary>
        public const string LIC_FILE_LglLicense = "LglLicense.xml";		//ライセンスファイル
        public const string LIC_FILE_LglLicense_LCS = "LglLicense.xml.lcs";	//ライセンスファイル
        public const string LIC_FOLDER_LglUsrLic = "LglUsrLic";			//いそろーライセンス情報転送ファイル格納フォルダ
        /// <summary>
        /// The two parts are joined at compile time, so renaming LIC_FILE_LglLicense changes this
        /// path too. The file name follows the symbol with no separator, so the symbol must expand
        /// to a path that ends in one.
        /// </summary>
        public const string FMAP_LGLLICENSE_FILE = "$(LglSysLicDir)" + LIC_FILE_LglLicense;

        /// <summary>
        /// Paths starting with $(...) are symbolic, in the same form that OLAnkenUtil expands
        /// through SymbolMap.GetEvalString. The default rights folder ends in a backslash so a file
        /// name can be appended directly. The custom folder is the bare $(LglSysLicDir) symbol,
        /// which is also the prefix of the license, password and purchase paths.
        /// </summary>
        public const string FMAP_CLIC_FMAP = "$(LglLcLicDir)CLic.ini";				//ローカルライセンスファイル
        public const string FMAP_SYSDEFAULT_RIGHTS_FOLDER = @"$(SysDataDir)Rights\";	//機能権限の初期設定データが格納されているフォルダ
        public const string FMAP_CUSTOM_RIGHTS_FOLDER = "$(LglSysLicDir)";			//機能権限情報プラグイン:ローカル(デフォルトはLglSysLic以下)

        public const string PWD_FILE_LglUsrPwd = "LglUsrPwd.ini";		//いそろーライセンス情報転送ファイル格納フォルダ
        public const string PWD_FILE_LglPasswd = "LglPasswd.xml";		//ライセンスファイル
        /// <summary>
        /// Built the same way as the license path: $(LglSysLicDir) directly followed by
        /// PWD_FILE_LglPasswd.
        /// </summary>
        public const string FMAP_LGLPASSWD_FILE = "$(LglSysLicDir)" + PWD_FILE_LglPasswd;
        public const string CLIC_SECTION_BASE_NAME = "authentication";	

        /// <summary>
        /// The purchase-count file has its own .lcs twin, folder name and root tag name.
        /// </summary>
        public const string LIC_FILE_LglPurchase = "LglPurchase.ini";		//購入ライセンス数管理ファイル
        public const string LIC_FILE_LglPurchase_LCS = "LglPurchase.ini.lcs";	//購入ライセンス数管理ファイル
        public const string LIC_FOLDER_LglUsrPch = "LglUsrPch";			//購入ライセンス数管理ファイル格納フォルダ
        public const string FMAP_LGLPURCHASE_FILE = "$(LglSysLicDir)" + LIC_FILE_LglPurchase;
        public const string PTAG_ROOT = "purchaseList";


        /// <summary>
        /// The four view stylesheets share the Rights\View subfolder of $(SysDataDir) and differ
        /// only in file name.
        /// </summary>
        public const string FMAP_ViewFile_rest = @"$(SysDataDir)Rights\View\LicView_rest.xsl";	//ライセンス情報表示用XSLファイル
        public const string FMAP_ViewFile_end = @"$(SysDataDir)Rights\View\LicView_end.xsl";	//ライセンス情報表示用XSLファイル
        public const string FMAP_ViewFile_normal = @"$(SysDataDir)Rights\View\LicView.xsl";		//ライセンス情報表示用XSLファイル
        public const string FMAP_ViewFile_G1 = @"$(SysDataDir)Rights\View\LicViewG1.xsl";		//ライセンス情報表示用XSLファイル

        /// <summary>
        /// saver.ini lives in that same View folder.
        /// </summary>
        public const string FMAP_Saver_limitDef = @"$(SysDataDir)Rights\View\saver.ini";			//期限切れライセンス情報のファイル上で最大送れる日数

        //victory方式向け--------------------------------------------
        public const string RTAG_FUNC = "func";						//機能
        public const string RTAG_LEVEL = "level";					//レベル
        public const string RTAG_NEGATIVE = "negative";				//動的機能権限有無
        public const string RTAG_GOOD = "good";						//排他権限
        //-----------------------------------------------------------

        public const string RTAG_LOGONID = "logonid";				//ログインID
        public const string RTAG_LICID = "licid";					//ライセンスID
        public const string RTAG_USER = "user";						//ユーザ
        public const string RTAG_USR_NAME = "usr_name";				//ユーザ名
        public const string RTAG_PRODUCT = "product";				//製品名
        public const string RTAG_PRODUCT_NAME = "product_name";		//製品表示名
        public const string RTAG_MAXUSE = "maxuse";					//最大使用

        public const string RTAG_BASE_RIGHTS = "base_rights";		//登録済み権限情報
        public const string RTAG_LIC_RIGHTS = "lic_rights";			//ライセンス情報
        public const string RTAG_LOGON_RIGHTS = "logon_rights";		//ログイン情報

        public const string RTAG_USR_INFO = "usr_info";				//ユーザー情報
        public const string RTAG_LOGON_LIST = "logon_list";			//ログインライセンス一覧
        public const string RTAG_LIC_LIST = "lic_list";				//ローカルライセンス一覧
        public const string RTAG_LIC_INFO = "lic_info";				//ローカルライセンス

        public const string RTAG_EXPIRE = "expire";					//期限 (true/false)
        public const string RTAG_INSPIRE = "inspire";				//期限内のライセンス (true/false)

        public const string RTAG_PWDID = "pwdid";					//パスワードID
        public const string RTAG_PROMPT = "prompt";					//パスワードプロンプト
        public const string RTAG_USRPWD = "usrpwd";					//ユーザパスワード

        public const string RTAG_LIC_TYPE = "lic_type";				//無償期間中かどうか　freetrialなら無償期間中 プロダクトIDが"001"や"0100"で始まる場合スタンプ(BARCODE SAVER)
        public const string RTAG_VAL_FREETRIAL = "freetrial";		//無償期間中
        public const string RTAG_VAL_BUILTIN = "builtin";			//OEM版
        public const string RTAG_VAL_SAVER = "saver";				//バーコード型

        public const string RTAG_LIC_STATUS = "status";				//ライセンスステータス
        /// <summary>
        /// Status values are literal Japanese strings, so their exact characters are the value.
        /// </summary>
        public const string RVAL_LIC_STAT_MISAKUSEI = "未作成";
        public const string RVAL_LIC_STAT_MUSYOUKIKAN = "無償期間設定";
        public const string RVAL_LIC_STAT_REGISTERED = "登録済";
        public const string RTAG_LIC_FREEDAYS = "freedays";			//無償開始までの日数(未作成ライセンス用)
        public const string RTAG_LIC_GRACEDAYS = "gracedays";		//無償日数;ライセンス未作成時
        public const string RTAG_LIC_GEN_DATE = "gen_date";			//ライセンス作成日;ライセンス登録後のみ
        public const string RTAG_LIC_PERIOD = "period";				//ライセンス期間;ライセンス登録後のみ
        public const string RTAG_LIC_GRACEPERIOD = "grace_period";	//ライセンスグレース期間;ライセンス登録後のみ
        public const string RTAG_LIC_USERKEY = "userkey";			//ライセンス取得時使用ユーザキー
        public const string RTAG_LIC_REG_DATE = "reg_date";			//ライセンス登録日時
        public const string RTAG_LIC_LEGALKEY = "legalkey";			//リーガルキー；ライセンス登録後のみ
        public const string RTAG_LIC_UKPREFIX = "ukprefix";			//ユーザキー算出時先頭値(需要が出来た場合はタグ別に値を変える)
        public const string RTAG_LIC_LICUSERKEY = "licusrkey";
    }
}
