using System;
using System.ComponentModel;
using System.Text;
using Legal.Tokinet.Mihariban.AplForm.View;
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
            set
            {
                // The status is set once the check has ended: what is new is read again then.
                _status = value;
                OnPropertyChanged("Status");
                OnPropertyChanged("NewInfo");
                OnPropertyChanged("AplFormInfo");
            }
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
        /// 新着の内容 (one line for each kind that is new; empty when nothing is)
        /// </summary>
        public string NewInfo
        {
            get
            {
                var sb = new StringBuilder();
                int count = _manager.GetConfirmnSyorijokyoCount().Count;
                if (count > 0)
                {
                    sb.AppendLine(string.Format("処理状況が更新された申請が{0}件あります。", count));
                }
                int unExist = _manager.GetUnExistSyorijokyoCount().Count;
                if (unExist > 0)
                {
                    sb.AppendLine(string.Format("申請情報が存在しない申請が{0}件あります。", unExist));
                }
                if (_manager.GetConfirmStatus(MiharibanManager.MiharibanConfirmType.JuyoOsirase))
                {
                    sb.AppendLine("新しい重要なお知らせがあります。");
                }
                if (_manager.GetConfirmStatus(MiharibanManager.MiharibanConfirmType.LegalNews))
                {
                    sb.AppendLine("新しいニュースがあります。");
                }
                return sb.ToString().TrimEnd();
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
        /// バージョンアップの案内を閉じてよいか (the guidance is always shown here)
        /// </summary>
        public bool IsNextCloseVupNavigate { get; set; }

        /// <summary>
        /// 公署リスト・競売物件地図・サービスセンターの情報 (AplFormInfoView); Date is the newest
        /// update of the three.
        /// </summary>
        public AplFormInfoVM AplFormInfo
        {
            get
            {
                var info = new AplFormInfoVM()
                {
                    KoshoList = _manager.KoshoList,
                    SiteKyoutaku = _manager.SiteKyoutaku,
                    ServiceCenter = _manager.ServiceCenter,
                };
                DateTime date = DateTime.MinValue;
                foreach (var feed in new[] { info.KoshoList, info.SiteKyoutaku, info.ServiceCenter })
                {
                    if (feed != null && feed.Updated > date)
                    {
                        date = feed.Updated;
                    }
                }
                info.Date = date;
                return info;
            }
        }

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
