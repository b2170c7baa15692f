namespace JalsaLia.QUABEVIK.ToukiJoho.Util
{
    /// <summary>
    /// Members have implicit values 0 through 6 in declaration order, so inserting or reordering
    /// changes the numbers of later members.
    /// </summary>
    public enum LockTarget
    {
        Lock_Fudousan,  //不動産情報ロック
        Lock_Syougyou,  //商業法人入力ロック
        Navigator_Fudousan, //不動産ナビゲータ
        Navigator_Syogyou,  //商業ナビゲータ
        Lock_Bukken,    //物件入力ロック
        Lock_Meibo,     //名簿ロック
        Kinko,          //銀行情報ロック
    }
}
