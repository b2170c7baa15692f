/*
 * View model for checking the XML signatures in one file and showing the outcome as bound
 * properties and as generated HTML. Validate loads FileName, wraps each signature in a
 * VerifyResultVM that checks it at construction, and sums them up in ResultAll. HtmlData fills an
 * embedded page template; its CertResults slot takes the HTML fragment built by each item from a
 * second template. An item can later run an online certificate check using the parent's UserID and
 * UserPassword, then ask the parent to rebuild its HTML. Validate must run before the results or
 * HTML mean anything.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using JalsaLia.UI.Core.Util;
using Legal.Security.Crypto;
using System.Security.Cryptography.X509Certificates;
using Legal.Tokinet.KobunshoValidate;
using Legal.FENROBEX.Tokinet.WSClient;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.LibComWrapper.PKI;
using System.Windows;
using System.Windows.Interop;
using HtmlAgilityPack;
using JalsaLia.Util;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Reflection;
using System.Net;

namespace Legal.XDsigValidator.UI
{
    internal class ValidatorVM : VMBase
    {
        public string UserID { get; set; }
        public string UserPassword { get; set; }

        /// <summary>
        /// 検証対象のファイル名
        /// </summary>
        public string FileName { get; set; }

        public ValidateRequest Request { get; set; }

        /// <summary>
        /// 検証する。
        /// </summary>
        public void Validate()
        {
            try
            {
                // Clearing first keeps a rerun from mixing old signatures with new ones; if
                // loading throws, Items stays empty or holds only the signatures added before the
                // failure.
                this.Items.Clear();

                // Kept for ValidateTimeString; before any Validate call the field holds DateTime's
                // default value.
                this._validateTime = DateTime.Now;

                LXDSigDocument docSig = new LXDSigDocument();

                docSig.Load(this.FileName);
                
                foreach(LXDSigElementValidator sig in docSig.GetSignatures())
                {
                    // The VerifyResultVM constructor runs the signature check, so adding an item
                    // already fixes its result.
                    this.Items.Add(new VerifyResultVM(this, sig));
                }

                // Zero signatures gives the "none" message, not "有効": All() on an empty list would
                // be true. With three signatures and one failing, All is false and the result is
                // "無効".
                this.ResultAll = this.Items.Count < 1 
                    ? "署名が一つもありません" 
                    : (this.Items.All(vm => vm.VirifySignatureResult) ? "有効" : "無効");
            }
            catch(Exception ex)
            {
                // Any load or parse failure ends up here as text, so ResultAll is never left unset
                // after a call.
                this.ResultAll="エラー："+ex.Message;
            }
        }

        public string ValidateTimeString
        {
            get
            {
                return DateTimeUtility.GetDateTimeString(this._validateTime, "yyyy年MM月dd日 HH時mm分");
            }
        }

        public string Warning
        {
            get
            {
                return "・「有効」と表示されている場合は、改ざんされていません。"+
                    "「無効」と表示されている場合は、データの改ざんが行われている可能性があります。";
            }
        }

        /// <summary>
        /// Maps a class name in ValidateTemplate.html to text; unknown names give an empty string,
        /// which blanks that element. The two scalar values are HTML-encoded here, but CertResults
        /// joins the item fragments unencoded so their markup stays markup.
        /// </summary>
        public string GetHtmlData(string key)
        {
            string ret=string.Empty;
            
            switch(key)
            {
                case "DenshiShomeiKenshouKekka":
                    ret=WebUtility.HtmlEncode(this.ResultAll);break;
                case "DenshiShomeiKenshouNichiji":
                    ret=WebUtility.HtmlEncode(this.ValidateTimeString);break;
                case "CertResults":
                    foreach(VerifyResultVM itm in this.Items)
                        ret+="\r\n"+itm.HtmlData;
                    break;
                default:
                    break;
            }
            return ret;
        }

        // ValidateTemplate.html
        public string HtmlData
        {
            get 
            {
                HtmlDocument doc=new HtmlDocument();

                Assembly _asm=Assembly.GetExecutingAssembly();
                // The name is the namespace plus file name of an embedded resource; if it does not
                // match, the stream is null and Load fails.
                using(Stream stream=_asm.GetManifestResourceStream("Legal.XDsigValidator.UI.ValidateTemplate.html"))
                {
                    doc.Load(stream, Encoding.UTF8);
                }
                // ▽ 置換処理
                if(doc.DocumentNode != null)
                {
                    // body取得
                    HtmlNode node=doc.DocumentNode.SelectSingleNode("//body");
                    if(node != null)
                    {
                        // bodyかのタグ内のclass属性の全内容に置き換え
                        HtmlNodeCollection colltion=node.SelectNodes("//@class");
                        if( colltion != null )
                        {
                            foreach(var mnode in colltion)
                            {
                                // An element's class attribute is the key, and its whole content
                                // is replaced by the value for that key, so the template's
                                // placeholder text is dropped.
                                mnode.InnerHtml=GetHtmlData(mnode.GetAttributeValue("class",string.Empty));
                            }
                        }
                        // Unlike the item fragments, the full page, head included, is returned
                        // here.
                        return doc.DocumentNode.OuterHtml;
                    }
                }
                return "";
            }
        }

        public void RefreshHTML()
        {
            // Raising the change notice makes bindings read HtmlData again, which reloads the
            // template and rebuilds every item fragment.
            this.OnPropertyChanged("HtmlData");
        }

        private DateTime _validateTime;

        /// <summary>
        /// 総合結果を取得します。
        /// </summary>
        public string ResultAll { get; set; }

        /// <summary>
        /// 個別結果の可視制を取得します。
        /// </summary>
        public System.Windows.Visibility ItemsVisibility
        {
            get
            {
                // Only the exact string "有効" shows the details; invalid, no-signature and error
                // results all collapse them.
                return ("有効"==this.ResultAll)
                    ?System.Windows.Visibility.Visible
                    :System.Windows.Visibility.Collapsed;
            }
        }

        private ObservableCollection<VerifyResultVM> _reqList;


        /// <summary>
        /// 個別結果を取得します。
        /// </summary>
        public ObservableCollection<VerifyResultVM> Items
        {
            get
            {
                // Created on first use so Items is never null, even before Validate.
                if(_reqList ==null)
                    _reqList=new ObservableCollection<VerifyResultVM>();
                return this._reqList;
            }
        }
        #region class VerifyResultVM
        /// <summary>
        /// One signature's result plus its signer certificate, with commands to view the
        /// certificate and to check it online.
        /// </summary>
        public class VerifyResultVM : VMBase
        {
            private ValidatorVM _vm;
            private LXDSigElementValidator _sig;
            private bool _verifySigRes;
            private X509Certificate2 _sigCert;


            public VerifyResultVM(ValidatorVM vm, LXDSigElementValidator sig)
            {
                this._vm=vm;
                this._sig=sig;
                // Failures are swallowed: if verification throws, the result stays false and the
                // certificate null; if only GetSignerCert throws, the verification result is kept.
                try
                {
                    this._verifySigRes=this._sig.VerifySignatureOnly();
                    this._sigCert=this._sig.GetSignerCert();
                }
                catch
                {
                }
            }


            /// <summary>
            /// 署名の検証結果を取得します。
            /// </summary>
            public bool VirifySignatureResult
            {
                get
                {
                    return this._verifySigRes;
                }
            }

            /// <summary>
            /// 署名アルゴリズムを取得します。
            /// </summary>
            public string SignatureMethod
            {
                get
                {
                    return this._sig.SignatureMethod;
                }
            }
            /// <summary>
            /// 有効期限終了日を取得します。
            /// </summary>
            public string NotAfterString
            {
                get
                {
                    return this.Accessor.GetValue("YuukoukikannShuuryobi");
                }
            }
            /// <summary>
            /// 証明書情報を取得します。
            /// </summary>
            public string CertInfo
            {
                get
                {
                    return this.Accessor.GetValue("Shoyuusha");
                }
            }

            /// <summary>
            /// 有効性確認結果の値を取得します。
            /// </summary>
            public string ValidityCheckResult
            {
                get
                {
                    return this.Accessor.GetValue("VerifyResult");
                }
            }

            /// <summary>
            /// 有効性確認した日時を取得します。
            /// </summary>
            public string ValidityCheckDateString
            {
                get
                {
                    return this.Accessor.GetValue("VerifyDate");
                }
            }

            /// <summary>
            /// Builds this item's piece for the parent page from CertTemplate.html; only the body
            /// content is returned so it can sit inside the parent's CertResults element.
            /// </summary>
            public string HtmlData
            {
                get
                {
                    HtmlDocument doc=new HtmlDocument();

                    Assembly _asm=Assembly.GetExecutingAssembly();
                    using(Stream stream=_asm.GetManifestResourceStream("Legal.XDsigValidator.UI.CertTemplate.html"))
                    {
                        doc.Load(stream, Encoding.UTF8);
                    }
                    // ▽ 置換処理
                    if(doc.DocumentNode != null)
                    {
                        // body取得
                        HtmlNode node=doc.DocumentNode.SelectSingleNode("//body");
                        if(node != null)
                        {
                            // bodyかのタグ内のclass属性の全内容に置き換え
                            HtmlNodeCollection colltion=node.SelectNodes("//@class");
                            if(colltion!=null)
                            {
                                foreach(var mnode in colltion)
                                {
                                    // Values are encoded here rather than in GetHtmlData, so
                                    // certificate text cannot inject markup into the page.
                                    mnode.InnerHtml=WebUtility.HtmlEncode(GetHtmlData(mnode.GetAttributeValue("class", string.Empty)));
                                }
                            }
                            return node.InnerHtml;
                        }
                    }
                    return string.Empty;
                }
            }

            // ▽ ▽ ▽ 証明書の情報の取得 ▽ ▽ ▽ 
            private CertVerifyResultAccessor _accessor;

            private CertVerifyResultAccessor Accessor
            {
                get
                {
                    // Built on first read with no online result, so the certificate fields work
                    // before any validity check; OnValidityCheck swaps in a new instance.
                    if(this._accessor==null)
                    {
                        this._accessor=new CertVerifyResultAccessor(null, this._sigCert);
                    }
                    return _accessor;
                }
            }

            /// <summary>
            /// SignatureMethod comes from the signature itself; every other key is looked up by
            /// CertHtmlDataAdapter on the accessor.
            /// </summary>
            public string GetHtmlData(string key)
            {
                string ret=string.Empty;
                switch(key)
                {
                    case "SignatureMethod":
                        ret=this.SignatureMethod;
                        break;
                    default:
                        ret=CertHtmlDataAdapter.GetHtmlData(this.Accessor, key);
                        break;
                }
                return ret;
            }
            // △ △ △ 証明書の情報の取得 △ △ △ 

            #region 証明書を確認する

            // ▽ ▽ ▽ ボタンクリックイベント ▽ ▽ ▽

            private ICommand _certCmd;

            public ICommand CertCmd
            {
                get
                {
                    if(this._certCmd==null)
                        this._certCmd=new RelayCommand(OnCert);
                    return this._certCmd;
                }
            }
            /// <summary>
            /// 証明書を表示する。
            /// </summary>
            public void OnCert(object parameter)
            {
                try
                {
                    // A zero handle is used when the parameter is not a Window.
                    IntPtr hWnd=IntPtr.Zero;
                    Window win=parameter as Window;
                    if(win != null)
                        hWnd=new WindowInteropHelper(win).Handle;

                    if(this._sigCert != null)
                    {
                        // The viewer gets a certificate rebuilt from the DER bytes of the signer
                        // certificate; both objects are disposed when the dialog closes.
                        using(var cert=PkiX509CertFactory.Instance.createX509CertFromDER(this._sigCert.RawData))
                        using(var v=PkiKit.Instance.createCertViewDialog())
                        {
                            v.setX509Cert(cert, null);
                            v.setParamStr("certonly", "1");
                            v.showModal(hWnd);
                        }
                    }
                }
                catch
                {
                }
            }

            private ICommand _validityCheckCmd;

            public ICommand ValidityCheckCmd
            {
                get
                {
                    if(this._validityCheckCmd==null)
                        this._validityCheckCmd=new RelayCommand(OnValidityCheck);
                    return this._validityCheckCmd;
                }
            }
            /// <summary>
            /// 証明書の有効性確認を行う。
            /// </summary>
            public void OnValidityCheck(object parameter)
            {
                try
                {
                    // With no signer certificate nothing is sent, but the notifications and HTML
                    // rebuild below still run.
                    if(this._sigCert != null)
                    {
                        var endpoint=WsTokinetEndPoint.FenrobexHonbanSite;

                        // The credentials come from the parent view model, set by ValidatorCtx
                        // before Validate.
                        using(var s=TokinetSession.Create(endpoint, this._vm.UserID, this._vm.UserPassword))
                        {
                            var result=s.VerifyCertificate(this._sigCert);

                            // Replacing the accessor is what makes ValidityCheckResult and
                            // ValidityCheckDateString show the service's answer; on failure the
                            // old accessor stays.
                            this._accessor=new CertVerifyResultAccessor(result, this._sigCert);

                            MessageBox.Show("確認結果："+this.ValidityCheckResult+"\r\n確認日時："+this.ValidityCheckDateString, "有効性確認");
                        }

                    }
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message, "有効性確認");
                }

                // Raised outside the try so bindings refresh whether the check worked, failed or
                // was skipped.
                this.OnPropertyChanged("ValidityCheckResult");
                this.OnPropertyChanged("ValidityCheckDateString");

                // 再作成
                this._vm.RefreshHTML();
            }

            #endregion
        }
        #endregion
    }
}
