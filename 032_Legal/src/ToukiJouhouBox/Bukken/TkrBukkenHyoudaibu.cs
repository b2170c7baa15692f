/*
 * Holds a property's heading-section fields as strings, plus three child lists, and moves them to
 * and from XML. LoadFrom reads each field by element name. AddHyoudaiXElements writes a date stamp
 * and the common fields, then only the fields and non-empty lists that fit the property type taken
 * from the parent's key.
 */
using System;
using System.Xml.Linq;

namespace Legal.ToukiJouhouBox.Bukken
{
    public class TkrBukkenHyoudaibu
    {
        private TkrBukkenData _bknData;
        public TkrBukkenData BukkenData { get { return this._bknData; } }
        
        /// <summary>
        /// The parent link is needed because the write path reads BukkenTypeId from the parent.
        /// </summary>
        internal TkrBukkenHyoudaibu(TkrBukkenData bukkenData)
        {
            this._bknData = bukkenData;
        }

        public string FudousanBangou { get; set; }
        public string Syozai { get; set; }
        public string Chiban { get; set; }
        public string Chimoku { get; set; }
        public string Chiseki { get; set; }
        public string KaokuBangou { get; set; }
        public string TatemonoBangou { get; set; }
        public string Syurui { get; set; }
        public string Kouzou { get; set; }
        public string Yukamenseki { get; set; }
        
        private TkrFuzokuTatemonoCollection _fuzokuTatemonoList = new TkrFuzokuTatemonoCollection();
        public TkrFuzokuTatemonoCollection FuzokuTatemonoList
        {
            get { return this._fuzokuTatemonoList; }
        }
        
        private TkrShikichikenCollection _shikichikenList = new TkrShikichikenCollection();
        public TkrShikichikenCollection ShikichikenList
        {
            get { return this._shikichikenList; }
        }
        
        private TkrFuzokuShikichikenCollection _fuzokuShikichikenList = new TkrFuzokuShikichikenCollection();
        public TkrFuzokuShikichikenCollection FuzokuShikichikenList
        {
            get { return this._fuzokuShikichikenList; }
        }

        public string Hyoukagaku { get; set; }

        /// <summary>
        /// 物件不動産情報から復元する
        /// </summary>
        /// <param name="xHyoudai">表題部情報</param>
        public void LoadFrom(XElement xHyoudai)
        {
            // Null input returns before any field is touched, so earlier values survive.
            if (xHyoudai == null) return;
            FudousanBangou= XmlUtil.GetElementValue(xHyoudai,"不動産番号");
            Syozai        = XmlUtil.GetElementValue(xHyoudai,"所在");
            Chiban        = XmlUtil.GetElementValue(xHyoudai,"地番");
            Chimoku       = XmlUtil.GetElementValue(xHyoudai,"地目");
            Chiseki       = XmlUtil.GetElementValue(xHyoudai,"地積");
            KaokuBangou   = XmlUtil.GetElementValue(xHyoudai,"家屋番号");
            TatemonoBangou= XmlUtil.GetElementValue(xHyoudai,"建物番号");
            Syurui        = XmlUtil.GetElementValue(xHyoudai,"種類");
            Kouzou        = XmlUtil.GetElementValue(xHyoudai,"構造");
            Yukamenseki   = XmlUtil.GetElementValue(xHyoudai,"床面積");
            // Each child list is loaded from its own sub-element, which may be absent.
            this.FuzokuTatemonoList.LoadFrom(xHyoudai.Element("附属建物リスト"));
            this.ShikichikenList.LoadFrom(xHyoudai.Element("敷地権リスト"));
            this.FuzokuShikichikenList.LoadFrom(xHyoudai.Element("附属敷地権リスト"));
            Hyoukagaku    = XmlUtil.GetElementValue(xHyoudai,"評価額");
        }

        public XElement AddHyoudaiXElements( XElement rootElement )
        {
            // Stamped with today's date, not a stored value. The / in the custom format is
            // replaced by the current culture's date separator.
            string nowDate = DateTime.Today.ToString( "yyyy/MM/dd" );
            rootElement.Add( new XElement( "データ日付", nowDate ) );
            // A null property is written as an empty element, because XElement ignores null
            // content.
            rootElement.Add( new XElement( "不動産番号", FudousanBangou ) );
            rootElement.Add( new XElement( "所在", Syozai ) );
            // Hyoukagaku is left out entirely when null or empty, unlike the other fields.
            if ( ! string.IsNullOrEmpty( Hyoukagaku ) )
                rootElement.Add( new XElement( "評価額", Hyoukagaku ) );
            // Throws if the parent key holds no valid BukkenType.
            switch ( BukkenData.BukkenTypeId ) {
                // Tochi writes only the land fields and none of the child lists.
                case TkrBukkenTypeId.Tochi:
                    rootElement.Add( new XElement( "地番", Chiban ) );
                    rootElement.Add( new XElement( "地目", Chimoku ) );
                    rootElement.Add( new XElement( "地積", Chiseki ) );
                    break;
                case TkrBukkenTypeId.Tatemono:
                    rootElement.Add( new XElement( "家屋番号", KaokuBangou ) );
                    rootElement.Add( new XElement( "種類", Syurui ) );
                    rootElement.Add( new XElement( "構造", Kouzou ) );
                    rootElement.Add( new XElement( "床面積", Yukamenseki ) );
                    // Tatemono writes the fuzoku-tatemono list only when it has entries, and never
                    // writes either shikichiken list.
                    if ( this.FuzokuTatemonoList.Count > 0 ) 
                        rootElement.Add( FuzokuTatemonoList.AddHyoudaiXElements( new XElement ( "附属建物リスト" ) ) );
                    break;
                // Kubun also writes TatemonoBangou, plus each of the three lists that has entries.
                case TkrBukkenTypeId.Kubun:
                    rootElement.Add( new XElement( "家屋番号", KaokuBangou ) );
                    rootElement.Add( new XElement( "建物番号", TatemonoBangou ) );
                    rootElement.Add( new XElement( "種類", Syurui ) );
                    rootElement.Add( new XElement( "構造", Kouzou ) );
                    rootElement.Add( new XElement( "床面積", Yukamenseki ) );
                    if ( this.FuzokuTatemonoList.Count > 0 )
                        rootElement.Add( FuzokuTatemonoList.AddHyoudaiXElements( new XElement( "附属建物リスト" ) ) );
                    if ( this.ShikichikenList.Count > 0 )
                        rootElement.Add( ShikichikenList.AddHyoudaiXElements( new XElement( "敷地権リスト" ) ) );
                    if ( this.FuzokuShikichikenList.Count > 0 )
                        rootElement.Add( FuzokuShikichikenList.AddHyoudaiXElements( new XElement( "附属敷地権リスト" ) ) );

                    break;
            }
            return rootElement;
        }
    }
}
