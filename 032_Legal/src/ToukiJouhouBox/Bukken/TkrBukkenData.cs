/*
 * Holds one property's registration data: its key, heading section, whole-building heading, and
 * the kouku and otsuku history collections. Each part is built in the constructor with a
 * back-reference to this object. BukkenTypeId is read from the key, so the key's BukkenType must
 * be set before saving. LoadBukkenXml reads the element names that SaveBukkenXmlForTest writes.
 * SaveWriteInFile instead writes a 物件書戻 layout with 表題情報 and a Commands element in place of the
 * history elements.
 */
using Legal.ToukiJouhouBox.Bukken;
using Legal.ToukiJouhouBox.Bukken.Fraction;
using System.Xml.Linq;

namespace Legal.ToukiJouhouBox.Bukken
{
    public class TkrBukkenData
    {
        private TkrBukkenKey _key;
        private TkrBukkenHyoudaibu _hyoudaibu;
        private TkrIttouHyoudaibu _ittou;
        private TkrRootToukiRirekiCollection _kouku;
        private TkrRootToukiRirekiCollection _otsuku;

        public TkrBukkenData()
        {
            // Each part receives this instance so it can reach sibling parts; for example, the key
            // reads Hyoudaibu fields when writing.
            this._key = new TkrBukkenKey(this);
            this._hyoudaibu = new TkrBukkenHyoudaibu(this);
            this._ittou = new TkrIttouHyoudaibu(this);
            // The boolean separates the kouku collection (false) from the otsuku collection
            // (true).
            this._kouku = new TkrRootToukiRirekiCollection(this, false);
            this._otsuku = new TkrRootToukiRirekiCollection(this, true);
        }

        public TkrBukkenKey Key { get { return this._key; } }
        /// <summary>
        /// Throws through TkrBukkenUtil.BukkenTypeToId when BukkenType is null, empty or not one of
        /// the three known strings.
        /// </summary>
        public TkrBukkenTypeId BukkenTypeId { get { return _key.BukkenTypeId; } }
        public TkrBukkenHyoudaibu Hyoudaibu { get { return this._hyoudaibu; } }
        public TkrIttouHyoudaibu Ittou { get { return _ittou; } }
        public TkrRootToukiRirekiCollection Kouku { get { return this._kouku; } }
        /// <summary>
        /// Each call builds a new summary from the current data.
        /// </summary>
        public TkrKoukuSummary MakeKoukuSummary()
        {
            return new TkrKoukuSummary( this );
        }
        public TkrRootToukiRirekiCollection Otsuku { get { return this._otsuku; } }
        public TkrOtsukuSummary MakeOtsukuSummary()
        {
            return new TkrOtsukuSummary( this );
        }

        /// <summary>
        /// 物件不動産情報をファイルから復元する
        /// </summary>
        /// <param name="fname">ファイル名</param>
        public void LoadBukkenXml(string fname)
        {
            // A missing child element passes null; Key and Hyoudaibu LoadFrom return without
            // changes on null.
            XElement xRoot = XElement.Load(fname);
            Key.LoadFrom(xRoot.Element("key"));
            Hyoudaibu.LoadFrom(xRoot.Element("表題部"));
            Kouku.LoadFrom(xRoot.Element("甲区履歴"));
            Otsuku.LoadFrom(xRoot.Element("乙区履歴"));
        }

        /// <summary>
        /// 一棟建物表題情報をファイルから復元する
        /// </summary>
        /// <param name="fname">ファイル名</param>
        public void LoadIttouXml(string fname)
        {
            XElement xRoot = XElement.Load( fname );
            // Only the heading section is read from the whole-building file.
            Ittou.LoadFrom( xRoot.Element( "表題部" ) );
        }
        /// <summary>
        /// 物件情報をファイルへ保存する
        /// </summary>
        /// <param name="fname">ファイル名</param>
        public void SaveWriteInFile(string fname)
        {
            XElement xRoot = new XElement("物件書戻");
            xRoot.Add(Key.AddKeyXElements(new XElement("key")));
            xRoot.Add(Hyoudaibu.AddHyoudaiXElements(new XElement("表題情報")));
            // The 一棟表題部 element is written only for Kubun properties.
            if ( BukkenTypeId == TkrBukkenTypeId.Kubun ) {
                xRoot.Add( Ittou.AddHyoudaiXElements( new XElement( "一棟表題部" ) ) );
            }
            xRoot.Add(AddToukiCommandsXElements(new XElement("Commands")));
            xRoot.Save(fname);
        }
        /// <summary>
        /// テスト用に物件情報をXMLでファイルへ保存する
        /// </summary>
        /// <param name="fname">ファイル名</param>
        public void SaveBukkenXmlForTest(string fname)
        {
            XElement xRoot = new XElement("bukken");
            xRoot.Add(Key.AddKeyXElements(new XElement("key")));
            xRoot.Add(Hyoudaibu.AddHyoudaiXElements(new XElement("表題部")));
            xRoot.Add(Kouku.WriteBukkenXml(new XElement("甲区履歴")));
            xRoot.Add(Otsuku.WriteBukkenXml(new XElement("乙区履歴")));
            xRoot.Save(fname);
        }
        private XElement AddToukiCommandsXElements(XElement rootElement)
        {
            // Kouku commands are appended before otsuku commands, into the same element.
            Kouku.AddWriteInCommands(rootElement);
            Otsuku.AddWriteInCommands(rootElement);
            return rootElement;
        }
    }
}
