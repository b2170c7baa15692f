namespace Legal.Sikibetu.ExportData.Model
{
    /// <summary>
    /// エクスポート情報のコンテナインターフェイス
    /// </summary>
    public interface IExportInfo
    {
        #region プロパティ

        /// <summary>
        /// キーペア公開鍵
        /// </summary>
        string KeyPairPublicKey
        {
            // Public and private key values are plain strings with setters; the interface fixes no
            // encoding for either.
            get;
            set;
        }

        /// <summary>
        /// キーペア秘密鍵
        /// </summary>
        string KeyPairPrivateKey
        {
            get;
            set;
        }

        /// <summary>
        /// 関係方式区分
        /// </summary>
        string KankeiYoshikiKubun
        {
            // Kubun and flag values are strings; this contract defines no allowed set of codes.
            get;
            set;
        }

        /// <summary>
        /// 処理状況区分
        /// </summary>
        string ShoriJokyoKubun
        {
            get;
            set;
        }

        /// <summary>
        /// 件名
        /// </summary>
        string Kemmei
        {
            get;
            set;
        }

        /// <summary>
        /// 署名有無フラグ
        /// </summary>
        string ShomeiUmuFlag
        {
            get;
            set;
        }

        /// <summary>
        /// 作成日
        /// </summary>
        string SakuseiNichiji
        {
            // Creation and last-update times are strings, so no date format or ordering between
            // them is enforced here.
            get;
            set;
        }

        /// <summary>
        /// 最終更新日
        /// </summary>
        string SaishuKoshinNichiji
        {
            get;
            set;
        }

        /// <summary>
        ///  申請者氏名
        /// </summary>
        string ShinseishaShimei
        {
            get;
            set;
        }

        /// <summary>
        /// 申請者住所
        /// </summary>
        string ShinseishaJusho
        {
            get;
            set;
        }

        /// <summary>
        /// 不動産件数
        /// </summary>
        string BukkenKensu
        {
            // The property count is text, not a number; its format and parsing are left to the
            // implementer.
            get;
            set;
        }

        /// <summary>
        /// 非対話による処理根拠ファイル名
        /// </summary>
        string SrcFileName { get; set; }

        /// <summary>
        /// 非対話による処理根拠ファイルのパス。
        /// ストアファクトリからのファイル読み込み元として利用する。
        /// </summary>
        string SrcFilePath { get; set; }

        /// <summary>
        /// スタイルシート名
        /// </summary>
        string StyleSheetFileName { get; set; }

        /// <summary>
        /// スタイルシートのパス。
        /// ストアファクトリからのファイル読み込み元として利用する。
        /// </summary>
        string StyleSheetFilePath { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// ロード
        /// </summary>
        /// <param name="filepath">処理根拠ファイルのローカルパス</param>
        /// <param name="sspath">SS上のパス</param>
        void Load(string filepath,string sspath);

        /// <summary>
        /// エクスポートデータ作成
        /// </summary>
        /// <param name="filepath">ローカルパス</param>
        void Create(string filepath);

        /// <summary>
        /// インポート
        /// </summary>
        void Import(string filepath);

        #endregion
    }
}
