/*
 * Exposes a TkrBukkenHyoudaibu for editing. Simple fields pass through to Contents with change
 * notices, and Bangou switches storage by property type. The three attached lists get view models
 * built lazily and registered as children.
 */
using System.Windows;
using Legal.ToukiJouhouBox.Bukken;

namespace Legal.TJBView.Fudousan
{
    public class BukkenHyoudaibuVM : BaseDataVM
    {
        private FuzokuTatemonoCollectionVM _fuzokuTatemonoList = null;
        private ShikichikenCollectionVM _shikichikenList = null;
        private FuzokuShikichikenCollectionVM _fuzokuShikichikenList = null;

        public BukkenHyoudaibuVM(TkrBukkenHyoudaibu hyoudaibu)
        {
            this.Contents = hyoudaibu;
        }

        /// <summary>
        /// Reads and writes go straight to this object, so edits here land in the underlying
        /// record.
        /// </summary>
        public TkrBukkenHyoudaibu Contents { set; get; }

        //フィールド
        public string FudousanBangou
        {
            get { return Contents.FudousanBangou; }
            // Each setter writes through before raising its notice, so a handler reading the
            // property sees the new value.
            set { Contents.FudousanBangou = value; OnPropertyChanged("FudousanBangou"); }
        }

        public string Syozai
        {
            get { return Contents.Syozai; }
            set { Contents.Syozai = value; OnPropertyChanged("Syozai"); }
        }
        public string Bangou
        {
            get
            {
                // Land and building numbers are stored apart: when the owning record's BukkenType
                // is 土地 the value is Chiban, otherwise KaokuBangou. The setter writes to the same
                // one, so one Bangou binding serves both kinds.
                if (this.Contents.BukkenData.Key.BukkenType == "土地")
                {
                     return Contents.Chiban; 
                }
                return Contents.KaokuBangou;
            }
            set
            {
                if (this.Contents.BukkenData.Key.BukkenType == "土地")
                {
                    Contents.Chiban = value;
                }
                else
                {
                    Contents.KaokuBangou = value;
                }
                OnPropertyChanged("Bangou");
            }
        }

        public FuzokuTatemonoCollectionVM FuzokuTatemonoList
        {
            get
            {
                // Each list stays null while Contents or its source list is null and is tried
                // again on the next read; once created it is reused.
                if (_fuzokuTatemonoList == null && this.Contents != null && this.Contents.FuzokuTatemonoList != null)
                {
                    _fuzokuTatemonoList = new FuzokuTatemonoCollectionVM(this.Contents.FuzokuTatemonoList);
                    AddChild(_fuzokuTatemonoList);
                }
                return _fuzokuTatemonoList;
            }
        }

        public ShikichikenCollectionVM ShikichikenList
        {
            get
            {
                if (_shikichikenList == null && this.Contents != null && this.Contents.ShikichikenList != null)
                {
                    _shikichikenList = new ShikichikenCollectionVM(this.Contents.ShikichikenList);
                    AddChild(_shikichikenList);
                }
                return _shikichikenList;
            }
        }

        public FuzokuShikichikenCollectionVM FuzokuShikichikenList
        {
            get
            {
                if (_fuzokuShikichikenList == null && this.Contents != null && this.Contents.FuzokuShikichikenList != null)
                {
                    _fuzokuShikichikenList = new FuzokuShikichikenCollectionVM(this.Contents.FuzokuShikichikenList);
                    AddChild(_fuzokuShikichikenList);
                }
                return _fuzokuShikichikenList;
            }
        }
    }
}
