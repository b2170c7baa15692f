/*
 * Copies one rights-section line of a parsed register into a TkrToukiEntity. The reception date
 * and number, purpose and cause are set first. Each item in the holder-and-other column then goes
 * to a subclass hook, or to the default mapping if the hook declines, and a final hook runs last.
 * The default mapping turns party items into person entries, 原因 into the cause, 共同担保 on IsOtsuku
 * lines into a link, and other labelled values into name/value entries. The priority-change and
 * repurchase subclasses add their own handling and set the entity's type, and CanHandle lets a
 * caller pick them by purpose text.
 */
using System;
using System.Linq;

using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.DataModel.Toukibo;


namespace Legal.ToukiJouhouBox.Bukken.TJSImport
{
    class ToukiLineConverter
    {
        protected ToukiWakuConverter WakuConverter;
        protected TkrToukiEntity tEntity;
        protected TkbKenribuToukiLine tkLine;

        internal ToukiLineConverter(ToukiWakuConverter converter)
        {
            WakuConverter = converter;
        }

        public void DoConvert(TkrToukiEntity tkrEntity,TkbKenribuToukiLine toukiLine)
        {
            // The entity and line are held in fields for the hooks, so one converter instance
            // handles one line at a time.
            tEntity = tkrEntity;
            tkLine = toukiLine;
            // The common fields go first, so a 原因 item in the column below overrides the cause
            // taken from the line.
            SetCommonToukiNaiyou();

            foreach (TkbKenribuToukiJikouItem tkItem in tkLine.KenrisyaSonota.GetToukiJikouItems())
            {
                TkbKenribuToukiJikouValue tkVal = tkItem.GetValue();

                if (!OnHandleToukiJikouItem(tkItem, tkVal))
                {
                    HandleToukiJikouItemDefault(tkItem, tkVal);
                }
            }

            OnFinish();

            // This runs after OnFinish. When the line is IsMukouToukiLine and the entity's history
            // is IsFukiToukiRireki, the history is marked as checked.
            if (toukiLine.IsMukouToukiLine() && tkrEntity.ToukiRireki.IsFukiToukiRireki)
            {
                tkrEntity.ToukiRireki.SetCheck(true);
            }
        }

        #region Overridable
        protected virtual Boolean OnHandleToukiJikouItem(TkbKenribuToukiJikouItem tkItem, TkbKenribuToukiJikouValue tkVal)
        {
            return false;
        }

        #endregion

        #region Default converting logics
        protected virtual void OnFinish()
        {
        }

        protected void HandleToukiJikouItemDefault(TkbKenribuToukiJikouItem tkItem, TkbKenribuToukiJikouValue tkVal)
        {
            // A party item adds one person entry per party, each tagged with the item label as
            // Kenrisya.
            if (tkVal.IsPartyJikou())
            {
                SetHitoToEntity(tEntity, tkVal.ParseAsParty(), tkVal.Koumoku.GetPlainVarString());
                return;
            }

            String koumokuString = tkVal.Koumoku.GetPlainVarString();
            if (koumokuString.Equals("原因"))
            {
                // A 原因 item without a value still returns here, so it never reaches the name/value
                // list.
                if (tkVal.HasKoumokuValue)
                {
                    tEntity.ToukiNaiyou.Gennin = tkVal.KoumokuValue.ToSingleLine(TJSCharText.ConcatOptions.Trim).ToPlainVarLenString();
                }
                return;
            }
            else if (tkLine.IsOtsuku && tkVal.HasKoumokuValue && koumokuString.Equals("共同担保"))
            {
                // The link is created on first use and then reused, so a later 共同担保 item
                // overwrites the previous Kigou. On lines where IsOtsuku is false, this item falls
                // through to the name/value list.
                if (tEntity.ToukiNaiyou.KyoutanLink == null)
                {
                    tEntity.ToukiNaiyou.KyoutanLink = new TkrKyoutanLink();
                }
                tEntity.ToukiNaiyou.KyoutanLink.Kigou = tkVal.KoumokuValue.ToSingleLine(TJSCharText.ConcatOptions.Trim).ToPlainVarLenString();
                return;
            }

            //その他権利には対象が原因・共同担保等以外が入り込むので、それを例外的に登録する。
            if (tkVal.HasKoumokuValue)
            {
                TkrSonotaNV nv = tEntity.ToukiNaiyou.SonotaList.AddNewSonotaNV();
                nv.Name = koumokuString;
                // Multi-line values are joined with the ZenkakuSpace and Halve options, unlike the
                // trimmed single line used for 原因.
                nv.Value = tkVal.KoumokuValue.ToSingleLine(TJSCharText.ConcatOptions.ZenkakuSpace | TJSCharText.ConcatOptions.Halve).ToPlainVarLenString();
            }
            else
            {//値段等以外に値がない場合で登記簿から拾われたケース
                // A label without a value is kept only when it contains 信託原簿 and IsOtsuku is
                // false, with the label text itself stored as the value. Any other valueless item
                // is dropped.
                if (!tkLine.IsOtsuku && tkVal.Koumoku.GetPlainVarString().Contains("信託原簿"))
                {
                    TkrSonotaNV nv = tEntity.ToukiNaiyou.SonotaList.AddNewSonotaNV();
                    nv.Name = "信託原簿";
                    nv.Value = tkVal.Koumoku.GetPlainVarString();
                }
            }
        }

        protected void SetHitoToEntity(TkrToukiEntity tEntity, TkbKenribuPartyValues pval, String tagName)
        {

            // Any field that is null on the party stays unset on the new person entry.
            foreach (TkbKenribuParty party in pval)
            {
                TkrHito h = tEntity.ToukiNaiyou.HitoList.AddNewHito();

                if (party.Name != null)
                {
                    h.Name = party.Name.GetPlainVarString();
                }

                if (party.Address != null)
                {
                    h.Address = party.Address.GetPlainVarString();
                }

                if (party.Mochibun != null)
                {
                    h.Mochibun = party.Mochibun.GetPlainVarString();
                }

                if (party.Toriatsukaiten != null)
                {
                    h.Toriatsukaiten = party.Toriatsukaiten.GetPlainVarString();
                }
 
                h.Kenrisya = tagName;
            }
        }
        #endregion

        protected void SetCommonToukiNaiyou()
        {
            // Uketsuke is parsed into its date and number parts. Gennin is copied only when the
            // line has one; otherwise the entity's existing value stays.
            TkbKenribuUketsukeValue uketsukeVal = tkLine.Uketsuke.Parse();
            tEntity.ToukiNaiyou.UketsukeDate = uketsukeVal.Nengappi;
            tEntity.ToukiNaiyou.UketsukeBangou =uketsukeVal.Bangou;

            tEntity.ToukiNaiyou.Mokuteki = tkLine.Mokuteki.GetPlainVarString();
            if (tkLine.Gennin != null)
            {
                tEntity.ToukiNaiyou.Gennin = tkLine.Gennin.GetPlainVarString();
            }
        }
    }

    class JunniHenkouToukiLineConverter : ToukiLineConverter
    {
        /// <summary>
        /// This is a substring match, so any purpose text containing 順位変更 qualifies.
        /// </summary>
        internal static Boolean CanHandle(String strMokuteki)
        {
            return strMokuteki.Contains("順位変更");
        }

        internal JunniHenkouToukiLineConverter(ToukiWakuConverter converter)
            : base(converter)
        {
        }

        protected override Boolean OnHandleToukiJikouItem(TkbKenribuToukiJikouItem tkItem, TkbKenribuToukiJikouValue tkVal)
        {
            String koumokuString = tkVal.Koumoku.GetPlainVarString();
            // An item whose label starts with 第 becomes a priority-change entry, with the label
            // and the joined detail separated by a full-width space. Other items return false and
            // take the default mapping.
            if (koumokuString.StartsWith(("第")))
            {
                TkrJunniHenkou junni = new TkrJunniHenkou();
                String detailInfo = tkVal.KoumokuValue.ToSingleLine(TJSCharText.ConcatOptions.Trim | TJSCharText.ConcatOptions.ZenkakuSpace | TJSCharText.ConcatOptions.Halve).ToPlainVarLenString();
                junni.JunniHenkou = String.Format("{0}　{1}", koumokuString, detailInfo);
                tEntity.ToukiNaiyou.JunniHenkouList.Add(junni);
                return true;
            }

            return false;
        }

        protected override void OnFinish()
        {
            // The kind is set only after every item has been converted.
            TkrToukiType toukiType = tEntity.ToukiNaiyou.ToukiType;
            toukiType.Kind = "順位変更";
        }
    }

    class KaimodoshiTokuyakuToukiLineConverter : ToukiLineConverter
    {
        internal static Boolean CanHandle(String strMokuteki)
        {
            return strMokuteki.Contains("買戻特約");
        }

        internal KaimodoshiTokuyakuToukiLineConverter(ToukiWakuConverter converter)
            : base(converter)
        {
        }

        protected override void OnFinish()
        {
            // Only the right type is changed here. All items take the default mapping, because
            // OnHandleToukiJikouItem is not overridden.
            TkrToukiType toukiType = tEntity.ToukiNaiyou.ToukiType;
            toukiType.Kenri = "買戻特約";
        }
    }
}
