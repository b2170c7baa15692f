namespace Legal.Tokinet.Anken.Kobunsho
{
    public enum KobunshoType
    {
        /// <summary>
        /// Members are lowercase as written; their names may be compared as strings elsewhere, so
        /// renaming is risky.
        /// </summary>
        complete,        //組合せ文書（完了文書）
        discriminfo,     //公開鍵・失効情報
        validity,        //有効性確認結果
        gaiyousyomei,    //概要書署名
        syomeisyo,       //証明書署名
        unknown
    }
}
