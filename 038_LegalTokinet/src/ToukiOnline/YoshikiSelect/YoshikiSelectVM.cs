/*
 * Turns a flat YoshikiInfoCollection into a bindable tree of forms. YoshikiCollectionVM splits
 * each item's slash-separated Path into group nodes, creating any that are missing, and hangs a
 * leaf named by TetsudukiMei under the deepest group. Each YoshikiItemVM holds its YoshikiInfo, a
 * lazily created child collection and an expansion flag that raises change notification. The
 * constructor then sets expansion top-down, and SelectedItem reads the YoshikiInfo of whatever
 * SelectedVM is set to.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;
using JalsaLia.UI.Core.Util;

namespace Legal.Tokinet.ToukiOnline.YoshikiSelect
{
    /// <summary>
    /// 様式選択画面用ViewModel
    /// </summary>
    public class YoshikiSelectVM
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="collection">様式情報コレクション</param>
        public YoshikiSelectVM(YoshikiInfoCollection collection)
        {
            CollectionVM = new YoshikiCollectionVM(collection);
            // Order matters: this recursive call sets every node with children, at all depths, to
            // collection.IsExpanded, and the next call then forces only top-level groups open.
            // Example: with IsExpanded false, a tree A/B/leaf ends with A expanded and B
            // collapsed, while swapping the two calls would leave A collapsed as well.
            CollectionVM.tourokuExpanded(collection.IsExpanded);
            CollectionVM.tourokuExpanded(true, false);
        }

        /// <summary>
        /// GUIバインド用ViewModel保持プロパティ
        /// </summary>
        public YoshikiCollectionVM CollectionVM
        {
            get;
            private set;
        }

        /// <summary>
        /// 現在選択項目。
        /// </summary>
        public YoshikiItemVM SelectedVM
        {
            get;
            set;
        }

        /// <summary>
        /// 画面表示要素オブジェクト
        /// </summary>
        public YoshikiInfo SelectedItem
        {
            get
            {
                // Null only when nothing is selected; a selected group node yields the empty
                // YoshikiInfo that SearchParentVM created for it, not null.
                return SelectedVM != null ? SelectedVM.YoshikiInfo : null;
            }
        }
    }

    /// <summary>
    /// 様式コレクションViewModelクラス
    /// </summary>
    public class YoshikiCollectionVM : ObservableCollection<YoshikiItemVM>
    {
        /// <summary>
        /// コレクションビュー
        /// </summary>
        private CollectionViewSource viewCollection = null;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public YoshikiCollectionVM()
        {
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="collection">様式情報コレクション。</param>
        public YoshikiCollectionVM(YoshikiInfoCollection collection)
        {
            foreach (var yoshikiInfo in collection)
            {
                // Group nodes exist only as a by-product of this lookup, which finds or creates
                // the whole Path chain and returns its deepest node. Example: paths "A/B" and
                // "A/C" share one A group, with B and C beneath it.
                var parentVM = SearchParentVM(yoshikiInfo.Path);

                if (parentVM != null) // nullには絶対にならないはずだが。。。
                {
                    // Leaves show TetsudukiMei rather than a path segment and keep the original
                    // info so SelectedItem can return it.
                    var childVM = new YoshikiItemVM(yoshikiInfo.TetsudukiMei, yoshikiInfo);
                    parentVM.Children.Add(childVM);
                }
            }
        }

        /// <summary>
        /// 指定したパスを持つ親項目に該当するViewModel項目を検索する。
        /// </summary>
        /// <param name="path">検索するパス。大項目/小項目の形式で引数を渡してください。</param>
        public YoshikiItemVM SearchParentVM(string path)
        {
            // Path must not be null, since Split would throw. Matching is by DisplayName at this
            // level only, and the first equal name wins, whether that node is a group or a leaf.
            var splStr = path.Split('/');
            string first = splStr[0];

            foreach (var item in this)
            {
                if (item.DisplayName == first)
                {
                    if (splStr.Count() == 1)
                    {
                        return item;
                    }
                    else
                    {
                        // Rejoins the remaining segments for the lookup one level down; leading
                        // empty segments of the remainder are dropped, so "A//B" descends into A
                        // as "B".
                        var str = string.Empty;
                        for (int i = 1; i < splStr.Count(); i++)
                        {
                            if (!string.IsNullOrEmpty(str))
                            {
                                str += "/";
                            }
                            str += splStr[i];
                        }
                        return item.Children.SearchParentVM(str);
                    }
                }
            }

            // No match at this level, so a group node with an empty YoshikiInfo is appended and
            // any remaining segments are created beneath it. The lookup therefore always returns a
            // node.
            var info = new YoshikiInfo();
            var ret = new YoshikiItemVM(first, info);
            this.Add(ret);
            if (splStr.Count() > 1)
            {
                string last = "";
                            for (int i = 1; i < splStr.Count(); i++)
                            {
                                if (!string.IsNullOrEmpty(last))
                                {
                                    last += "/";
                                }
                                last += splStr[i];
                            }
                return ret.Children.SearchParentVM(last);
            }
            return ret;
        }

        /// <summary>
        /// フィルタ付きコレクションビュー。
        /// </summary>
        public System.ComponentModel.ICollectionView ViewCollection
        {
            get
            {
                // Created on the first read and reused afterwards; Source is set to this
                // collection on every read.
                if (viewCollection == null)
                {
                    viewCollection = new CollectionViewSource();
                }
                viewCollection.Source = this;

                System.ComponentModel.ICollectionView view = viewCollection.View;
                view.Filter += ViewCollectionFilter;
                return viewCollection.View;
            }
        }

        /// <summary>
        /// ViewCollectionフィルタデリゲート
        /// </summary>
        public bool ViewCollectionFilter(object value)
        {
            // Accepts every item, so the view is unfiltered.
            return true;
        }

        /// <summary>
        /// ツースリーの初期化
        /// </summary>
        /// <param name="isExpanded">閉展開状態</param>
        public void tourokuExpanded(bool isExpanded)
        {
            // Recursive by default, so every depth below this level is set.
            tourokuExpanded(isExpanded, true);
        }

        /// <summary>
        /// ツースリーの初期化
        /// </summary>
        /// <param name="isExpanded">閉展開状態</param>
        /// <param name="recursive">再起的条件</param>
        public void tourokuExpanded(bool isExpanded, bool recursive)
        {
            foreach (YoshikiItemVM item in this)
            {
                // Only nodes with children are touched; leaves keep their own IsExpanded, which
                // starts true.
                if (item.HasChild)
                {
                    item.IsExpanded = isExpanded;

                    if (recursive)
                    {
                        item.Children.tourokuExpanded(isExpanded);
                    }
                }
            }
        }
    }

    /// <summary>
    /// ツースリービューアイテムクラス
    /// </summary>
    public class YoshikiItemVM : VMBase
    {
        /// <summary>
        /// 詳細情報
        /// </summary>
        private YoshikiInfo info;

        /// <summary>
        /// 親アイテム
        /// </summary>
        private YoshikiItemVM parentVM;

        /// <summary>
        /// 子アイテム
        /// </summary>
        private YoshikiCollectionVM children;

        /// <summary>
        /// 展開状態
        /// </summary>
        private bool isExpanded = true;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="name">表示名文字列。</param>
        /// <param name="info">様式情報。</param>
        public YoshikiItemVM(string name, YoshikiInfo info)
        {
            this.info = info;
            DisplayName = name;
        }


        /// <summary>
        /// 様式情報
        /// </summary>
        public YoshikiInfo YoshikiInfo
        {
            get { return info; }
        }

        /// <summary>
        /// 親アイテム取得または設定プロパティ。
        /// </summary>
        public YoshikiItemVM ParentVM
        {
            get { return parentVM; }
            set { parentVM = value; }
        }

        /// <summary>
        /// 子アイテム取得プロパティ。
        /// </summary>
        public YoshikiCollectionVM Children
        {
            get
            {
                // Lazy creation means that reading Children, including through HasChild, gives a
                // leaf an empty collection, so it never returns null.
                if (children == null)
                {
                    children = new YoshikiCollectionVM();
                }

                return children;
            }
        }

        /// <summary>
        /// ツリー表示名
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// 子アイテム存在取得プロパティ。
        /// </summary>
        public bool HasChild
        {
            // False for leaves and for a newly created group before any child is added.
            get { return Children.Count == 0 ? false : true; }
        }

        /// <summary>
        /// 手続ID取得プロパティ。
        /// </summary>
        public string TetsudukiId
        {
            get { return info.TetsudukiId; }
        }

        /// <summary>
        /// 手続名取得プロパティ。
        /// </summary>
        public string TetsudukiMei
        {
            get { return info.TetsudukiMei; }
        }

        /// <summary>
        /// 展開状態を表すプロパティ。
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                // Notifies through the base class's OnPropertyChanged on every set, even when the
                // value is unchanged.
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }
    }
}
