namespace JalsaLia.NAuth.UI.Main
{
    /// <summary>
    /// 定数定義
    /// </summary>
    class AuthDef
    {
        // Groupの定義↓
        /// <summary>
        /// 電子署名・暗号化処理のGroup定義：法人証明書
        /// </summary>
        public const string Group_Key_Houjin = "法人証明書";
        /// <summary>
        /// 電子署名・暗号化処理のGroup定義：証明書確認
        /// </summary>
        public const string Group_Key_CertValid = "証明書確認";
        /// <summary>
        /// 電子署名・暗号化処理のGroup定義：電子金庫
        /// </summary>
        public const string Group_Key_KeySafe = "電子金庫";
	    /// <summary>
        /// 電子署名・暗号化処理のGroup定義：PDF署名
        /// </summary>
        public const string Group_Key_PdfSign = "PDF署名";
	    /// <summary>
        /// 電子署名・暗号化処理のGroup定義：XML署名
        /// </summary>
        public const string Group_Key_XmlSign = "XML署名";
	    /// <summary>
        /// 電子署名・暗号化処理のGroup定義：PKCS#7署名
        /// </summary>
        public const string Group_Key_Pkcs7Sign = "PKCS#7署名";
	    /// <summary>
        /// 電子署名・暗号化処理のGroup定義：暗号化
        /// </summary>
        public const string Group_Key_Crypto = "暗号化";
        // Actionの定義↓
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：電子金庫
        /// </summary>
        public const string Action_Key_KeySafe = "電子金庫";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：申請ＦＤ作成
        /// </summary>
        public const string Action_Key_FdCreate = "申請ＦＤ作成";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：申請ＦＤ確認
        /// </summary>
        public const string Action_Key_FdCheck = "申請ＦＤ確認";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：証明書取得
        /// </summary>
        public const string Action_Key_CertDL = "証明書取得";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：証明書確認
        /// </summary>
        public const string Action_Key_CertValid = "証明書確認";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：結果ファイル確認
        /// </summary>
        public const string Action_Key_ValidCheck = "結果ファイル確認";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：証明書操作
        /// </summary>
        public const string Action_Key_CertFunc = "証明書操作";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：PKCS#7署名
        /// </summary>
        public const string Action_Key_Pkcs7Sign = "PKCS#7署名";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：PKCS#7署名検証
        /// </summary>
        public const string Action_Key_Pkcs7Valid = "PKCS#7署名検証";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：暗号化
        /// </summary>
        public const string Action_Key_Crypto = "暗号化";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：復号化
        /// </summary>
        public const string Action_Key_Decrypto = "復号化";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：XML署名検証
        /// </summary>
        public const string Action_Key_XmlValid = "XML署名検証";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：公文書検証
        /// </summary>
        public const string Action_Key_OfDocValid = "公文書検証";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：Acrobatプラグイン
        /// </summary>
        public const string Action_Key_AcrPlugin = "Acrobatプラグイン";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：SkyPDFプラグイン
        /// </summary>
        public const string Action_Key_SkyPlugin = "SkyPDFプラグイン";
        /// <summary>
        /// 電子署名・暗号化処理のAction定義：嘱託文書検証
        /// </summary>
        public const string Action_Key_Shokutaku = "嘱託文書検証";

        // コマンドキーの定義↓
        /// <summary>
        /// LibComのコマンドキー定義：鍵金庫
        /// </summary>
        public const string LibCom_Cmd_KeySafe = "鍵金庫";
        /// <summary>
        /// LibComのコマンドキー定義：申請ＦＤと書類を作成
        /// </summary>
        public const string LibCom_Cmd_FdCreate = "申請ＦＤと書類を作成";
        /// <summary>
        /// LibComのコマンドキー定義：申請ＦＤの内容を確認
        /// </summary>
        public const string LibCom_Cmd_FdCheck = "申請ＦＤの内容を確認";
        /// <summary>
        /// LibComのコマンドキー定義：電子証明書を取得
        /// </summary>
        public const string LibCom_Cmd_CertDL = "電子証明書を取得";
        /// <summary>
        /// LibComのコマンドキー定義：電子証明書の内容と有効性を確認
        /// </summary>
        public const string LibCom_Cmd_CertValid = "電子証明書の内容と有効性を確認";
        /// <summary>
        /// LibComのコマンドキー定義：有効性確認結果ファイルを確認
        /// </summary>
        public const string LibCom_Cmd_ValidCheck = "有効性確認結果ファイルを確認";
        /// <summary>
        /// LibComのコマンドキー定義：証明書の休止・再開・廃止
        /// </summary>
        public const string LibCom_Cmd_CertFunc = "証明書の休止・再開・廃止";
        /// <summary>
        /// LibComのコマンドキー定義：電子文書に署名
        /// </summary>
        public const string LibCom_Cmd_Pkcs7Sign = "電子文書に署名";
        /// <summary>
        /// LibComのコマンドキー定義：署名内容の確認と２人目以降の署名
        /// </summary>
        public const string LibCom_Cmd_Pkcs7Valid = "署名内容の確認と２人目以降の署名";
        /// <summary>
        /// LibComのコマンドキー定義：電子文書を暗号化
        /// </summary>
        public const string LibCom_Cmd_Crypto = "電子文書を暗号化";
        /// <summary>
        /// LibComのコマンドキー定義：暗号化文書を復号化
        /// </summary>
        public const string LibCom_Cmd_Decrypto = "暗号化文書を復号化";
        /// <summary>
        /// LibComのコマンドキー定義：プラグイン設定
        /// </summary>
        public const string LibCom_Cmd_PluginSetup = "プラグイン設定";
        /// <summary>
        /// LibComのコマンドキー定義：嘱託文書検証表示
        /// </summary>
        public const string LibCom_Cmd_Shokutaku = "嘱託文書検証表示";

        /// <summary>
        /// LibComのコマンドキー定義：PKI設定
        /// </summary>
        public const string LibCom_Cmd_PkiSetting = "PKI設定";
        /// <summary>
        /// LibComのコマンドキー定義：ICカード設定
        /// </summary>
        public const string LibCom_Cmd_CardSetting = "ICカード設定";
        /// <summary>
        /// LibComのコマンドキー定義：通信設定
        /// </summary>
        public const string LibCom_Cmd_NetSetting = "通信設定";
        /// <summary>
        /// LibComのコマンドキー定義：書類作成
        /// </summary>
        public const string LibCom_Cmd_SyoruiCreate = "書類作成";
        /// <summary>
        /// LibComのコマンドキー定義：保守ライセンス確認
        /// </summary>
        public const string LibCom_Cmd_HoshuCheck = "保守ライセンス確認";
        /// <summary>
        /// LibComのコマンドキー定義：署名アプリケーション存在チェック
        /// </summary>
        public const string LibCom_Cmd_PdfAppCheck = "署名アプリケーション存在チェック";
        /// <summary>
        /// LibComのコマンドキー定義：プラグインバージョンアップチェック
        /// </summary>
        public const string LibCom_Cmd_PluginCheck = "プラグインバージョンアップチェック";
        /// <summary>
        /// LibComのコマンドキー定義：LibComバージョン取得
        /// </summary>
        public const string LibCom_Cmd_VersionCheck = "LibComバージョン取得";
        /// <summary>
        /// LibComのコマンドキー定義：Acrobat
        /// </summary>
        public const string LibCom_Cmd_PluginSetup_Acr = "Acrobat";
        /// <summary>
        /// LibComのコマンドキー定義：SkyPDF
        /// </summary>
        public const string LibCom_Cmd_PluginSetup_Sky = "SkyPDF";
    }
}
