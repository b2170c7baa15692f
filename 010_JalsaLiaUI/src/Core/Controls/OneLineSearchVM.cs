/*
 * Search and Clear hold no search logic of their own. They only raise property-change
 * notifications named "SearchExecution" and "SearchCleared", so whatever listens to
 * PropertyChanged runs the search or handles the reset.
 */
using System.Windows.Input;
using JalsaLia.UI.Core.Util;

namespace JalsaLia.UI.Core.Controls
{
    /// <summary>
    /// OneLineSearchのビューモデル。検索の実行とクリアを "SearchExecution" / "SearchCleared" の
    /// プロパティ変更として通知する。
    /// </summary>
    public class OneLineSearchVM : VMBase
    {
        private string _searchText = string.Empty;
        private RelayCommandSet _cmdSet = new RelayCommandSet();

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        public ICommand SearchCommand
        {
            get { return _cmdSet.GetCommand("Search", o => OnPropertyChanged("SearchExecution")); }
        }

        public ICommand ClearCommand
        {
            get
            {
                // The text is emptied first, so the "SearchText" change is raised before
                // "SearchCleared" and listeners already see the empty text.
                return _cmdSet.GetCommand("Clear", o =>
                {
                    SearchText = string.Empty;
                    OnPropertyChanged("SearchCleared");
                });
            }
        }
    }
}
