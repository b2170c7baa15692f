/*
 * Client session for one user and one endpoint of the filing web services. Each of the four
 * service clients is created on first use by Open, which builds a SOAP 1.1 text binding over HTTP
 * or HTTPS, adds the WS-Security username behaviour and the User-Agent behaviour, and records the
 * client for Dispose. Every public operation runs through Call, which turns faults, communication
 * errors and timeouts into the library's exceptions, then copies the proxy reply into data-model
 * objects, mapping each optional date to null when its Specified flag is false and stamping
 * ActionDate with local time.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Security.Cryptography.X509Certificates;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.WSDLProxy;

namespace Legal.FENROBEX.Tokinet.WSClient
{
    /// <summary>
    /// 登記・供託オンライン申請システムの Web サービスへの接続。1 ユーザ・1 接続先ごとに作り、使い終わったら Dispose する。
    /// SOAP 1.1 (XmlSerializer) を HTTP(S) で送り、ユーザ名とパスワードは WS-Security の UsernameToken ヘッダで渡す。
    /// サーバの Cookie(セッション)は同じサービスの呼び出しの間で引き継ぐ。
    /// </summary>
    public class TokinetSession : IDisposable
    {
        /// <summary>
        /// 申請用サーバが受け付けるクライアントの User-Agent
        /// </summary>
        internal const string USER_AGENT = "pasoypmuutB31Gwf6";

        /// <summary>
        /// 1 回の送受信の上限(公文書・添付ファイルを含む)
        /// </summary>
        const long MAX_MESSAGE_SIZE = 100L * 1024 * 1024;

        private WsTokinetEndPoint _endPoint;
        private string _userName;
        private string _password;
        /// <summary>
        /// Every client created by Open, in creation order, so Dispose can close each one.
        /// </summary>
        private List<ICommunicationObject> _clients = new List<ICommunicationObject>();
        /// <summary>
        /// Each cached client field is null until the matching property is first read, and null
        /// again after Dispose.
        /// </summary>
        private ShinseiKyotsuClient _kyotsu;
        private ShinseiAnkenUketsukeClient _uketsuke;
        private ShinseiAnkenJokyoShokaiClient _jokyo;
        private CharsetManagerClient _charset;

        /// <summary>
        /// Private so that sessions are made through Create, which checks the endpoint and turns
        /// null credentials into empty strings.
        /// </summary>
        private TokinetSession(WsTokinetEndPoint endPoint, string userName, string password)
        {
            _endPoint = endPoint;
            _userName = userName;
            _password = password;
        }

        /// <summary>
        /// 接続先とユーザを指定してセッションを作る。通信は最初の呼び出しで始まる。
        /// </summary>
        public static TokinetSession Create(WsTokinetEndPoint endPoint, string userName, string password)
        {
            if (endPoint == null) throw new ArgumentNullException("endPoint");
            // Nulls become empty strings so the username token always has text to write for both
            // fields.
            return new TokinetSession(endPoint, userName ?? string.Empty, password ?? string.Empty);
        }

        public string UserName
        {
            get { return _userName; }
        }

        public WsTokinetEndPoint EndPoint
        {
            get { return _endPoint; }
        }

        #region 接続
        internal Binding CreateBinding()
        {
            // Reader quotas are raised to the maximum so large base64 content such as ZIP data or
            // documents is not refused by the default reader limits.
            var encoding = new TextMessageEncodingBindingElement(MessageVersion.Soap11, System.Text.Encoding.UTF8);
            encoding.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;

            // The transport follows the endpoint's scheme; HttpsTransportBindingElement derives
            // from HttpTransportBindingElement, so both fit the same variable and share the
            // settings below.
            HttpTransportBindingElement transport = _endPoint.IsHttps() ? new HttpsTransportBindingElement() : new HttpTransportBindingElement();
            // Lets the HTTP channel store cookies from a reply and send them again on later calls
            // through the same client instance.
            transport.AllowCookies = true;
            // Both limits are 100 MiB, 104,857,600 bytes; a larger reply is refused by the
            // transport.
            transport.MaxReceivedMessageSize = MAX_MESSAGE_SIZE;
            transport.MaxBufferPoolSize = MAX_MESSAGE_SIZE;

            var binding = new CustomBinding(encoding, transport);
            // Ten minutes each way leaves room for transfers near the size limit; running past it
            // raises TimeoutException, which Call converts.
            binding.SendTimeout = TimeSpan.FromMinutes(10);
            binding.ReceiveTimeout = TimeSpan.FromMinutes(10);
            return binding;
        }

        /// <summary>
        /// Creates the client on the first call and stores it through the ref argument, so the
        /// caller's field holds it afterwards and later calls return the same instance. TChannel is
        /// the service contract the client type wraps.
        /// </summary>
        private T Open<T, TChannel>(ref T client, WsTokinetServiceType serviceType, Func<Binding, EndpointAddress, T> factory)
            where T : ClientBase<TChannel>
            where TChannel : class
        {
            if (client == null)
            {
                // The URL is read from the endpoint only when the client is created, so an
                // existing client keeps the address it was opened with.
                var address = new EndpointAddress(_endPoint.GetEndPointUrl(serviceType));
                T c = factory(this.CreateBinding(), address);
                // Behaviours are added before any operation opens the channel; both register
                // message inspectors that run on every request through this client.
                c.Endpoint.EndpointBehaviors.Add(new UserNameTokenEndpointBehavior(_userName, _password));
                c.Endpoint.EndpointBehaviors.Add(new HttpUserAgentEndpointBehavior(USER_AGENT));
                // Recorded as soon as it is created, so Dispose also closes clients whose first
                // call failed.
                _clients.Add(c);
                client = c;
            }
            return client;
        }

        private ShinseiKyotsuClient Kyotsu
        {
            get { return Open<ShinseiKyotsuClient, ShinseiKyotsu>(ref _kyotsu, WsTokinetServiceType.ShinseiKyotsuService, (b, a) => new ShinseiKyotsuClient(b, a)); }
        }

        private ShinseiAnkenUketsukeClient Uketsuke
        {
            get { return Open<ShinseiAnkenUketsukeClient, ShinseiAnkenUketsuke>(ref _uketsuke, WsTokinetServiceType.ShinseiAnkenUketsukeService, (b, a) => new ShinseiAnkenUketsukeClient(b, a)); }
        }

        private ShinseiAnkenJokyoShokaiClient Jokyo
        {
            get { return Open<ShinseiAnkenJokyoShokaiClient, ShinseiAnkenJokyoShokai>(ref _jokyo, WsTokinetServiceType.ShinseiAnkenJokyoShokaiService, (b, a) => new ShinseiAnkenJokyoShokaiClient(b, a)); }
        }

        private CharsetManagerClient Charset
        {
            get { return Open<CharsetManagerClient, CharsetManager>(ref _charset, WsTokinetServiceType.CharsetManagerService, (b, a) => new CharsetManagerClient(b, a)); }
        }

        /// <summary>
        /// サービスを呼び、通信の失敗は TokinetWSExceptionFactory で認証エラー・利用不可の例外に変える。
        /// サーバが返したフォールトはそのメッセージの例外にする。
        /// </summary>
        private T Call<T>(Func<T> call)
        {
            // FaultException derives from CommunicationException, so its catch has to stay above
            // the CommunicationException catch or faults would never reach the security check.
            // Exceptions of other types pass through unchanged.
            try
            {
                return call();
            }
            catch (FaultException fex)
            {
                // WS-Security の認証失敗のフォールトは認証エラーとして扱う
                if (IsSecurityFault(fex.Code) || (fex.Code != null && IsSecurityFault(fex.Code.SubCode)))
                {
                    // The fault is wrapped as MessageSecurityException so the factory sees it like
                    // a transport-level security failure; if the factory returns instead of
                    // throwing, the next line still throws.
                    TokinetWSExceptionFactory.HandleCommunicationException(new System.ServiceModel.Security.MessageSecurityException(fex.Message, fex), _userName);
                }
                // Any other fault, and a security fault the factory did not turn into its own
                // exception, becomes a plain Exception with the server's message and the fault as
                // inner exception.
                throw new Exception(fex.Message, fex);
            }
            catch (CommunicationException cex)
            {
                TokinetWSExceptionFactory.HandleCommunicationException(cex, _userName);
                // The bare rethrow keeps the original stack when the factory did not throw an
                // exception of its own.
                throw;
            }
            catch (TimeoutException tex)
            {
                // Timeouts do not go through the factory; they always surface as service
                // unavailable with the user name attached.
                throw new TokinetWSServiceUnavailableException("通信がタイムアウトしました。", _userName, tex);
            }
        }

        private static bool IsSecurityFault(FaultCode code)
        {
            // Matches only the WS-Security namespace with one of the three listed names; a null
            // code, such as a missing SubCode, gives false.
            return code != null && code.Namespace == UserNameTokenEndpointBehavior.WSSE_NS
                && (code.Name == "FailedAuthentication" || code.Name == "InvalidSecurityToken" || code.Name == "InvalidSecurity");
        }

        private static DateTime? Spec(DateTime value, bool specified)
        {
            // Proxy types carry an optional date as a value plus a Specified flag; (any date,
            // false) becomes null and (date, true) becomes that date.
            return specified ? (DateTime?)value : null;
        }
        #endregion

        #region 申請共通
        /// <summary>
        /// ログインしたユーザの申請者情報を取得する(認証の確認にも使う)。
        /// </summary>
        public TokinetShinseishaJoho RetrieveShinseishaJoho()
        {
            // The call goes through the ShinseiKyotsu contract interface with a request object and
            // reads its return field, which is handed as is to TokinetShinseishaJoho.
            string[] res = Call(() => ((ShinseiKyotsu)this.Kyotsu).retrieveShinseishaJoho(new retrieveShinseishaJohoRequest()).@return);
            return new TokinetShinseishaJoho(res);
        }

        /// <summary>
        /// 納付番号・確認番号の納付情報を、Web納付用に暗号化してもらう。
        /// </summary>
        public TokinetEncryptedNofuJoho EncryptNofuJoho(string nofuBango, string kakuninBango)
        {
            encryptedNofuJohoResponse res = Call(() => this.Kyotsu.encryptNofuJoho(nofuBango, kakuninBango));
            // A null reply is raised as an error rather than returned as an empty result.
            if (res == null) throw new Exception("納付情報の暗号化結果が得られませんでした");
            TokinetEncryptedNofuJoho result = new TokinetEncryptedNofuJoho();
            // ActionDate is the local time at which the reply was handled, not a value from the
            // server.
            result.ActionDate = DateTime.Now;
            result.NofuBango = nofuBango;
            result.KakuninBango = kakuninBango;
            result.EncryptedNofuJokyo = res.encryptedNofuJokyo;
            result.NofuJokyo = res.nofuJokyo;
            result.NofuNichiji = Spec(res.nofuNichiji, res.nofuNichijiSpecified);
            return result;
        }

        /// <summary>
        /// 電子証明書をサーバで検証する。
        /// </summary>
        public TokinetCertVerifyResult VerifyCertificate(X509Certificate2 cert)
        {
            if (cert == null) throw new ArgumentNullException("cert");
            // Only the certificate's encoded bytes (RawData) are sent; the private key is not
            // involved.
            certificateVerificationResponse res = Call(() => this.Kyotsu.verifyCertificate(cert.RawData));
            if (res == null) throw new Exception("電子証明書の検証結果が得られませんでした");
            TokinetCertVerifyResult result = new TokinetCertVerifyResult();
            result.AuthorityKeyIdentifier = res.authorityKeyIdentifier;
            result.CertificatePolicies = res.certificatePolicies;
            result.CRLDistributionPoints = res.cRLDistributionPoints;
            result.IssuerAltName = res.issuerAltName;
            result.SubjectAltName = res.subjectAltName;
            result.VerifyResult = res.verifyResult;
            // The reply supplies no verification time, so VerifyDate is set to local time here.
            result.VerifyDate = DateTime.Now;
            return result;
        }
        #endregion

        #region 申請案件受付
        public ITokinetShinseiAnkenSubmitResponse SubmitShinseiAnken(byte[] zipData, string tokishoCode)
        {
            // The whole ZIP goes out in one message, so once base64-encoded inside the SOAP body
            // it has to fit within MAX_MESSAGE_SIZE.
            var res = Call(() => this.Uketsuke.submitShinseiAnken(new submitShinseiAnkenRequest(zipData, tokishoCode)).@return);
            return new TokinetShinseiAnkenSubmitResponse(res);
        }

        public ITokinetRenkenShinseiAnkenSubmitResponse SubmitRenkenShinseiAnken(byte[] zipData, string tokishoCode, int seq, int total, int dojuniBango)
        {
            var res = Call(() => this.Uketsuke.submitRenkenShinseiAnken(new submitRenkenShinseiAnkenRequest(zipData, tokishoCode, seq, total, dojuniBango)).@return);
            return new TokinetRenkenShinseiAnkenSubmitResponse(res);
        }

        /// <summary>
        /// 連件の意思確認に回答する。
        /// </summary>
        public bool RespondToRenkenIshiKakunin(string renkenBango, bool decision)
        {
            return Call(() => this.Uketsuke.respondToRenkenIshiKakunin(new respondToRenkenIshiKakuninRequest(renkenBango, decision)).@return);
        }
        #endregion

        #region 状況照会
        public ShinseiAnkenShoriJokyoShokai[] RetrieveShoriJokyo(string[] shinseiBangos)
        {
            // A null reply gives an empty array, never null, and null entries in the reply are
            // skipped.
            shoriJokyoResponce[] res = Call(() => this.Jokyo.retrieveShoriJokyo(new retrieveShoriJokyoRequest(shinseiBangos)).@return);
            List<ShinseiAnkenShoriJokyoShokai> list = new List<ShinseiAnkenShoriJokyoShokai>();
            if (res != null)
            {
                // Taken once before the loop so every entry from one reply shares the same
                // ActionDate.
                DateTime now = DateTime.Now;
                foreach (var r in res)
                {
                    if (r == null) continue;
                    list.Add(new ShinseiAnkenShoriJokyoShokai()
                    {
                        ActionDate = now,
                        NofuJokyo = r.nofuJokyo,
                        SaishuKoshinNichiji = Spec(r.saishuKoshinNichiji, r.saishuKoshinNichijiSpecified),
                        ShinseiBango = r.shinseiBango,
                        ShoriJokyo = r.shoriJokyo,
                        Tsusu = r.tsusu,
                        UketsukeNengappi = Spec(r.uketsukeNengappi, r.uketsukeNengappiSpecified),
                    });
                }
            }
            return list.ToArray();
        }

        public ShinseiAnkenTotatsuJoho RetrieveTotatsuJoho(string shinseiBango)
        {
            totatsuJohoResponse r = Call(() => this.Jokyo.retrieveTotatsuJoho(new retrieveTotatsuJohoRequest(shinseiBango)).@return);
            if (r == null) throw new Exception("到達情報が得られませんでした");
            return new ShinseiAnkenTotatsuJoho()
            {
                ActionDate = DateTime.Now,
                TotatsuNichiji = Spec(r.totatsuNichiji, r.totatsuNichijiSpecified),
                TotatsuTsuchi = r.totatsuTsuchi,
                UketsukeKekka = r.uketsukeKekka,
            };
        }

        public ShinseiAnkenJuryoJoho RetrieveJuryoJoho(string shinseiBango)
        {
            juryoJohoResponse r = Call(() => this.Jokyo.retrieveJuryoJoho(new retrieveJuryoJohoRequest(shinseiBango)).@return);
            if (r == null) throw new Exception("受付情報が得られませんでした");
            ShinseiAnkenJuryoJoho result = new ShinseiAnkenJuryoJoho();
            result.ActionDate = DateTime.Now;
            result.JuryoTsuchi = r.juryoTsuchi;
            result.ShogyoHojinKubun = r.shogyoHojinKubun;
            // A null list leaves the result without receipt numbers, and null items in it are
            // skipped.
            if (r.uketsukeBangos != null)
            {
                foreach (var b in r.uketsukeBangos)
                {
                    if (b == null) continue;
                    result.AddUketsukeBango(new ShinseiAnkenUketsukeBango() { Edaban1 = b.edaban1, Edaban2 = b.edaban2, Homban = b.homban });
                }
            }
            return result;
        }

        public ShinseiAnkenNofuJohoResponse RetrieveNofuJoho(string shinseiBango)
        {
            nofuJohoResponse[] res = Call(() => this.Jokyo.retrieveNofuJoho(new retrieveNofuJohoRequest(shinseiBango)).@return);
            ShinseiAnkenNofuJohoResponse result = new ShinseiAnkenNofuJohoResponse();
            result.ActionDate = DateTime.Now;
            if (res != null)
            {
                foreach (var r in res)
                {
                    if (r == null) continue;
                    // nofuGaku follows the same Specified rule as the dates, giving a nullable
                    // decimal; null entries in the reply are skipped.
                    result.AddNofuJoho(new ShinseiAnkenNofuJoho()
                    {
                        KakuninBango = r.kakuninBango,
                        NofuBango = r.nofuBango,
                        NofuGaku = r.nofuGakuSpecified ? (decimal?)r.nofuGaku : null,
                        NofuJohoHakkoNichiji = Spec(r.nofuJohoHakkoNichiji, r.nofuJohoHakkoNichijiSpecified),
                        NofuJokyo = r.nofuJokyo,
                        NofuKikanSaishuNengappi = Spec(r.nofuKikanSaishuNengappi, r.nofuKikanSaishuNengappiSpecified),
                        NofuNichiji = Spec(r.nofuNichiji, r.nofuNichijiSpecified),
                        ShunoKikanBango = r.shunoKikanBango,
                    });
                }
            }
            return result;
        }

        private static ShinseiAnkenOshirase ToOshirase(oshiraseResponse r)
        {
            // Null passes through so RetrieveMishikkou can report no notice as null, while
            // RetrieveOshirase checks for null itself and throws.
            if (r == null) return null;
            return new ShinseiAnkenOshirase()
            {
                ActionDate = DateTime.Now,
                OshiraseKubun = r.oshiraseKubun,
                OshiraseNaiyo = r.oshiraseNaiyo,
                OshiraseNichiji = Spec(r.oshiraseNichiji, r.oshiraseNichijiSpecified),
                OshiraseTsuban = r.oshiraseTsuban,
                TempuFileUmu = r.tempuFileUmu,
            };
        }

        public ShinseiAnkenOshirase RetrieveOshirase(string shinseiBango, int oshiraseTsuban)
        {
            var r = Call(() => this.Jokyo.retrieveOshirase(new retrieveOshiraseRequest(shinseiBango, oshiraseTsuban)).@return);
            if (r == null) throw new Exception("おしらせが得られませんでした");
            return ToOshirase(r);
        }

        public byte[] RetrieveOshiraseTempu(string shinseiBango, int oshiraseTsuban)
        {
            // The attachment bytes are returned exactly as the proxy gives them, with no null
            // check.
            return Call(() => this.Jokyo.retrieveOshiraseTempu(new retrieveOshiraseTempuRequest(shinseiBango, oshiraseTsuban)).@return);
        }

        /// <summary>
        /// 未失効照会の結果(おしらせ)。無ければ null。
        /// </summary>
        public ShinseiAnkenOshirase RetrieveMishikkou(string shinseiBango)
        {
            return ToOshirase(Call(() => this.Jokyo.retrieveMishikkou(new retrieveMishikkouRequest(shinseiBango)).@return));
        }

        public ShinseiAnkenMishikkouComplete CompleteMishikkou(string shinseiBango)
        {
            var r = Call(() => this.Jokyo.completeMishikkou(new completeMishikkouRequest(shinseiBango)).@return);
            if (r == null) throw new Exception("取得済通知の結果が得られませんでした");
            return new ShinseiAnkenMishikkouComplete()
            {
                ActionDate = DateTime.Now,
                SaishuKoshinNichiji = Spec(r.saishuKoshinNichiji, r.saishuKoshinNichijiSpecified),
                Status = r.status,
            };
        }

        public byte[] RetrieveKobunsho(string shinseiBango)
        {
            // The document bytes are returned unchanged; the reply is bounded by MAX_MESSAGE_SIZE
            // set in CreateBinding.
            return Call(() => this.Jokyo.retrieveKobunsho(new retrieveKobunshoRequest(shinseiBango)).@return);
        }

        public ShinseiAnkenTetsuzukiComplete CompleteTetsuzuki(string shinseiBango)
        {
            var r = Call(() => this.Jokyo.completeTetsuzuki(new completeTetsuzukiRequest(shinseiBango)).@return);
            if (r == null) throw new Exception("手続終了の結果が得られませんでした");
            return new ShinseiAnkenTetsuzukiComplete()
            {
                ActionDate = DateTime.Now,
                SaishuKoshinNichiji = Spec(r.saishuKoshinNichiji, r.saishuKoshinNichijiSpecified),
                Status = r.status,
            };
        }
        #endregion

        #region 文字情報
        public TokinetCharacterInfosResult GetCharacterInfosByYomi(string yomi1, string yomi2, string yomi3, string yomisOperant, string kakusu, bool kakusuMargin, string radicalGroupCode)
        {
            var req = new getCharacterInfosByYomiRequest(yomi1, yomi2, yomi3, yomisOperant, kakusu, kakusuMargin, radicalGroupCode);
            return ToCharacterInfosResult(Call(() => this.Charset.getCharacterInfosByYomi(req).@return));
        }

        public TokinetCharacterInfosResult GetCharacterInfosByCode(int charset, string code)
        {
            var req = new getCharacterInfosByCodeRequest(charset, code);
            return ToCharacterInfosResult(Call(() => this.Charset.getCharacterInfosByCode(req).@return));
        }

        private static TokinetCharacterInfosResult ToCharacterInfosResult(characterInfos r)
        {
            // The collection is created before the null check, so even a null reply yields a
            // result with an empty collection and UnlimitedRecordCount at its default.
            TokinetCharacterInfosResult result = new TokinetCharacterInfosResult();
            result.CharacterInfos = new TokinetCharacterInfoCollection();
            if (r == null) return result;
            result.UnlimitedRecordCount = r.unlimitedRecordCount;
            if (r.characterInfos1 != null)
            {
                foreach (var c in r.characterInfos1)
                {
                    if (c == null) continue;
                    result.CharacterInfos.Add(new TokinetCharacterInfo()
                    {
                        Image = c.image,
                        Kakusus = c.kakusus,
                        KosekiCode = c.kosekiCode,
                        MorohashiCode = c.morohashiCode,
                        RepRadicalCodes = c.repRadicalCodes,
                        YomisForSearch = c.yomisForSearch,
                    });
                }
            }
            return result;
        }
        #endregion

        /// <summary>
        /// 開いた接続をすべて閉じる。閉じられない接続は中断する。
        /// </summary>
        public void Dispose()
        {
            // Faulted clients cannot be closed, so they are aborted; Close on the others may
            // throw, for example on a timeout or a lost connection, and Abort then releases the
            // channel instead.
            foreach (var c in _clients)
            {
                try
                {
                    if (c.State == CommunicationState.Faulted) c.Abort();
                    else c.Close();
                }
                catch
                {
                    c.Abort();
                }
            }
            // Clearing the list and the cached fields means a later call through a property opens
            // a new client rather than reusing a closed one.
            _clients.Clear();
            _kyotsu = null;
            _uketsuke = null;
            _jokyo = null;
            _charset = null;
        }
    }
}
