/*
 * Turns one rights-section frame (TkbKenribuToukiWaku) into history entries added to the context's
 * BukkenToukiKu collection. DoConvert first skips frames the context's MassyouKaifukuList
 * recognises. It then has TSyutoukiList.EvalSyutoukiList collect the frame's main lines, meaning
 * lines with a junni number but no fuki number, and set RegisterBukkenXML on at most one hon line
 * and one kari line. Next it walks every line in order. A flagged main line opens a hon or kari
 * entity in a single rireki created for the call, and a converter chosen from its Mokuteki text
 * fills that entity. Later fuki lines attach to the most recently opened entity, and converter
 * exceptions in these branches are logged while the walk continues.
 */
using System;
using Legal.ToukiJouhouService.DataModel.Toukibo;
using Legal.ToukiJouhouBox.Bukken;

namespace Legal.ToukiJouhouBox.Bukken.TJSImport
{
    /// <summary>
    /// <para>登記書の登記枠の情報を行ごとにAddTroxBukkenDataメソッドに渡してデータ化していくクラス</para>
    /// <para>現状では登記書枠の処理にしか対応していないが、のちに他の場所の登記書情報を読み込んでAddTroxBukkenDataメソッドを呼ぶ場合も見込んで
    /// 登記書登記枠クラスとは切り離して作っています</para>
    /// <para>ROOT登記以外の登記はうまく作れないと思うので、戻り値は物件情報を取得するメソッドを作らない</para>
    /// </summary>
    internal class ToukiWakuConverter
    {
        /// <summary>
        /// Context given at construction. It provides the target BukkenToukiKu collection and the
        /// MassyouKaifukuList, which is used both to skip frames and to supply the massyou state in
        /// EvalSyutoukiList.
        /// </summary>
        private IToukiWakuConverterCtx _ctx;
        public IToukiWakuConverterCtx Ctx { get { return _ctx; } }
        /// <summary>
        /// <para>漢数字の順位を指している登記事項行コレクション</para>
        /// </summary>
        private TSyutoukiList _syutoukiList = new TSyutoukiList();
        
        internal ToukiWakuConverter(IToukiWakuConverterCtx ctx)
        {
            _ctx = ctx;
        }

        // 評価対象の登記枠データ
        private TkbKenribuToukiWaku _waku;
        public TkbKenribuToukiWaku ToukiWaku { get { return _waku; } }

        /// <summary>
        /// Reads through to the context on each access, so rirekis from every converted frame end
        /// up in that one collection.
        /// </summary>
        public TkrRootToukiRirekiCollection BukkenKu { get { return _ctx.BukkenToukiKu; } }
        
        /// <summary>
        /// <para>指定された登記枠の登記情報を取得し、変換メソッドへ引き渡します </para>
        /// </summary>
        /// <param name="waku"></param>
        public void DoConvert(TkbKenribuToukiWaku waku)
        {
            if ( waku == null ) return;

            // The frame is kept in a field because EvalSyutoukiList reads it back through the
            // ToukiWaku property, so it must be set before that call.
            _waku = waku;

            // A frame that the MassyouKaifukuList recognises is skipped before any line is
            // evaluated, so it adds nothing to BukkenKu.
            if ( Ctx.MassyouKaifukuList.IsMassyouKaifukuToukiWaku( _waku ) )
                return;

            // 漢数字の登記事項行を公開対象にするか判定して、_syutoukiList に追加します
            SyuToukiList.EvalSyutoukiList( this );

            // When no line was flagged, the method returns before AddNewToukiRireki, so BukkenKu
            // never receives an empty rireki.
            if ( !SyuToukiList.IsEvalToukiWaku() )
                return;

            // Created on the first flagged line and then reused, so the hon and kari entities of
            // one frame live in the same rireki.
            TkrToukiRireki kuKubunRireki = null;
            // Holds the most recently opened main entity, and the fuki lines that follow attach to
            // it. An unflagged main line resets it to null, so that line's own fuki lines are
            // dropped.
            TkrToukiEntity honTouki = null;
            
            foreach ( var line in ToukiWaku )
            {
                // 登記事項行が漢数字の場合は権利情報を作成します(登記枠から作成)
                TSyutouki syu = SyuToukiList.FindSyutouki( line );
                // FindSyutouki matches by Equals against the collected main lines. Noise lines,
                // fuki lines, empty or HasYohakuMark lines, and the 信託 entry removed by
                // RemoveShintaku all come back null and go to the fuki branch.
                if ( syu != null ) {
                    if ( syu.RegisterBukkenXML ) {
                        if ( kuKubunRireki == null )
                            kuKubunRireki = BukkenKu.AddNewToukiRireki();
                        // The same ContainsKaritouki test that EvalSyutoukiList used decides
                        // whether a kari or a hon entity is opened.
                        if ( line.Mokuteki.ContainsKaritouki() )
                            honTouki = kuKubunRireki.OpenKariTouki();
                        else
                            honTouki = kuKubunRireki.OpenHonTouki();

                        string junniBangou = syu.JunniValue.JunniBangouPlainString;
                        // Only a non-empty junni string is copied, so an empty one leaves the
                        // entity's JunniBangou as it was.
                        if ( !string.IsNullOrEmpty( junniBangou ) )
                            honTouki.ToukiRireki.JunniBangou = syu.JunniValue.JunniBangouPlainString;

                        // A failed conversion is logged and the loop continues. The opened entity
                        // stays in the rireki and honTouki stays set, so following fuki lines
                        // still attach to it.
                        try {
                            ToukiLineConverter lineCvt = GetSyutoukiLineConverter( syu, honTouki.IsKariTouki );
                            lineCvt.DoConvert( honTouki, syu.ToukiLine );
                            
                        } catch ( Exception ex ) {
                            Log.Write( ex );
                        }
                    }
                    else {
                        // An unflagged main line ends the previous entity's run, so its fuki lines
                        // are not attached to an earlier flagged line.
                        honTouki = null;
                    }
                }

                // 登記事項行が付記の場合は 権利情報を作成します(登記枠から作成)
                else if ( honTouki != null )
                {
                    // Only a line whose parsed junni carries a fuki number becomes a fuki entity;
                    // a null parse falls through to the 信託 check.
                    TkbKenribuJunniBangouValue furiVal = line.JunniBangou.Parse();
                    if ( furiVal != null && furiVal.HasFukiBangou ) {
                        bool isKariTouki = line.Mokuteki.ContainsKaritouki();
                        string junni = furiVal.FukiBangouPlainString;
                        TkrToukiEntity fukiToukiEntity = honTouki.AddNewFukiToukiEntityByFukiJunniBangou( junni, isKariTouki );
                        try
                        {
                            ToukiLineConverter lineCvt = GetFukiToukiLineConverter( line );
                            lineCvt.DoConvert(fukiToukiEntity, line);
                        }
                        catch ( Exception ex )
                        {
                            Log.Write( ex );
                        }
                        // Skips the 信託 check below, so a numbered fuki line is never converted
                        // twice.
                        continue;
                    }

                    // 付記番号のない信託登記は本登記の付記として物件情報に入れる
                    string mokuteki = line.Mokuteki.GetPlainVarString();
                    // A 信託 line without a fuki number goes into a new rireki in the current
                    // entity's FukiList, filled by the base converter. This conversion has no
                    // try/catch, so an exception from it leaves DoConvert.
                    if ( mokuteki.Equals( "信託" ) || mokuteki.Contains( "信託登記" ) ) {
                        var fukiTouki = honTouki.FukiList.AddNewToukiRireki().OpenHonTouki();
                        var converter = new ToukiLineConverter( this );
                        converter.DoConvert( fukiTouki, line );
                    }
                }
            }
        }

        /// <summary>
        /// <para>登記事項行のコンバーターを生成して引き渡します</para>
        /// </summary>
        /// <returns></returns>
        private ToukiLineConverter GetSyutoukiLineConverter( TSyutouki syu, bool isKariTouki )
        {
            // The plain Mokuteki text drives the choice; the checks run in order and the first
            // match wins.
            string mokuteki = syu.ToukiLine.Mokuteki.GetPlainVarString();
            // (1)本登記に対して適用可能な所有権コンバーター
            if ( !syu.ToukiLine.IsOtsuku && !isKariTouki && SyoyuukenToukiLineConverter.CanHandle( mokuteki ) ) {
                // SyoyuukenToukiLineConverter is used only for a non-kari line outside otsuku
                // whose Mokuteki it accepts. A kari or otsuku line goes on to the JunniHenkou
                // check.
                return new SyoyuukenToukiLineConverter( this );
            }
            // 順位変更
            else if ( JunniHenkouToukiLineConverter.CanHandle( mokuteki ) ) {
                return new JunniHenkouToukiLineConverter( this );
            }
            // Default for any line that no specialised converter accepts.
            return new ToukiLineConverter(this);
        }

        /// <summary> 附記登記向けトレースコンバーターを生成して引き渡します </summary>
        /// <param name="tkLine"> 登記事項データ情報 </param>
        /// <returns></returns>
        private ToukiLineConverter GetFukiToukiLineConverter( TkbKenribuToukiLine tkLine )
        {
            string mokuteki = tkLine.Mokuteki.GetPlainVarString();
            // (1)登記を変更している登記
            if ( MeihenToukiLineConverter.CanHandle( mokuteki ) )
            {
                // A line accepted by MeihenToukiLineConverter.CanHandle gets the otsuku or kouku
                // variant according to the line's IsOtsuku flag.
                if ( tkLine.IsOtsuku ) {
                    return new OtsukuMeihenToukiLineConverter( this );
                }
                else {
                    return new KoukuMeihenToukiLineConverter( this );
                }
            }

            // (2)買戻特約
            else if ( !tkLine.IsOtsuku && KaimodoshiTokuyakuToukiLineConverter.CanHandle( mokuteki ) )
            {
                // The Kaimodoshi converter is used only for non-otsuku lines; otsuku lines with
                // that Mokuteki get the base converter.
                return new KaimodoshiTokuyakuToukiLineConverter( this );
            }
            return new ToukiLineConverter( this );
        }
        // 漢数字の順位を指している登記事項行コレクション
        private TSyutoukiList SyuToukiList { get { return _syutoukiList; } }

        /// <summary>
        /// Shared logger that receives the exceptions caught in DoConvert.
        /// </summary>
        private static JalsaLia.Util.Logging.ILog Log = JalsaLia.Util.Logging.Logger.GetLog( typeof( ToukiWakuConverter ));
        
        /// <summary> 登記枠クラス内で外部に公開する登記事項情報 漢数字の順位 </summary>
        private class TSyutouki
        {
            private   TkbKenribuToukiLine       _tkLin;
            private   TkbKenribuJunniBangouValue _juniVal;
            /// <summary>
            /// False by default. Only EvalSyutoukiList sets it, on the lines that DoConvert turns
            /// into entities.
            /// </summary>
            public    bool RegisterBukkenXML;
            
            public TSyutouki(TkbKenribuToukiLine tkLin, TkbKenribuJunniBangouValue junniVal)
            {
                _tkLin = tkLin;
                _juniVal = junniVal;
            }
            public TkbKenribuToukiLine ToukiLine { get { return _tkLin; } }
            public TkbKenribuJunniBangouValue JunniValue { get { return _juniVal; } }
        }
        
        /// <summary> 登記枠クラス内で外部に公開する登記事項情報コレクション的なクラス 漢数字の順位 </summary>
        private class TSyutoukiList : System.Collections.Generic.List<TSyutouki>
        {
            /// <summary> 漢数字の順位を追加で作ります </summary>
            /// <param name="tkLin"> 登記事項行インスタンス </param>
            /// <param name="junniVal"> 順位情報インスタンス </param>
            /// <returns> 追加で作った漢数字の順位情報インスタンス </returns>
            public TSyutouki AddSyutouki(TkbKenribuToukiLine tkLin, TkbKenribuJunniBangouValue junniVal)
            {
                TSyutouki syu = new TSyutouki(tkLin, junniVal);
                Add(syu);
                return syu;
            }
            /// <summary> 指定の登記事項行に対応する漢数字の順位を検索します </summary>
            /// <param name="item"> 登記事項行 </param>
            /// <returns> 対応する漢数字の順位を返します </returns>
            public TSyutouki FindSyutouki(TkbKenribuToukiLine item)
            {
                // Linear scan that returns the first entry whose line Equals the argument, or null
                // if there is none.
                foreach(var c in this ) {
                    if ( c.ToukiLine.Equals( item ) ) {
                        return c;
                    }
                }
                return null;
            }
            /// <summary> 最初に追加された順位が入っています。
            /// EvalSyutoukiListを呼ぶ前は追加がないため必ずnullを返します</summary>
            public TkbKenribuJunniBangouValue JunniWakuValue
            {
                get {
                    // Index 0 is the first collected main line. RemoveShintaku never removes index
                    // 0, so this stays the frame's base junni.
                    if ( this.Count > 0 )
                        return this[ 0 ].JunniValue;
                    return null;
                }
            }
            /// <summary> 今解析した区に公開する権利情報があるか確認します </summary>
            public bool IsEvalToukiWaku()
            {
                // True as soon as any entry has been flagged.
                foreach ( var syu in this ) {
                    if ( syu.RegisterBukkenXML ) {
                        // 登記を１回公開したことがある
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// 登記枠の漢数字登記行を集め、そのうち物件情報に入れる行に
            /// RegisterBukkenXML を設定します。
            /// </summary>
            /// <param name="cvt"></param>
            public void EvalSyutoukiList( ToukiWakuConverter cvt )
            {
                // Collects, in frame order, each line that parses to a junni number without a fuki
                // number and whose Mokuteki is neither HasYohakuMark nor empty.
                foreach ( var tkLin in cvt.ToukiWaku ) {
                    if ( tkLin.IsNoiseLine() )
                        continue;
                    TkbKenribuJunniBangouValue val = tkLin.JunniBangou.Parse();
                    if ( null == val || val.HasFukiBangou ) {
                        // 順位情報が取得できない、または付記登記だった場合はスルー
                        continue;
                    }
                    if ( tkLin.Mokuteki.RawText.HasYohakuMark() ||
                        tkLin.Mokuteki.RawText.IsEmptyContent() ) {
                        // 余白か空の登記事項は入れない
                        continue;
                    }
                    AddSyutouki( tkLin, val );
                }

                // If nothing was collected, no entry is flagged and DoConvert returns early.
                if ( Count < 1 )
                    return;
                // The 信託 entry is removed before the state lookup and the index search, so it
                // cannot become the last hon entry.
                RemoveShintaku();

                // (1)先頭の順位の抹消状態が全体の場合は何も公開しない
                string baseJunni = JunniWakuValue.JunniBangouPlainString;
                // The state is looked up once, using the first entry's junni, and applied to every
                // entry below.
                MassyouTarget massyouState = cvt.Ctx.MassyouKaifukuList.GetMassyouState( baseJunni );
                // With MassyouTarget.All, nothing is flagged.
                if ( massyouState == MassyouTarget.All ) {
                    return;
                }

                // (2)抹消されていない仮登記・本登記の最後の行をそれぞれ求める。
                // 仮登記が本登記より後にある場合は仮登記を公開しない
                int iKari = -1;
                int iHon  = -1;
                // Records the index of the last kari entry unless the state is Kari, and the index
                // of the last non-kari entry unless the state is Hon.
                for(int i=0;i<Count;i++) { 
                    TSyutouki tmp = this[i];
                    if ( tmp.ToukiLine.Mokuteki.ContainsKaritouki() ) {
                        if ( MassyouTarget.Kari != massyouState ) {
                            iKari = i;
                        }
                    } else {
                        if ( MassyouTarget.Hon != massyouState ) {
                            iHon = i;
                        }
                    }
                }

                // Drops the kari entry when it comes after the hon entry. For [hon 0, kari 1],
                // iKari is 1 and iHon is 0, so only entry 0 is flagged. For [hon 0, kari 1, hon
                // 2], iKari is 1 and iHon is 2, so entries 1 and 2 are flagged.
                if (  -1 != iKari && -1 != iHon && iKari >= iHon) {
                    iKari = -1;
                }

                // (3) 以上
                for ( int i = 0; i < Count; i++ ) {
                    TSyutouki tmp = this[ i ];
                    if ( iKari == i || iHon == i ) {
                        tmp.RegisterBukkenXML = true;
                    }
                }
            }

            // 信託登記で権利変更登記後の権利者が0と判定される事例が
            // あるのでその途中に挿入された信託登記を削除しておく。
            private void RemoveShintaku()
            {
                // Removes only the last 信託 entry at an index above 0; an entry at index 0 and any
                // earlier 信託 entries stay. For 信託 entries at 1 and 3, entry 3 is removed and entry
                // 1 remains.
                int iDeletePos = -1;
                for( int i=0; i<Count; i++ ) {
                    var tmp = this[ i ];

                    // 信託登記かどうかの判定
                    string moku = tmp.ToukiLine.Mokuteki.GetPlainVarString();
                    if ( moku.Equals( "信託" ) || moku.Contains( "信託登記" ) ) {
                        if( i > 0 ) {
                            iDeletePos = i;
                        }
                    }
                }
                
                if( iDeletePos > 0 ) {
                    RemoveAt( iDeletePos );
                }
            }
        }
    }
}
