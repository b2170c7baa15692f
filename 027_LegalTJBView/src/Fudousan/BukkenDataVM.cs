/*
 * Wraps a TkrBukkenData record for binding, exposing its key fields directly and creating child
 * view models for its parts on first access, each registered through AddChild.
 */
using Legal.ToukiJouhouBox.Bukken;

namespace Legal.TJBView.Fudousan
{
    public class BukkenDataVM : BaseDataVM
    {
        private TkrBukkenData _bukken;
        private BukkenHyoudaibuVM _hyoudaibu;
        private IttouHyoudaibuVM _ittou;
        private KoukuDataVM _kouku;
        private OtukuDataVM _otuku;

        public BukkenDataVM(TkrBukkenData bukken) {
            _bukken = bukken;
        }

        /// <summary>
        /// Reads and writes _bukken.Key.Houmukyoku and raises a change notice, which is how the
        /// office name set by BukkenBoxVM reaches the view.
        /// </summary>
        public string Toukisyo
        {
            get 
            {
                return _bukken.Key.Houmukyoku;
            }
            set
            {
                _bukken.Key.Houmukyoku = value;
                OnPropertyChanged("Toukisyo");
            }
        }

        public string Heisa
        {
            get 
            {
                return _bukken.Key.Heisa;
            }
        }

        public string BukkenType
        {
            get
            {
                if (_bukken != null) return _bukken.Key.BukkenType;
                return string.Empty;
            }
        }

        public BukkenHyoudaibuVM Hyoudaibu
        {
            get
            {
                // Stays null while the record or its Hyoudaibu is missing, and is tried again on
                // each read.
                if (_hyoudaibu == null && _bukken != null && _bukken.Hyoudaibu != null)
                {
                    _hyoudaibu = new BukkenHyoudaibuVM(_bukken.Hyoudaibu);
                    AddChild(_hyoudaibu);
                }
                return _hyoudaibu;
            }
        }

        public IttouHyoudaibuVM Ittou
        {
            get
            {
                if (_ittou == null && _bukken != null && _bukken.Ittou != null)
                {
                    // Receives the Hyoudaibu view model so both share one Syozai value.
                    _ittou = new IttouHyoudaibuVM(_bukken.Ittou, Hyoudaibu);
                    AddChild(_ittou);
                }
                return _ittou;
            }
        }

        public KoukuDataVM Kouku
        {
            get
            {
                if (_kouku == null)
                {
                    // The summary is built only on the first read; later reads return the same
                    // child.
                    _kouku = new KoukuDataVM(_bukken.MakeKoukuSummary());
                    AddChild(_kouku);
                }
                return _kouku;
            }
        }

        public OtukuDataVM Otuku
        {
            get
            {
                if (_otuku == null)
                {
                    _otuku = new OtukuDataVM(_bukken.MakeOtsukuSummary());
                    AddChild(_otuku);
                }
                return _otuku;
            }
        }
    }
}
