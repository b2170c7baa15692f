/*
 * Wraps each TokiShikibetsuInfo in a TokiShikibetsuInfoVM, in input order, and exposes the rows
 * through a collection view built on first access with its current item set to the first row.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Legal.Sikibetu.Util;
namespace Legal.Sikibetu.Teikyou.UI.BukkenControl
{
    // 時点情報選択Window用のViewModel。

    internal class TokiSikibetuSelectorVM
    {
        // ObservableCollection TokiShikibetsuInfoVM per row

        ObservableCollection<TokiShikibetsuInfoVM> _list
            = new ObservableCollection<TokiShikibetsuInfoVM>();


        public TokiSikibetuSelectorVM(TokiShikibetsuInfo[] infos)
        {
            foreach (TokiShikibetsuInfo tokiinfo in infos)
            {
                _list.Add(new TokiShikibetsuInfoVM(tokiinfo));
            }
        }


        CollectionViewSource _collectionView;

        public System.ComponentModel.ICollectionView CollectionView
        {
            get
            {
                // The view source is created once and reused, so later reads return the same view
                // and keep its current position; with no rows, MoveCurrentToFirst leaves no
                // current item.
                if (_collectionView == null)
                {
                    // ObservableCollection を ViewSource に変換
                    _collectionView = new CollectionViewSource();
                    _collectionView.Source = _list;
                    _collectionView.View.MoveCurrentToFirst();

                }
                return _collectionView.View;
            }
        }

    }
}
