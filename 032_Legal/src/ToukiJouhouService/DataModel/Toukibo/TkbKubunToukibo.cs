/*
 * Register of a sectional building. It keeps one TkbKubunHyoudaibu and returns it both as
 * KubunHyoudaibu and through the overridden Hyoudaibu, so code typed on the base class sees the
 * same object.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 区分建物の登記簿を表すクラスです。
    /// </summary>
    public class TkbKubunToukibo : TkbFudousanToukibo
    {
        private TkbKubunHyoudaibu _hyoudaibu;

        public TkbKubunToukibo(TkbFormat fmt)
            : base(fmt)
        {
            _hyoudaibu = new TkbKubunHyoudaibu();
        }

        public TkbKubunHyoudaibu KubunHyoudaibu
        {
            get
            {
                return _hyoudaibu;
            }
        }

        public override TkbHyoudaibu Hyoudaibu
        {
            get
            {
                return _hyoudaibu;
            }
        }

        /// <summary>
        /// Base keys are set first, then the house number and the building name. The one-building
        /// name is read in a try block, so if reading it throws, IttouTatemonoBangou is left as it
        /// was.
        /// </summary>
        protected override void OnSetKyeInfo(TJSKeyInfoBag keyInfo)
        {
            base.OnSetKyeInfo(keyInfo);

            keyInfo.ChibanOrKaoku = KubunHyoudaibu.GetKaokuBangouPlainString();
            keyInfo.TatemonoMeisyou = this.KubunHyoudaibu.TatemonoMeisyou.GetCurrentValue().GetPlainVarString();

            try
            {
                keyInfo.IttouTatemonoBangou = this.KubunHyoudaibu.IttouHyoudaibu.IttouTatemonoMeisyou.GetCurrentValue().GetPlainVarString();
            }
            catch { }
        }
    }
}
