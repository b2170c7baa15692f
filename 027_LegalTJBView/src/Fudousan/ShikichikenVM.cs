/*
 * Binds one site-right record: each string property reads and writes the matching field of the
 * TkrShikichiken passed to the constructor, and raises PropertyChanged after every set, so edits
 * go straight into that shared object.
 */
using Legal.ToukiJouhouBox.Bukken;

namespace Legal.TJBView.Fudousan
{
    /// <summary>
    /// 敷地権一件のビューモデル。値は物件データの敷地権に直接読み書きする。
    /// </summary>
    public class ShikichikenVM : BaseDataVM
    {
        public ShikichikenVM(TkrShikichiken contents)
        {
            this.Contents = contents;
        }

        /// <summary>
        /// Set only in the constructor; every getter and setter dereferences it, so a null here
        /// makes all of them throw.
        /// </summary>
        public TkrShikichiken Contents { get; private set; }

        /// <summary>
        /// 一覧に加えられている間の親
        /// </summary>
        public ShikichikenCollectionVM Parent { get; set; }

        public string Fugou
        {
            get { return Contents.Fugou; }
            // No old and new values are compared, so the notification fires even when the same
            // value is assigned again; the other setters below follow the same pattern.
            set { Contents.Fugou = value; OnPropertyChanged("Fugou"); }
        }

        public string SyozaiChiban
        {
            get { return Contents.SyozaiChiban; }
            set { Contents.SyozaiChiban = value; OnPropertyChanged("SyozaiChiban"); }
        }

        public string Chimoku
        {
            get { return Contents.Chimoku; }
            set { Contents.Chimoku = value; OnPropertyChanged("Chimoku"); }
        }

        public string Chiseki
        {
            get { return Contents.Chiseki; }
            set { Contents.Chiseki = value; OnPropertyChanged("Chiseki"); }
        }

        public string Syurui
        {
            get { return Contents.Syurui; }
            set { Contents.Syurui = value; OnPropertyChanged("Syurui"); }
        }

        public string Wariai
        {
            get { return Contents.Wariai; }
            set { Contents.Wariai = value; OnPropertyChanged("Wariai"); }
        }

        public string Hyoukagaku
        {
            get { return Contents.Hyoukagaku; }
            set { Contents.Hyoukagaku = value; OnPropertyChanged("Hyoukagaku"); }
        }
    }
}
