/*
 * Pairs a TkrIttouHyoudaibu with the property's BukkenHyoudaibuVM, whose Syozai it reads and
 * writes, so both views share one location value and its change notice.
 */
using Legal.ToukiJouhouBox.Bukken;

namespace Legal.TJBView.Fudousan
{
    public class IttouHyoudaibuVM : BaseDataVM
    {
        private BukkenHyoudaibuVM _bukken = null;

        public IttouHyoudaibuVM(TkrIttouHyoudaibu hyoudaibu, BukkenHyoudaibuVM bukken)
        {
            this.Contents = hyoudaibu;
            _bukken = bukken;
        }

        public TkrIttouHyoudaibu Contents { set; get; }

        public string Syozai
        {
            get { return _bukken.Syozai; }
            set { _bukken.Syozai = value; }
        }

    }
}
