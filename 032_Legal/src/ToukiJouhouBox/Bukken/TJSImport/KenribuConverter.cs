/*
 * Converts one rights section of a register into the matching rireki collection of the property
 * data; isOtsuku chooses Otsuku, otherwise Kouku. The static DoConvert builds an instance from the
 * importer's BukkenData and Toukibo. The instance clears the target collection and parses the
 * whole section into a MassyouKaifukuToukiList. Only then does it hand each waku to a fresh
 * ToukiWakuConverter that gets this converter as its context, so MassyouKaifukuList is already
 * filled when any waku is converted.
 */
using Legal.ToukiJouhouService.DataModel.Toukibo;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouBox.Bukken.TJSImport
{
    /// <summary>
    ///  TkrBukkenTJSConverterCtxを継承しているのは処理中容易にデータが得られるようにするため
    /// </summary>
    internal class KenribuConverter : TkrBukkenTJSConverterCtx, IToukiWakuConverterCtx
    {

        #region コンバート開始のためのstatic メソッド
        /// <summary>
        /// This is the entry point; the constructor is private, so every conversion starts here.
        /// </summary>
        static public void DoConvert(TkrBukkenTJSImporter importer, bool isOtsuku)
        {
            var instance = new KenribuConverter(isOtsuku, importer.BukkenData, importer.Toukibo);
            instance.DoConvert();
        }
        #endregion

        private KenribuConverter(bool isOtsuku, TkrBukkenData bukkenData, TkbFudousanToukibo toukibo)
            : base(bukkenData, toukibo)
        {
            this._isOtsuku = isOtsuku;
        }

        private bool _isOtsuku;
        public bool IsOtsuku { get { return _isOtsuku; } }

        /// <summary>
        /// false selects Kouku and true selects Otsuku; BukkenToukiKu makes the same choice on the
        /// target side, so source and destination always match.
        /// </summary>
        public TkbKenribuToukiWakuCollection ToukiboToukiKu
        {
            get
            {
                if (!this.IsOtsuku)
                {
                    return this.Toukibo.Kouku;
                }
                else
                {
                    return this.Toukibo.Otsuku;
                }
            }
        }

        public TkrRootToukiRirekiCollection BukkenToukiKu
        {
            get
            {
                if (!this.IsOtsuku)
                {
                    return this.BukkenData.Kouku;
                }
                else
                {
                    return this.BukkenData.Otsuku;
                }
            }
        }


        public void DoConvert()
        {
            // Because the collection is cleared first, running the conversion again replaces the
            // earlier results instead of adding to them.
            this.BukkenToukiKu.Clear();

            // 抹消回復の目録
            _mktList = new MassyouKaifukuToukiList();
            // This is parsed before the loop so that the waku converters can read
            // MassyouKaifukuList through this context.
            _mktList.Parse(ToukiboToukiKu);
            
            foreach (TkbKenribuToukiWaku haoku in this.ToukiboToukiKu)
            {
                // Each waku gets its own converter, so no per-waku state carries over to the next
                // one.
                ToukiWakuConverter converter = new ToukiWakuConverter(this);
                converter.DoConvert(haoku);
            }
        }

        /// <summary>
        /// This is null until DoConvert runs.
        /// </summary>
        private MassyouKaifukuToukiList _mktList;
        public MassyouKaifukuToukiList MassyouKaifukuList {
            get { return _mktList; }
        }

    }
}
