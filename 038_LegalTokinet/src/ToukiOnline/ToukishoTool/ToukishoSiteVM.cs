/*
 * Backs a screen for picking a registry office or a service centre. It builds ToukishoVM rows from
 * a site set, filtered by prefecture and current validity, and shows them through a collection
 * view filtered by SearchText. The shared ToukishoConditionCtx holds the prefecture, the place
 * type, the kinds and the preselected code. Changing UketoriBasho swaps the site set and kind.
 * Changing Prefecture or IsActiveTokisho calls Refresh, which drops the list and raises
 * UserListView. That getter then builds a new view, which rebuilds the list through Toukishoes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalsaLia.UI.Core.Util;
using Legal.FENROBEX.Tokinet.DataModel;
using System.Windows.Input;
using System.Windows.Data;
using System.ComponentModel;

namespace Legal.Tokinet.ToukiOnline.ToukishoTool
{
    /// <summary>
    /// 登記所、サービスセンター指定画面用ViewModel
    /// </summary>
    public class ToukishoSiteVM : VMBase
    {
        /// <summary>
        /// ctx must not be null, since it is read at once. A null tokishoSet is replaced by the
        /// registry-office set for kubun. Both kubun and tokishoSet are reloaded from the ctx kinds
        /// on the first read of UketoriBasho.
        /// </summary>
        public ToukishoSiteVM(TokishoSiteSetKubun kubun, ITokishoSiteSet tokishoSet, ToukishoConditionCtx ctx)
        {
            this.kubun = kubun;
            this.tokishoSet = tokishoSet;
            if (this.tokishoSet == null)
            {
                this.tokishoSet = G2Bridge.Tokinet.DataModel.G2TokinetResourceManager.Resources.TokishoSiteManager.GetSiteSetByKubun(kubun);
            }
            this.ctx = ctx;
            if (string.IsNullOrEmpty(this.ctx.Prefecture))
            {
                this.ctx.Prefecture = "≪全て≫";
            }
            if (string.IsNullOrEmpty(this.ctx.UketoriBasho))
            {
                this.ctx.UketoriBasho = "登記所";
            }
        }
        public ToukishoVM SelectedVM { get; set; }
        /// <summary>
        /// The site record behind the selected row, or null when nothing is selected.
        /// </summary>
        public ISiteDataRecord SelectedItem
        {
            get
            {
                if ( SelectedVM != null )
                {
                    return SelectedVM.Site;
                }
                return null;
            }
        }
        /// <summary>
        /// Built on first read. MakeTable replaces the list itself, so the empty list created here
        /// is only a placeholder.
        /// </summary>
        public List<ToukishoVM> Toukishoes
        {
            get
            {
                if (toukishoes == null)
                {
                    toukishoes = new List<ToukishoVM>();
                    MakeTable();
                }
                return toukishoes;
            }
        }
        /// <summary>
        /// Each read creates a new CollectionViewSource with ViewFilter attached. Raising
        /// PropertyChanged for UserListView is therefore how the list is rebuilt or re-filtered.
        /// </summary>
        public ICollectionView UserListView
        {
            get
            {
                collectionView = new CollectionViewSource { Source = Toukishoes };
                ICollectionView view = collectionView.View;
                view.Filter += ViewFilter;
                return collectionView.View;
            }
        }
        /// <summary>
        /// Keeps a row when SearchText is empty, or when the name contains SearchText as an
        /// ordinal, case-sensitive substring. The office name is used for registry offices and the
        /// service-centre name otherwise. Any exception, such as a null name, keeps the row.
        /// </summary>
        private bool ViewFilter(object value)
        {
            try
            {
                ToukishoVM toukishovm = value as ToukishoVM;
                if (toukishovm == null) return false;               
                if (!string.IsNullOrEmpty(SearchText))
                {
                    var searchTarget = toukishovm.ToukisyoName;
                    //受理場所がサービスセンターの時は編集されているので登記所を貯めておいてもわからない為動的に設定
                    if ( UketoriBasho != "登記所")
                    {
                        searchTarget = toukishovm.ServiceCenterName;
                    }
                    if (searchTarget.Contains(SearchText))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }                    
                }
                return true;
            }
            catch
            {
            }
            return true;
        }
        private void Refresh()
        {
            toukishoes = null;
            //Viewの強制更新
            OnPropertyChanged("UserListView");
        }
        /// <summary>
        /// A site passes the prefecture check when Prefecture is empty or "≪全て≫", or when it is a
        /// substring of the site's prefecture. With IsActiveTokisho on, a site is kept only if its
        /// start is not after now and its end is missing or later than now. An end exactly equal to
        /// now drops the site.
        /// </summary>
        private void MakeTable()
        {
            toukishoes = null;
            toukishoes = new List<ToukishoVM>();
            //窓口指定の今日日付時間取得
            var nowTime = DateTime.Now;
            try
            {
                foreach (var tsite in tokishoSet)
                {
                    if (String.IsNullOrEmpty(Prefecture) || Prefecture.Equals("≪全て≫") || tsite.Prefecture.Contains(Prefecture))
                    {
                        var tvm = new ToukishoVM(kubun, tsite);
                        //現在有効な登記所のみ表示
                        if (IsActiveTokisho)
                        {
                            //有効開始日時と有効終了日時のチェック
                            if (tvm.StartDateTime == null)
                            {
                                //開始日時が無い登記所は表示しない
                                continue;
                            }
                            //開始日時が現在時刻より未来の日付は表示無しで修正
                            if (tvm.StartDateTime.Value.CompareTo(nowTime) > 0)
                            {
                                continue;
                            }
                            if (tvm.EndDateTime != null)
                            {
                                //終了日時が現在時刻より過去の日付は表示無しで修正
                                if (tvm.EndDateTime.Value.CompareTo(nowTime) <= 0)
                                {
                                    continue;
                                }                                
                            }
                        }
                        toukishoes.Add(tvm);
                        // The row matching the saved code becomes the selection, so an earlier
                        // choice reappears after a rebuild. With no match, SelectedVM keeps its
                        // previous value.
                        if (!String.IsNullOrEmpty(ctx.ToukishoCode))
                        {
                            if (tvm.ToukisyoCode.Equals(ctx.ToukishoCode))
                            {
                                //選択対象の登記所があったらを作成
                                this.SelectedVM = tvm;
                            }
                        }                        
                    }
                }
                // An exception anywhere stops the loop and skips this sort, leaving a partial
                // list.
                toukishoes.Sort((x, y) => x.ToukisyoCode.CompareTo(y.ToukisyoCode));
            }
            catch
            {
            }
        }
        /// <summary>
        /// Any unlisted kind gives the unknown-office label.
        /// </summary>
        public string KubunName
        {
            get
            {
                switch (kubun)
                {
                    case TokishoSiteSetKubun.Fudosan:
                        return "不動産";
                    case TokishoSiteSetKubun.Shogyo:
                        return "商業";
                    case TokishoSiteSetKubun.Chizu:
                        return "地図";
                    case TokishoSiteSetKubun.Zumen:
                        return "図面";
                    case TokishoSiteSetKubun.ShogyoOtsugo:
                        return "乙号";
                    case TokishoSiteSetKubun.Kyoutaku:
                        return "供託";
                    default:
                        return "不明な登記所";
                }
            }
        }
        public string Prefecture
        {
            get
            {
                return ctx.Prefecture;
            }
            // The value is saved in ctx, then the list is rebuilt when the view is next read.
            set
            {
                ctx.Prefecture = value;
                Refresh();
            }
        }
        public List<string> PrefectureList
        {
            get
            {
                return new List<string>
            {
                "≪全て≫",
                "北海道",
                "青森",
                "岩手",
                "宮城",
                "秋田",
                "山形",
                "福島",
                "茨城",
                "栃木",
                "群馬",
                "埼玉",
                "千葉",
                "東京",
                "神奈川",
                "新潟",
                "富山",
                "石川",
                "福井",
                "山梨",
                "長野",
                "岐阜",
                "静岡",
                "愛知",
                "三重",
                "滋賀",
                "京都",
                "大阪",
                "兵庫",
                "奈良",
                "和歌山",
                "鳥取",
                "島根",
                "岡山",
                "広島",
                "山口",
                "徳島",
                "香川",
                "愛媛",
                "高知",
                "福岡",
                "佐賀",
                "長崎",
                "熊本",
                "大分",
                "宮崎",
                "鹿児島",
                "沖縄"
                };
            }
        }

        //トグルボタンを押下して受理場所地域が変更されたときにデータ取得し直すのでContextのTokishoSiteHoldableの機能が動かなくなるため対策
        string uketoriBasho = string.Empty;
        /// <summary>
        /// The first read copies the place from ctx and loads the matching set. The setter compares
        /// through this getter, so that setup runs first. A changed value reloads the set, and
        /// every set clears the search and notifies the dependent properties.
        /// </summary>
        public string UketoriBasho
        {
            get
            {
                if (string.IsNullOrEmpty(uketoriBasho))
                {
                    //初期化
                    uketoriBasho = ctx.UketoriBasho;
                    InitUketoriBasho(uketoriBasho);
                }
                return uketoriBasho;
            }
            set
            {
                //selectedChangeでINに来る為判定
                if (!UketoriBasho.Equals(value))
                {                    
                    this.uketoriBasho = value;
                    InitUketoriBasho(value);
                }
                OnPropertyChanged("UketoriBasho");
                ClearSearchAction();

                //地域情報更新
                OnPropertyChanged("IsActiveTokisho");
                //区分情報更新
                OnPropertyChanged("KubunName");
                //地域の状態変更
                OnPropertyChanged("Prefecture");
            }
        }
        /// <summary>
        /// Any value other than "サービスセンター" is treated as a registry office, using the matching ctx
        /// kind and site manager.
        /// </summary>
        void InitUketoriBasho(string val)
        {
            if (val.Equals("サービスセンター"))
            {
                kubun = ctx.ServiceCenterKubun;
                tokishoSet = G2Bridge.Tokinet.DataModel.G2TokinetResourceManager.Resources.FenrobexSCSiteManager.GetSiteSetByKubun(this.kubun);
            }
            //登記所
            else
            {
                kubun = ctx.TokishoKubun;
                tokishoSet = G2Bridge.Tokinet.DataModel.G2TokinetResourceManager.Resources.TokishoSiteManager.GetSiteSetByKubun(this.kubun);
            }
            Refresh();
        }
        public List<string> UketoriBashoList
        {
            get
            {
                return new List<string> { "登記所", "サービスセンター" };
            }
        }

        /// <summary>
        /// Backed by the ctx flag. The setter notifies IsChangeUketoriBasho.
        /// </summary>
        public bool isEnableUketoriBasho
        {
            private set
            {
                //デフォルトを"判定を正常に行えただけ"とするためボタンを使えないようにする場合のみセットする
                ctx.isEnableUketoriBasho = value;
                //ボタンのIsEnableが更新できないので修正
                OnPropertyChanged("IsChangeUketoriBasho");
            }
            get
            {
                return ctx.isEnableUketoriBasho;
            }
        }

        public string ActiveTokishoCaption
        {
            get
            {
                return "現在有効な登記所のみ表示";
            }
        }
        bool _isActiveTokisho = true;
        /// <summary>
        /// Setting it rebuilds the list through Refresh.
        /// </summary>
        public bool IsActiveTokisho
        {
            get 
            {
                return _isActiveTokisho;
            }
            set
            {
                _isActiveTokisho = value;
                Refresh();
                OnPropertyChanged("IsActiveTokisho");
            }
        }

        //検索入力の保持
        public string SearchText { get; set; }
        /// <summary>
        /// Only raises UserListView, so a fresh view re-applies ViewFilter with the current
        /// SearchText.
        /// </summary>
        public ICommand ExecSearchCmd
        {
            get { return new RelayCommand(parameter => { try { OnPropertyChanged("UserListView"); } catch { } }); }
        }
        public ICommand ClearSearchCmd
        {
            get { return new RelayCommand(parameter => { try { ClearSearchAction(); } catch { } }); }
        }
        /// <summary>
        /// Clears the search, so every row MakeTable kept shows again.
        /// </summary>
        private void ClearSearchAction()
        {
            SearchText = String.Empty;
            OnPropertyChanged("SearchText");
            OnPropertyChanged("UserListView");
        }

        private List<ToukishoVM> toukishoes;
        private CollectionViewSource collectionView;

        /// <summary>
        /// ctx is shared with the caller. kubun and tokishoSet are replaced by InitUketoriBasho.
        /// </summary>
        private ToukishoConditionCtx ctx;
        private TokishoSiteSetKubun kubun;
        private ITokishoSiteSet tokishoSet;
    }
}
