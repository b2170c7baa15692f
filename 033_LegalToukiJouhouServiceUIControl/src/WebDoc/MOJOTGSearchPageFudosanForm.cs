/*
 * Drives the property search form of a page shown in a WinForms WebBrowser. FillSeikyuuJikou fills
 * the form from a FudousanNaviCondition, resolves the location through SyozaiSelector and clicks
 * the add button. SelectHeisaNengappi and AddErrorCheck wait for the page by polling with
 * MyPage.DoPump, and stop when Engine2013 reports termination. When the submit button is clicked,
 * the handler checks that one property row is present and confirmed. It then fetches the response
 * itself with the page's cookies, writes it to a temp file and hands that file to Engine2013. The
 * properties read and write form controls by id or name and fire page events only when a value
 * changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Windows.Forms;
using JalsaLia.Util.IO;

using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// Wraps one form element of a MOJOTGSearchPage; all element lookups go through Form.Document
    /// or Form.
    /// </summary>
    internal class MOJOTGSearchPageFudosanForm : TJWFormBase
    {
        /// <summary>
        /// Order matches the form.seikyuMethod radio buttons as SeikyuMethod uses them: SHOZAI is
        /// index 0, FUDOSAN_NO 1, SOKOCHI_TATEMONO 2.
        /// </summary>
        public enum SearchMethodType
        {
            SHOZAI,
            FUDOSAN_NO,
            SOKOCHI_TATEMONO //・・・IEUMGUnchMgrのスタブには存在しているがWEBページには存在しない区分
        }

        /// <summary>
        /// Owning page, which supplies DoPump for waiting on the page and Engine2013 for
        /// termination checks and download hand-off.
        /// </summary>
        private MOJOTGSearchPage _mypage;
        /// <summary>
        /// This field and the next two are lazy caches: each element is looked up on first use and
        /// reused while it is non-null.
        /// </summary>
        private HtmlElement _heisaElement;
        private HtmlElement _prefectureElement;
        private HtmlElement _chibanOrKaokuBangouElement;

        /// <summary>
        /// The forwardBtn element must already exist here, because its Click is hooked at
        /// construction. The added script defines submitFix as a function that always returns
        /// false.
        /// </summary>
        public MOJOTGSearchPageFudosanForm( HtmlElement form, MOJOTGSearchPage mypage )
            : base( form )
        {
            _mypage = mypage;
            this.AddScript( "function submitFix(obj){return false;}" );

            HtmlElement submitElement = this.GetSubmitButton();

            submitElement.Click += new HtmlElementEventHandler( OnClickSubmit );
        }

        public MOJOTGSearchPage MyPage
        {
            get { return _mypage; }
        }

        /// <summary>
        /// Accepts exactly one property row. When that row is a closed property it must be
        /// confirmed, and only then is the fix response fetched outside the browser.
        /// </summary>
        private void OnClickSubmit( object sender, HtmlElementEventArgs e )
        {
            // A second row, fuHeisa_2, means more than one property was added, and the user must
            // delete the extras first.
            if ( this.Form.Document.GetElementById( "fuHeisa_2" ) != null )
            {
                MessageBox.Show( "物件は１件のみを指定できます。２件目以降は削除して「確定」ボタンを押してください。", "所在確定", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                return;
            }
            HtmlElement heisa = this.Form.Document.GetElementById( "fuHeisa_1" );

            if ( heisa == null )
            {
                MessageBox.Show( "物件が選択されていません。", "所在確定", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                return;
            }

            // A value of "1" on the row marks a closed property, which also needs
            // fuHeisaSentakuZumi_1 to be "1".
            if ( heisa.GetAttribute( "value" ) == "1" )
            {
                HtmlElement sentakuZumi = this.Form.Document.GetElementById( "fuHeisaSentakuZumi_1" );
                if ( sentakuZumi.GetAttribute( "value" ) != "1" )
                {
                    MessageBox.Show( "閉鎖物件が確定されていません。", "閉鎖物件", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                    return;
                }
            }
            
            //エラーが無い場合はClickOrOnClickではなくここでアクセスして通常アクセスができた時と同じようにレスポンスを取得する

            string url = "https://touki-gw.fenrobex.go.jp/ToukiGateway/fix-button";

            // A plain GET with no body, sent outside the browser, so the browser's cookies are
            // copied into it below.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create( url );

            CookieContainer container = new CookieContainer();
            // document.cookie separates pairs with semicolons, while SetCookies parses a header
            // that separates cookies with commas, so for example "a=1; b=2" becomes "a=1, b=2".
            container.SetCookies( new Uri( url ), this.Document.Cookie.Replace( ';', ',' ) );

            request.CookieContainer = container;

            request.Method = "GET";
            request.ContentLength = 0;

            string tempFile;

            using ( HttpWebResponse response = (HttpWebResponse)request.GetResponse() )
            {
                // A random name in the temp folder; any file already there is removed before the
                // response is copied in.
                tempFile = System.IO.Path.Combine( System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName() );
                if ( File.Exists( tempFile ) ) File.Delete( tempFile );

                using ( Stream stream = response.GetResponseStream() )
                {
                    using ( Stream fstream = IOUtils.GetOutputStream( tempFile ) )
                    {
                        IOUtils.CopyStream( stream, fstream );
                    }
                }
            }

            // The engine receives only the path, and the file is deleted right after this call
            // returns, so the engine must read it before returning.
            this.MyPage.Engine2013.InformerDownloadCompleted( tempFile );

            if ( File.Exists( tempFile ) ) File.Delete( tempFile );
        }

        public HtmlElement GetSubmitButton()
        {
            return this.Form.Document.GetElementById( "forwardBtn" );
        }

        private HtmlElement GetAddBukkenButton()
        {
            return this.Form.Document.GetElementById( "fuSearch1" );
        }

        /// <summary>
        /// Throws TJSNavigationException with reason InNavigation, before any field is touched,
        /// when the condition, the prefecture name or the search items are missing. If the location
        /// can't be resolved, or no lot or house number was given, a message box asks the user to
        /// finish by hand.
        /// </summary>
        public void FillSeikyuuJikou( FudousanNaviCondition condition )
        {
            if ( condition == null )
            {
                throw new TJSNavigationException( "検索条件が指定されていません", TJSNavigationFinishReason.InNavigation );
            }

            string prefectureName = condition.SyozaiResolver.GetPrefectureName();

            if ( String.IsNullOrEmpty( prefectureName ) )
            {
                throw new TJSNavigationException( "都道府県名が指定されていません", TJSNavigationFinishReason.InNavigation );
            }

            TJSFudousanSeikyuuJikou jikou = condition.FudousanJikou;
            if ( jikou == null )
            {
                throw new TJSNavigationException( "検索事項が指定されていません", TJSNavigationFinishReason.InNavigation );
            }

            // Each setter below changes the page only when the value differs, and then fires the
            // matching click or change event.
            SeikyuMethod = SearchMethodType.SHOZAI;
            Heisa = jikou.Heisa;

            Syubetsu = jikou.FudousanKind;
            Prefecture = prefectureName;
            ChibanOrKaokuBangou = jikou.ChibanOrKaoku;

            // The second argument is true when the search items carry a non-empty TibanCode.
            if ( SelectSyozai( condition.SyozaiResolver.RemainValue, !String.IsNullOrEmpty( condition.FudousanJikou.SyozaiCtx.TibanCode ) ) )
            {
                //地番が空の時には検索条件の入力を促す
                if ( !String.IsNullOrEmpty( this.ChibanOrKaokuBangou ) )
                {
                    // The add button fuSearch1 is clicked between two DoPump calls.
                    this.MyPage.DoPump();
                    HtmlElement addELement = this.GetAddBukkenButton();
                    HtUtil.ClickOrOnClick( addELement );
                    this.MyPage.DoPump();
                }
                else
                {
                    this.MyPage.DoPump();
                    MessageBox.Show( "地番又は家屋番号が指定されていません。入力後、「追加」ボタンを押してください。", "地番等入力", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                }
            }
            else
            {
                this.MyPage.DoPump();
                MessageBox.Show( "所在を特定できません。所在を選択後、「追加」ボタンを押してください。", "所在選択", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
            }
        }

        /// <summary>
        /// 所在を辿って選択する
        /// </summary>
        private bool SelectSyozai( string syozai, bool selTibanCodeMode )
        {
            // SyozaiSelector receives the location input fuShozaiSentaku1, the kuikiDialogArea
            // element, the remaining location text and the page, and its SelectSyozai result is
            // returned unchanged.
            SyozaiSelector resolv = new SyozaiSelector( this.GetSingleInputElementByID( "fuShozaiSentaku1" )
                , this.Form.Document.GetElementById( "kuikiDialogArea" ), syozai, this.MyPage );
            return resolv.SelectSyozai( selTibanCodeMode );
        }

        /// <summary>
        /// 閉鎖選択
        /// </summary>
        public bool SelectHeisaNengappi()
        {
            // Returns true when no closed property needs confirming or once it is confirmed, and
            // false if Engine2013 terminates while waiting.
            HtmlElement heisanengappu;

            // Waits, pumping without any sleep, until the first property row exists; termination
            // ends the wait with false.
            while ( ( heisanengappu = this.Form.Document.GetElementById( "fuHeisa_1" ) ) == null )
            {
                this.MyPage.DoPump();
                if ( this.MyPage.Engine2013.IsTerminated ) return false;
            }

            // Only a closed row (value "1") that is not yet confirmed needs the HEfuSentakuChk_1
            // button clicked.
            if ( heisanengappu.GetAttribute( "value" ) == "1" )
            {
                HtmlElement sentakuZumi = this.Form.Document.GetElementById( "fuHeisaSentakuZumi_1" );
                if ( sentakuZumi.GetAttribute( "value" ) != "1" )
                {
                    HtmlElement sentakuButton = this.Form.Document.GetElementById( "HEfuSentakuChk_1" );

                    HtUtil.ClickOrOnClick( sentakuButton );

                    // Each pass pumps, sleeps 100 ms, and checks the flag, then pumps and sleeps
                    // again, so the flag is checked about every 200 ms. fuHeisaSentakuZumi_1 is
                    // looked up by id on each pass, and the earlier reference is kept when the
                    // lookup returns null.
                    do
                    {
                        this.MyPage.DoPump();
                        System.Threading.Thread.Sleep( 100 );
                        HtmlElement tmp;
                        if ( ( tmp = this.Form.Document.GetElementById( "fuHeisaSentakuZumi_1" ) ) != null )
                        {
                            sentakuZumi = tmp;
                            if ( sentakuZumi.GetAttribute( "value" ) == "1" )
                            {
                                //選択済みになったら次に行く
                                return true;
                            }
                        }

                        this.MyPage.DoPump();
                        System.Threading.Thread.Sleep( 100 );
                    }
                    while ( !this.MyPage.Engine2013.IsTerminated );

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 追加ボタンを押したときのエラー
        /// </summary>
        public bool AddErrorCheck()
        {
            // Waits for fuHeisa_1, whose presence ends the wait with true; if the row already
            // exists, it returns true at once without any error check. Each pass checks
            // termination first. After a pump and 100 ms it looks for GRenkeiErrorConfirmDialog,
            // and after another pump and 100 ms it looks for text in fuErrMsgArea. Either error
            // shows a message and returns false.
            while ( this.Form.Document.GetElementById( "fuHeisa_1" ) == null )
            {
                if ( this.MyPage.Engine2013.IsTerminated ) return false;

                this.MyPage.DoPump();
                System.Threading.Thread.Sleep( 100 );
                HtmlElement greenkei = this.Form.Document.GetElementById( "GRenkeiErrorConfirmDialog" );
                if ( greenkei != null )
                {
                    MessageBox.Show( "検索できない物件を追加しようとしました。" + Environment.NewLine + "「キャンセル」を選択し物件を追加しないようにしてください。", "追加エラー", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                    return false;
                }

                this.MyPage.DoPump();
                System.Threading.Thread.Sleep( 100 );
                HtmlElement err = this.Form.Document.GetElementById( "fuErrMsgArea" );
                // An fuErrMsgArea element with empty inner text is not treated as an error.
                if ( err != null )
                {
                    if ( !String.IsNullOrEmpty( err.InnerText ) )
                    {
                        MessageBox.Show( "検索条件エラーです。", "追加エラー", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the three form.seikyuMethod radio buttons by position, and fewer than three throws
        /// NavigationError. When neither of the first two is checked, the getter returns
        /// SOKOCHI_TATEMONO.
        /// </summary>
        public SearchMethodType SeikyuMethod
        {
            get
            {
                HtmlElementCollection rawRbs = HtUtil.GetInputElements( this.Form ).GetElementsByName( "form.seikyuMethod" );
                if ( rawRbs.Count < 3 )
                {
                    throw new TJSNavigationException( "検索方法を認識できません",
                                                  TJSNavigationFinishReason.NavigationError );
                }
                if ( HtUtil.GetElementChecked( rawRbs[ 0 ] ) ) return SearchMethodType.SHOZAI;
                if ( HtUtil.GetElementChecked( rawRbs[ 1 ] ) ) return SearchMethodType.FUDOSAN_NO;
                return SearchMethodType.SOKOCHI_TATEMONO;
            }
            set
            {
                // The getter runs first, so a page without the buttons throws there too. The
                // chosen button is marked checked and then clicked through ClickOrOnClick.
                if ( value != this.SeikyuMethod )
                {
                    HtmlElementCollection rawRbs = HtUtil.GetInputElements( this.Form ).GetElementsByName( "form.seikyuMethod" );
                    if ( rawRbs.Count < 3 )
                    {
                        throw new TJSNavigationException( "検索方法を認識できません", TJSNavigationFinishReason.NavigationError );
                    }

                    HtmlElement rb;
                    if ( value == SearchMethodType.FUDOSAN_NO ) rb = rawRbs[ 1 ];
                    else if ( value == SearchMethodType.SOKOCHI_TATEMONO ) rb = rawRbs[ 2 ];
                    else rb = rawRbs[ 0 ];

                    HtUtil.SetElementChecked( rb, true );

                    HtUtil.ClickOrOnClick( rb );
                }
            }
        }

        public bool Heisa
        {
            get
            {
                // True when the fuHeisaTokibo checkbox is checked.
                return HtUtil.GetElementChecked( this.HeisaElement );
            }
            set
            {
                // A click would toggle the checkbox back, so the value is set first and only the
                // click event is raised, and only when the state differs.
                if ( value != this.Heisa )
                {
                    HtmlElement rb = this.HeisaElement;

                    HtUtil.SetElementChecked( rb, value );
                    HtUtil.RaiseOnClick( rb );
                }
            }
        }

        private HtmlElement HeisaElement
        {
            get
            {
                if ( _heisaElement == null )
                {
                    _heisaElement = this.GetSingleInputElementByID( "fuHeisaTokibo" );
                }
                return _heisaElement;
            }
        }

        /// <summary>
        /// The getter needs at least one form.shozaiType input and returns Tatemono only when the
        /// first is checked. The setter needs two inputs and checks index 1 for Tochi and index 0
        /// otherwise.
        /// </summary>
        public TJSFudousanKind Syubetsu
        {
            get
            {
                var rawCbs = HtUtil.GetInputElements( this.Form ).GetElementsByName( "form.shozaiType" );

                if ( rawCbs.Count < 1 )
                {
                    throw new TJSNavigationException( "種別を認識できません",
                                                  TJSNavigationFinishReason.NavigationError );
                }
                if ( HtUtil.GetElementChecked( rawCbs[ 0 ] ) ) return TJSFudousanKind.Tatemono;
                return TJSFudousanKind.Tochi;
            }
            set
            {
                if ( value != this.Syubetsu )
                {
                    HtmlElementCollection rawRbs = HtUtil.GetInputElements( this.Form ).GetElementsByName( "form.shozaiType" );
                    if ( rawRbs.Count < 2 )
                    {
                        throw new TJSNavigationException( "種別を認識できません", TJSNavigationFinishReason.NavigationError );
                    }

                    HtmlElement rb;
                    if ( value == TJSFudousanKind.Tochi ) rb = rawRbs[ 1 ];
                    else rb = rawRbs[ 0 ];

                    HtUtil.SetElementChecked( rb, true );

                    HtUtil.ClickOrOnClick( rb );
                }
            }
        }

        /// <summary>
        /// Works on the visible option text of the fuTodofukenShozai1 select, not on the option
        /// value.
        /// </summary>
        public string Prefecture
        {
            get
            {
                HtmlElement sel = this.PrefectureElement;
                if ( this.PrefectureElement == null )
                {
                    throw new TJSNavigationException( "都道府県を認識できません",
                                                  TJSNavigationFinishReason.NavigationError );
                }
                return HtUtil.GetSelectedOptionText( sel );
            }
            set
            {
                if ( this.Prefecture != value )
                {
                    HtmlElement sel = this.PrefectureElement;
                    if ( this.PrefectureElement == null )
                    {
                        throw new TJSNavigationException( "都道府県を認識できません",
                                                      TJSNavigationFinishReason.NavigationError );
                    }

                    // A negative index means no option has that text, and the method throws
                    // instead of keeping the old selection.
                    int idx = HtUtil.FindSelectOptionIdx( sel, value );
                    if ( idx < 0 )
                    {
                        throw new TJSNavigationException( "指定の都道府県は選択できません", TJSNavigationFinishReason.NavigationError );
                    }
                    // selectedIndex is set first and onchange raised after, so the page's change
                    // handler sees the new selection.
                    sel.SetAttribute( "selectedIndex", idx.ToString() );
                    HtUtil.RaiseOnChange( sel );
                }
            }
        }

        public HtmlElement PrefectureElement
        {
            get
            {
                // Any exception from the lookup is swallowed and the field stays null. The lookup
                // is then retried on every access, and the Prefecture accessors throw while it is
                // null.
                if ( this._prefectureElement == null )
                {
                    try
                    {
                        this._prefectureElement = this.Form.GetElementsByTagName( "select" )[ "fuTodofukenShozai1" ];
                    }
                    catch
                    {}
                }
                return this._prefectureElement;
            }
        }

        /// <summary>
        /// Value attribute of the form.chibanKaoku input. The setter writes it and raises onchange
        /// only when the new text differs.
        /// </summary>
        public string ChibanOrKaokuBangou
        {
            get
            {
                return HtUtil.GetAttrValue( this.ChibanOrKaokuBangouElement );
            }
            set
            {
                if ( !value.Equals( this.ChibanOrKaokuBangou ) )
                {
                    HtmlElement el = this.ChibanOrKaokuBangouElement;

                    HtUtil.SetAttrValue( el, value );
                    HtUtil.RaiseOnChange( el );
                }
            }
        }

        private HtmlElement ChibanOrKaokuBangouElement
        {
            get
            {
                if ( this._chibanOrKaokuBangouElement == null )
                {
                    this._chibanOrKaokuBangouElement = GetSingleInputElementByName( "form.chibanKaoku" );
                }
                return this._chibanOrKaokuBangouElement;
            }
        }
    }
}
