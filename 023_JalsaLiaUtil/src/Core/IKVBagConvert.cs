namespace JalsaLia.Util
{
    /// <summary>
    /// IKVBag との相互変換
    /// </summary>
    public interface IKVBagConvert
    {
        void FromKVBag(IKVBag kvb);

        IKVBag ToKVBag();
    }
}
