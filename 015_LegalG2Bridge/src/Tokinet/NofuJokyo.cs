namespace Legal.G2Bridge.Tokinet
{
    /// <summary>
    /// 納付状況（納付情報の NofuJokyo の値）
    /// </summary>
    public enum NofuJokyo
    {
        /// <summary>
        /// 未処理（納付サイトを起動できる。処理中(2)・済(3)・取消し(4)は起動しない）
        /// </summary>
        MiSyori = 1,
    }
}
