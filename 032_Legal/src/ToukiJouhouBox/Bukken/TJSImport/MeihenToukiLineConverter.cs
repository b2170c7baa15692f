/*
 * Converters for two kinds of kenribu touki line, each chosen through a static CanHandle test on
 * the purpose text. The meihen converters turn a change to a registered holder's name or address
 * into new hito entries on tEntity. They start from the holders collected by walking back through
 * earlier rireki and owning entities, then override name or address with the new value. The Otsuku
 * and Kouku variants differ only in the touki type set in OnFinish. SyoyuukenToukiLineConverter
 * records owners from party items and, in OnFinish, derives the gimusya list from the purpose
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Legal.ToukiJouhouService.DataModel.Toukibo;
using Legal.ToukiJouhouService.DataModel;
using System.Text.RegularExpressions;

namespace Legal.ToukiJouhouBox.Bukken.TJSImport
{
    internal abstract class MeihenToukiLineConverter : ToukiLineConverter
    {
        /// <summary>
        /// Matches any purpose that contains "登記名義人".
        /// </summary>
        internal static bool CanHandle(string strMokuteki)
        {
            return strMokuteki.Contains("登記名義人");
        }

        internal MeihenToukiLineConverter(ToukiWakuConverter converter)
            : base(converter)
        {
        }

        /// <summary>
        /// 目録へ以下の項目が存在した場合の処理追加
        /// </summary>
        /// <param name="tkItem"></param>
        /// <param name="tkVal"></param>
        /// <returns></returns>
        protected override bool OnHandleToukiJikouItem(TkbKenribuToukiJikouItem tkItem, TkbKenribuToukiJikouValue tkVal)
        {
            //氏名
            string koumoku = tkVal.Koumoku.GetPlainVarString();
            // 項目
            if (koumoku.Contains("氏名") || koumoku.Contains("住所") || koumoku.Contains("商号")
                || koumoku.Contains("本店") || koumoku.Contains("所有者") || koumoku.Contains("事務所")
                || koumoku.Contains("名称"))
            {// 氏名 住所

                // Reached when the label contains any of the listed name or address words; a false
                // return means the item was not consumed here. hito stays empty and action is the
                // whole label unless the label names specific co-owners.
                string hito = string.Empty;
                string action = koumoku;
                // For a label of the form 共有者<names>の住所..., hito gets <names> and action gets the
                // text from "住所" onward.
                const string prePattern = @"共有者(?<hito>.+)の(?<act>(住所|氏名|商号|本店|名称|所有者|.*事務所).*)";
                Match m = Regex.Match(koumoku, prePattern);
                if (m.Success)
                {
                    hito = m.Groups["hito"].Value;
                    action = m.Groups["act"].Value;
                }

                string name = string.Empty, address = string.Empty;
                // && binds tighter than ||, so this means (a name word and an address word) or
                // "所有者". Such values are parsed as parties, and only the first party's name and
                // address are used.
                if ((action.Contains("氏名") || action.Contains("商号") || action.Contains("名称")) && (action.Contains("住所") || action.Contains("本店") || action.Contains("事務所")) || action.Contains("所有者"))
                {
                    TkbKenribuPartyValues vals = tkVal.ParseAsParty();
                    if (vals != null && vals.Count > 0)
                    {
                        TkbKenribuParty party = vals[0];
                        if (party.Name != null)
                        {
                            name = party.Name.GetPlainVarString();
                        }
                        if (party.Address != null)
                        {
                            address = party.Address.GetPlainVarString();
                        }
                    }
                }
                else if (action.Contains("氏名") || action.Contains("商号") || action.Contains("名称"))
                {
                    // For a name-only or address-only change, the item's value is taken as one
                    // trimmed line.
                    if (tkVal.HasKoumokuValue)
                    {
                        name = tkVal.KoumokuValue.ToSingleLine(TJSCharText.ConcatOptions.Trim).ToPlainVarLenString();
                    }
                }
                else if (action.Contains("住所") || action.Contains("本店") || action.Contains("事務所"))
                {
                    if (tkVal.HasKoumokuValue)
                    {// なんか値があるよ
                        address = tkVal.KoumokuValue.ToSingleLine(TJSCharText.ConcatOptions.Trim).ToPlainVarLenString();
                    }
                }

                // 名義人情報を集める tEntity は親の所有権すらも含めておかないと現在名義人で霊界に落ちる
                TkrHitoProxyCollection proxCol = GatherMeigininRecurse(this.tEntity);

                // With no named co-owner, exactly one new hito is added. It inherits the previous
                // name and address only when exactly one holder was gathered; otherwise only the
                // new values fill it and KanrenShimei stays empty.
                if (string.IsNullOrEmpty(hito))
                {// 誰かが指定されていない場合
                    string kanren = string.Empty;
                    TkrHito newHito = tEntity.ToukiNaiyou.HitoList.AddNewHito();
                    if (proxCol.Count == 1)
                    {// 単独名義人
                        TkrHitoProxy onlymem = proxCol[0];

                        newHito.Name = onlymem.Name;
                        newHito.Address = onlymem.Address;
                        kanren = onlymem.Name;
                    }
                    if (!string.IsNullOrEmpty(name)) { newHito.Name = name; }
                    if (!string.IsNullOrEmpty(address)) { newHito.Address = address; }
                    newHito.KanrenShimei = kanren;
                }
                else
                {
                    List<string> hitoList = new List<string>();
                    // Names are split first on "及び" and then on '、'. Each name found among the
                    // gathered holders yields one new hito; names that are not found are skipped.
                    if (hito.Contains("及び") || hito.Contains("、"))
                    {
                        string[] spArr = hito.Split(new string[] { "及び" }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string item in spArr)
                        {
                            string[] a = item.Split(new char[] { '、' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string s in a)
                            {
                                hitoList.Add(s);
                            }
                        }
                    }
                    else
                    {
                        hitoList.Add(hito);
                    }

                    foreach (string s in hitoList)
                    {
                        TkrHitoProxy oldm = proxCol.SearchHitoTN(s);
                        if (oldm != null)
                        {
                            TkrHito newHito = tEntity.ToukiNaiyou.HitoList.AddNewHito();
                            newHito.Name = oldm.Name;
                            if (!string.IsNullOrEmpty(name))
                            {
                                newHito.Name = name;
                            }
                            newHito.Address = oldm.Address;
                            if (!string.IsNullOrEmpty(address))
                            {
                                newHito.Address = address;
                            }
                            // KanrenShimei keeps the name as written in the label, even when that
                            // name itself is being changed.
                            newHito.KanrenShimei = s;
                        }
                    }
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// Walks upward from evalTE. For each entity whose rireki is a fuki rireki, it scans every
        /// earlier rireki in the same collection and then the entity that owns the collection. It
        /// merges hito by name: an existing proxy gains the hito as meihen history, otherwise a new
        /// proxy is added. It stops at the first non-fuki rireki or when there is no owning entity,
        /// so a non-fuki starting entity yields an empty collection.
        /// </summary>
        private TkrHitoProxyCollection GatherMeigininRecurse(TkrToukiEntity evalTE)
        {
            TkrHitoProxyCollection retInstance = new TkrHitoProxyCollection();
            while (evalTE != null)
            {
                if (!evalTE.ToukiRireki.IsFukiToukiRireki)
                {
                    return retInstance;
                }
                // ここは操作時の指定と異なる可能性がある
                TkrToukiRireki tRki = evalTE.ToukiRireki.GetPreviousToukiRireki();
                while (tRki != null)
                {
                    TkrToukiEntity tent = null;
                    // When both exist, the hon touki is used; a rireki with neither contributes
                    // nothing.
                    if (tRki.HasHonTouki)
                    {
                        tent = tRki.HonTouki;
                    }
                    else if (tRki.HasKariTouki)
                    {
                        tent = tRki.KariTouki;
                    }
                    if (tent != null)
                    {
                        foreach (TkrHito h in tent.ToukiNaiyou.HitoList)
                        {
                            TkrHitoProxy p = retInstance.SearchHitoTN(h.Name);
                            if (p != null)
                            {
                                p.AddMeihenRirekiMember(h);
                            }
                            else
                            {
                                retInstance.AddHito(h);
                            }
                        }
                    }

                    tRki = tRki.GetPreviousToukiRireki();
                }
                TkrToukiRireki tmpRki = evalTE.ToukiRireki;
                // Moves to the entity that owns this rireki collection. Its hito are merged before
                // its own rireki is checked in the next pass.
                evalTE = tmpRki.OwnerCollection.OwnerToukiEntity;
                if (evalTE != null)
                {
                    foreach (TkrHito h in evalTE.ToukiNaiyou.HitoList)
                    {
                        TkrHitoProxy p = retInstance.SearchHitoTN(h.Name);
                        if (p != null)
                        {
                            p.AddMeihenRirekiMember(h);
                        }
                        else
                        {
                            retInstance.AddHito(h);
                        }
                    }
                }
            }
            return retInstance;
        }
    }





    internal class OtsukuMeihenToukiLineConverter : MeihenToukiLineConverter
    {

        internal OtsukuMeihenToukiLineConverter(ToukiWakuConverter converter)
            : base(converter)
        {

        }

        /// <summary>
        /// Only Kind is set here; Kenri is left unchanged.
        /// </summary>
        protected override void OnFinish()
        {
            TkrToukiType tT = this.tEntity.ToukiNaiyou.ToukiType;
            tT.Kind = "名変";
        }

    }

    internal class KoukuMeihenToukiLineConverter : MeihenToukiLineConverter
    {

        internal KoukuMeihenToukiLineConverter(ToukiWakuConverter converter)
            : base(converter)
        {

        }

        /// <summary>
        /// The Kouku variant also sets Kenri to "所有権".
        /// </summary>
        protected override void OnFinish()
        {
            TkrToukiType tT = this.tEntity.ToukiNaiyou.ToukiType;
            tT.Kenri = "所有権";
            tT.Kind = "名変";
        }

    }
    // 権利部の所有権


    internal class SyoyuukenToukiLineConverter : ToukiLineConverter
    {
        /// <summary>
        /// The pattern needs "所有権" or "持分" followed somewhere later by "移転", "保存" or "登記"; for
        /// example "所有権移転" and "持分全部移転" both match.
        /// </summary>
        internal static bool CanHandle(string strMokuteki)
        {
            return Regex.IsMatch(strMokuteki, @"(所有権|持分).*(移転|保存|登記)");
        }

        internal SyoyuukenToukiLineConverter(ToukiWakuConverter converter)
            : base(converter)
        {
        }

        #region 追加コンバート


        /// <summary>
        /// 所有権対象
        /// </summary>
        /// <param name="tkItem"></param>
        /// <param name="tkVal"></param>
        /// <returns></returns>
        protected override bool OnHandleToukiJikouItem(TkbKenribuToukiJikouItem tkItem, TkbKenribuToukiJikouValue tkVal)
        {
            //氏名
            string koumoku = tkVal.Koumoku.GetPlainVarString();
            // 項目
            if (koumoku.Equals("所有者") || koumoku.Equals("共有者") || koumoku.Equals("権利者") || koumoku.Equals("受託者"))
            {
                // Only items labelled exactly with one of these four words are taken as parties,
                // and all of them are recorded under the role "所有者".
                SetHitoToEntity(this.tEntity, tkVal.ParseAsParty(), "所有者");
                return true;
            }
            return false;
        }


        #endregion


        /// <summary>
        /// Kenri "所有権" and Kind "移転" are always set first. If the purpose contains "所有権" together
        /// with "移転", "保存" or "登記", the method stops with no gimusya. Otherwise the purpose is read
        /// as a share transfer, and gimusya are taken from the text before "持分".
        /// </summary>
        protected override void OnFinish()
        {
            TkrToukiType tT = this.tEntity.ToukiNaiyou.ToukiType;
            tT.Kenri = "所有権";
            tT.Kind = "移転";
            string mokuteki = this.tkLine.Mokuteki.GetPlainVarString();
            if (mokuteki.Contains("所有権"))
            {
                if (mokuteki.Contains("移転") || mokuteki.Contains("保存"))
                {
                    return;
                }
                else if (mokuteki.Contains("登記"))
                {
                    return;
                }
            }

            // マッチパターン
            const string pattern1 = @"(?<pre>.+)持分(?<post>.*)移転";
            const string pattern2 = @"(?<pre>.+)持分(?<post>.*（順位.*登記した持分）)移転";
            // The groups are read even when pattern1 fails; a failed match gives empty pre and
            // post, and then no gimusya is added.
            Match m = Regex.Match(mokuteki, pattern1);
            string pre = m.Groups["pre"].Value;
            string post = m.Groups["post"].Value;

            // pattern2 takes over when the share text carries a "（順位...登記した持分）" qualifier, so post
            // then holds that qualifier.
            Match m2 = Regex.Match(mokuteki, pattern2);
            if (m2.Success)
            {
                pre = m2.Groups["pre"].Value;
                post = m2.Groups["post"].Value;
            }


            // A post containing "分の" means a fractional share. The whole text before "移転" is then
            // split on '、', and each piece of the form <name>持分<share> yields a gimusya with Name
            // and Mochibun; for example "A持分2分の1" gives "A" and "2分の1".
            if (!string.IsNullOrEmpty(post) && post.Contains("分の"))
            {        
                // 持分による限定
                const string mchimorimochibun = @"(?<pre>.+)移転";
                Match mm = Regex.Match(mokuteki, mchimorimochibun);
                if (mm.Success)
                {
                    string imposedValues = mm.Groups["pre"].Value;
                    string[] igyoArr = SplitByKuten(imposedValues);

                    const string patternmochi = @"(?<pre>.+)持分(?<post>.*)";
                    foreach (string igyo in igyoArr)
                    {
                        mm = Regex.Match(igyo, patternmochi);
                        if (mm.Success)
                        {
                            TkrHitoValue hitoVal = new TkrHitoValue();
                            hitoVal.Name = mm.Groups["pre"].Value.Trim();
                            hitoVal.Mochibun = mm.Groups["post"].Value.Trim();
                            tT.GimusyaList.Add(hitoVal);
                        }
                    }
                }
            }
            else if (pre.Contains("共有者全員") || pre.Contains("相続財産") )
            {
                // Under "共有者全員" or "相続財産", a "亡<name>相続" phrase supplies the single gimusya name;
                // without that phrase no gimusya is added.
                const string porynArangerPat = @"亡(?<gimusya>.+)相続";
                Match mm = Regex.Match(pre, porynArangerPat);
                if (mm.Success)
                {
                    TkrHitoValue hitoVal = new TkrHitoValue();
                    hitoVal.Name = mm.Groups["gimusya"].Value.Trim();
                    tT.GimusyaList.Add(hitoVal);
                    return;
                }

                if (pre.Contains("を除く共有者全員"))
                {
                    return;
                }
                else if (pre.Contains("共有者全員"))
                {
                    return;
                }
            }
            else
            {
                // Otherwise each '、'-separated name before "持分" becomes a gimusya with no
                // Mochibun.
                string[] prevArr = SplitByKuten(pre);
                foreach (string people in prevArr)
                {
                    TkrHitoValue hitoVal = new TkrHitoValue();
                    hitoVal.Name = people.Trim();
                    tT.GimusyaList.Add(hitoVal);
                }
            }
        }

        /// <summary>
        /// 句点で分割して返す
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private static string[] SplitByKuten(string values)
        {
            // Splits on '、' only and drops empty pieces.
            return values.Split(new char[] { '、' }, StringSplitOptions.RemoveEmptyEntries);
        }

    }
}
