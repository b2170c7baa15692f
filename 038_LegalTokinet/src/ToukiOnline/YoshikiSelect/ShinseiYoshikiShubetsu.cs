namespace Legal.Tokinet.ToukiOnline.YoshikiSelect
{
    /// <summary>
    /// Ajax種別
    /// </summary>
    public enum ShinseiYoshikiShubetsu
    {
        /// <summary>
        /// Shinsei is a new application; Hosei and Torisage are follow-ups that use
        /// HoseiTorisageCtx.
        /// </summary>
        Shinsei,                    //申請
        Hosei,                      //補正
        Torisage                    //取下げ
    }
}
