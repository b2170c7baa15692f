using System.ComponentModel;
using Legal.Tokinet.Model.Mihariban;

namespace Legal.Tokinet.WhatsNew
{
    /// <summary>
    /// What's New 画面のビューモデル: what the news check found (new processing statuses, news,
    /// a pending patch, download errors). Closing the window marks the shown news as confirmed.
    /// </summary>
    public class WhatsNewVM : INotifyPropertyChanged
    {
        private readonly MiharibanManager _manager;
        private bool _existPatch;
        private string _patchError = string.Empty;
        private string _errors = string.Empty;
        private string _status = "確認中…";

        public WhatsNewVM(MiharibanManager manager)
        {
            _manager = manager;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// 未適用のパッチがあるか
        /// </summary>
        public bool ExistPatch
        {
            get { return _existPatch; }
            set { _existPatch = value; OnPropertyChanged("ExistPatch"); OnPropertyChanged("IsExistVupNavigate"); }
        }

        public string PatchError
        {
            get { return _patchError; }
            set { _patchError = value; OnPropertyChanged("PatchError"); }
        }

        /// <summary>
        /// ダウンロードエラー (リソース名 TAB メッセージ、CRLF区切り)
        /// </summary>
        public string Errors
        {
            get { return _errors; }
            set { _errors = value; OnPropertyChanged("Errors"); OnPropertyChanged("ExistErrors"); }
        }

        public bool ExistErrors
        {
            get { return !string.IsNullOrEmpty(_errors); }
        }

        public string Status
        {
            get { return _status; }
            set { _status = value; OnPropertyChanged("Status"); }
        }

        /// <summary>
        /// 未確認の処理状況・重要お知らせ・Legalニュースがあるか
        /// </summary>
        public bool IsExistNewInfo
        {
            get
            {
                return _manager.GetConfirmStatus(MiharibanManager.MiharibanConfirmType.Syorijokyo)
                    || _manager.GetConfirmStatus(MiharibanManager.MiharibanConfirmType.JuyoOsirase)
                    || _manager.GetConfirmStatus(MiharibanManager.MiharibanConfirmType.LegalNews);
            }
        }

        /// <summary>
        /// バージョンアップの案内（未適用パッチ）があるか
        /// </summary>
        public bool IsExistVupNavigate
        {
            get { return ExistPatch; }
        }

        /// <summary>
        /// 次回からバージョンアップの案内を表示しない
        /// </summary>
        public bool IsNextCloseVupNavigate { get; set; }

        /// <summary>
        /// 画面を閉じる時: the shown processing statuses and news count as confirmed.
        /// </summary>
        public void OnClosing(object sender, CancelEventArgs e)
        {
            _manager.Confirmed(MiharibanManager.MiharibanConfirmType.Syorijokyo);
            _manager.Confirmed(MiharibanManager.MiharibanConfirmType.JuyoOsirase);
            _manager.LegalNewsKakuninbi = _manager.LegalNews.SaishuKoshinNichiji;
        }
    }
}
