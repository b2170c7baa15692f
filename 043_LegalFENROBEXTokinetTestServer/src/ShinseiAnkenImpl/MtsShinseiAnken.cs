/*
 * Holds one application accepted by the test server and moves its processing status through
 * arrival, acceptance, review, correction, withdrawal and completion. Each Do… method sets a
 * WsShoriJokyoStatus code through ChangeStatus. ChangeStatus and the Publish methods end in
 * OnStatusChanged, which stamps SaishuKoshinNichiji and raises StatusChanged. The Get…Response
 * methods turn the current state into the WSDL proxy response types for inquiries. Notices and
 * their attachments, and the issued document, live in the case folder named by ShinseiBango.
 * SetXElementValues and GetXElementValues save and restore all of this state as XML using the same
 * element names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JalsaLia.Util.Xml;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.WSDLProxy;

namespace Legal.FENROBEX.Tokinet.TestServer
{
    /// <summary>
    /// テストサーバーが受け付けた申請案件です。
    /// 処理状況（WsShoriJokyoStatus のコード）を業務の流れ（到達・受付・審査・補正・取下・終了）に沿って進め、
    /// 照会の応答を作ります。
    /// </summary>
    public class MtsShinseiAnken
    {
        public MtsShinseiAnken()
        {
            // Every new case starts out waiting for arrival, with empty notice and payment lists.
            ShoriJokyo = WsShoriJokyoStatus.I20TotatsuMachi;
            ShinseiCtx = new MtsShinseiAnkenCtx();
            OshiraseItems = new ShinseiAnkenOshiraseCollection();
        }

        public string ShinseiBango { get; set; }
        public string TetsuzukiID { get; set; }
        public string TetsuzukiMeisho { get; set; }
        public string RenkenID { get; set; }
        public int ShoriJokyo { get; set; }
        public MtsShinseiAnkenCtx ShinseiCtx { get; set; }
        public MtsServerControl ServerControl { get; set; }
        public DateTime SaishuKoshinNichiji { get; set; }
        public DateTime? UketsukeNengappi { get; set; }
        public decimal NofuTotal { get; set; }
        public ShinseiAnkenTotatsuJoho TotatsuJoho { get; set; }
        public ShinseiAnkenJuryoJoho JuryoJoho { get; set; }
        public ShinseiAnkenOshiraseCollection OshiraseItems { get; private set; }

        /// <summary>
        /// Guarded by a lock on itself in NofuJohoItems and PublishAddNofuJoho, because payment
        /// entries can be added while inquiries read them.
        /// </summary>
        private readonly List<ShinseiAnkenNofuJoho> _nofuJohos = new List<ShinseiAnkenNofuJoho>();
        private bool _tetsuzukiCompleted;
        private bool _mishikkouCompleted;

        public ShinseiAnkenNofuJoho[] NofuJohoItems
        {
            // Returns a copy taken under the lock, so callers can enumerate it while new entries
            // are being added.
            get { lock (_nofuJohos) return _nofuJohos.ToArray(); }
        }

        /// <summary>
        /// 到達済み（到達処理で受付結果が正常）かどうか
        /// </summary>
        public bool IsTotatsu
        {
            get { return TotatsuJoho != null && TotatsuJoho.UketsukeKekka == 0; }
        }

        /// <summary>
        /// お知らせの通数（補正通知を除く）
        /// </summary>
        public int OshiraseTsusu
        {
            get { return OshiraseItems.GetOshiraseCountWithoutHosei(); }
        }

        /// <summary>
        /// 納付状況: 納付情報なし "0"、未納付あり "1"、すべて納付済み "2"
        /// </summary>
        public string NofuJokyo
        {
            get
            {
                // One snapshot is used for both checks; for example, one paid entry and one
                // without NofuNichiji gives "1", and both paid gives "2".
                var items = NofuJohoItems;
                if (items.Length == 0) return "0";
                return items.Any(n => !n.NofuNichiji.HasValue) ? "1" : "2";
            }
        }

        /// <summary>
        /// 手続の様式のパッケージルール
        /// </summary>
        public ISdsPackageRule PackageRule
        {
            // Looks up the latest form for TetsuzukiID each time it is read, so TetsuzukiID must
            // already be set.
            get { return ModelManager.Instance.YoshikiManager.GetLatestYoshikiByTetsuzukiID(TetsuzukiID).PackageRule; }
        }

        /// <summary>
        /// 案件のフォルダ（受付時に保存された Data.zip と展開した Contents の置き場所）
        /// </summary>
        public string FolderPath
        {
            // The folder is DataRootPath\Ankens\ShinseiBango, so ShinseiBango has to be set before
            // any file access.
            get { return Path.Combine(ModelManager.Instance.DataRootPath, "Ankens", ShinseiBango); }
        }

        public event EventHandler StatusChanged;

        public void OnStatusChanged()
        {
            // The timestamp is updated before the event is raised, so handlers and later responses
            // see the new time.
            SaishuKoshinNichiji = DateTime.Now;
            var h = StatusChanged;
            if (h != null) h(this, EventArgs.Empty);
        }

        void ChangeStatus(int status)
        {
            ShoriJokyo = status;
            OnStatusChanged();
        }

        #region 業務の流れ

        /// <summary>
        /// 到達処理: サーバ制御の到達障害（発生状況20以上）があればその状態で受付結果を返し、なければ到達・受付待ちにする
        /// </summary>
        public void DoTotatsuShori()
        {
            var joho = new ShinseiAnkenTotatsuJoho() { TotatsuNichiji = DateTime.Now };
            // With no server control, or an occurrence status below 20, arrival always succeeds.
            var fault = ServerControl == null ? null : ServerControl.TotatsuFault;
            if (fault != null && fault.OccurrenceStatus >= 20)
            {
                // The injected error status becomes the acceptance result, and the case ends in
                // I53 without passing through the normal arrival statuses.
                joho.UketsukeKekka = fault.ErrorStatus;
                TotatsuJoho = joho;
                ChangeStatus(WsShoriJokyoStatus.I53ChushiKyakka);
                return;
            }
            // On success UketsukeKekka is left as the new object sets it; IsTotatsu reads this to
            // decide whether arrival succeeded.
            TotatsuJoho = joho;
            ChangeStatus(WsShoriJokyoStatus.I22Totatsu);
        }

        /// <summary>
        /// 到達後の処理: 受付待ちにする
        /// </summary>
        public void DoTotatsuAtoShori()
        {
            ChangeStatus(WsShoriJokyoStatus.I23Totatsu);
        }

        /// <summary>
        /// 受付（受領）: 受付番号を振り、受付完了にする
        /// </summary>
        public void DoJuryoShori()
        {
            UketsukeNengappi = DateTime.Now;
            var juryo = new ShinseiAnkenJuryoJoho() { ShogyoHojinKubun = ShinseiAnkenJuryoJoho.ShogyoHojinKubun_Sonota };
            juryo.AddUketsukeBango(new ShinseiAnkenUketsukeBango()
            {
                Homban = ShinseiBango.Substring(Math.Max(0, ShinseiBango.Length - 5)),
                Edaban1 = ShinseiCtx.Seq.ToString(),
                Edaban2 = ShinseiCtx.DojuniBango.ToString(),
            });
            JuryoJoho = juryo;
            ChangeStatus(WsShoriJokyoStatus.I30UketsukeKanryo);
        }

        public void DoShinsaKaishi() { ChangeStatus(WsShoriJokyoStatus.I31Shinsachu); }

        public void DoShoriKaishi() { ChangeStatus(WsShoriJokyoStatus.I32Shorichu); }

        /// <summary>
        /// 補正: 開始なら補正中、受付なら補正済みにする
        /// </summary>
        public void DoHoseiShori(bool kaishi)
        {
            // true means correction has started (I41), false means it has been received (I42).
            ChangeStatus(kaishi ? WsShoriJokyoStatus.I41Hoseichu : WsShoriJokyoStatus.I42Hoseizumi);
        }

        public void OnDoShinsaKanryoKyakka() { ChangeStatus(WsShoriJokyoStatus.I49KanryoKyakka); }

        public void DoShinsaSyuryoShori() { ChangeStatus(WsShoriJokyoStatus.I50ShinsaFinished); }

        public void DoTetsuzukiSyuryo() { ChangeStatus(WsShoriJokyoStatus.I51TetsuzukiSyuryo); }

        public void DoChushiKyaka() { ChangeStatus(WsShoriJokyoStatus.I53ChushiKyakka); }

        /// <summary>
        /// 取下: 到達なら取下中、完了なら取下完了にする
        /// </summary>
        public void DoTorisage(bool kanryo)
        {
            // false sets withdrawal in progress (I33), true sets withdrawal complete (I52).
            ChangeStatus(kanryo ? WsShoriJokyoStatus.I52TorisageKanryo : WsShoriJokyoStatus.I33Torisagechu);
        }

        public void DoShikkou() { ChangeStatus(WsShoriJokyoStatus.I54Shikkou); }

        /// <summary>
        /// お知らせを発行する（区分 2 は補正通知で、補正待ちにする）。添付ファイルは案件フォルダに写す
        /// </summary>
        public void PublishOshirase(int oshiraseKubun, string naiyou, string tempuFile)
        {
            var o = new ShinseiAnkenOshirase()
            {
                OshiraseTsuban = OshiraseItems.Count + 1,
                OshiraseKubun = oshiraseKubun,
                OshiraseNaiyo = naiyou,
                OshiraseNichiji = DateTime.Now,
                TempuFileUmu = !string.IsNullOrEmpty(tempuFile),
            };
            if (o.TempuFileUmu)
            {
                // The attachment is copied before the notice is added, so a failing copy leaves
                // the notice list unchanged; an existing file with the same number is overwritten.
                string dst = GetOshiraseTempuPath(o.OshiraseTsuban);
                Directory.CreateDirectory(Path.GetDirectoryName(dst));
                File.Copy(tempuFile, dst, true);
            }
            OshiraseItems.Add(o);
            // Only a correction notice (kubun 2) changes the status, to I40; other notices just
            // update the timestamp and raise the event.
            if (oshiraseKubun == 2)
                ChangeStatus(WsShoriJokyoStatus.I40Hoseimachi);
            else
                OnStatusChanged();
        }

        /// <summary>
        /// 納付情報（未納付）を追加する
        /// </summary>
        public void PublishAddNofuJoho(decimal nofuGaku)
        {
            var rnd = new Random();
            var joho = new ShinseiAnkenNofuJoho()
            {
                NofuBango = rnd.Next(100000000, 999999999).ToString() + rnd.Next(100000, 999999).ToString(),
                KakuninBango = rnd.Next(100000, 999999).ToString(),
                ShunoKikanBango = "00500",
                NofuGaku = nofuGaku,
                NofuJohoHakkoNichiji = DateTime.Now,
                NofuKikanSaishuNengappi = DateTime.Today.AddDays(14),
                NofuJokyo = 0,
            };
            lock (_nofuJohos) _nofuJohos.Add(joho);
            OnStatusChanged();
        }

        public ShinseiAnkenNofuJoho GetNofuJoho(string nofuBango, string kakuninBango)
        {
            // Both numbers must match; returns null when none does, and the first match when there
            // are several.
            return NofuJohoItems.FirstOrDefault(n => n.NofuBango == nofuBango && n.KakuninBango == kakuninBango);
        }

        #endregion

        #region 照会の応答

        public shoriJokyoResponce GetSyoriJokyoResponse()
        {
            var r = new shoriJokyoResponce()
            {
                shinseiBango = ShinseiBango,
                shoriJokyo = ShoriJokyo,
                nofuJokyo = NofuJokyo,
                tsusu = OshiraseTsusu,
                saishuKoshinNichiji = SaishuKoshinNichiji,
                saishuKoshinNichijiSpecified = true,
            };
            if (UketsukeNengappi.HasValue)
            {
                r.uketsukeNengappi = UketsukeNengappi.Value;
                r.uketsukeNengappiSpecified = true;
            }
            return r;
        }

        public nofuJohoResponse[] GetNofuJohoResponse()
        {
            // Each nullable field becomes its value or the type's default, and its Specified flag
            // records whether it was present.
            return NofuJohoItems.Select(n => new nofuJohoResponse()
            {
                nofuBango = n.NofuBango,
                kakuninBango = n.KakuninBango,
                shunoKikanBango = n.ShunoKikanBango,
                nofuJokyo = n.NofuJokyo,
                nofuGaku = n.NofuGaku.GetValueOrDefault(),
                nofuGakuSpecified = n.NofuGaku.HasValue,
                nofuJohoHakkoNichiji = n.NofuJohoHakkoNichiji.GetValueOrDefault(),
                nofuJohoHakkoNichijiSpecified = n.NofuJohoHakkoNichiji.HasValue,
                nofuKikanSaishuNengappi = n.NofuKikanSaishuNengappi.GetValueOrDefault(),
                nofuKikanSaishuNengappiSpecified = n.NofuKikanSaishuNengappi.HasValue,
                nofuNichiji = n.NofuNichiji.GetValueOrDefault(),
                nofuNichijiSpecified = n.NofuNichiji.HasValue,
            }).ToArray();
        }

        public totatsuJohoResponse GetTotasuJohoResponse()
        {
            // Null until DoTotatsuShori has run, or until a TotatsuJoho has been loaded from XML.
            if (TotatsuJoho == null) return null;
            return new totatsuJohoResponse()
            {
                totatsuNichiji = TotatsuJoho.TotatsuNichiji.GetValueOrDefault(),
                totatsuNichijiSpecified = TotatsuJoho.TotatsuNichiji.HasValue,
                totatsuTsuchi = TotatsuJoho.TotatsuTsuchi,
                uketsukeKekka = TotatsuJoho.UketsukeKekka,
            };
        }

        public juryoJohoResponse GetJuryoJohoResponse()
        {
            // Null until acceptance (DoJuryoShori) has run, or until a JuryoJoho has been loaded
            // from XML.
            if (JuryoJoho == null) return null;
            return new juryoJohoResponse()
            {
                juryoTsuchi = JuryoJoho.JuryoTsuchi,
                shogyoHojinKubun = JuryoJoho.ShogyoHojinKubun,
                uketsukeBangos = JuryoJoho.UketsukeBangos.Select(b => new uketsukeBango()
                {
                    homban = b.Homban, edaban1 = b.Edaban1, edaban2 = b.Edaban2,
                }).ToArray(),
            };
        }

        public oshiraseResponse GetOshiraseResponse(int oshiraseTsuban)
        {
            var o = OshiraseItems.GetOshiraseByTsuban(oshiraseTsuban);
            // An unknown notice number is reported as an exception, not as a null response.
            if (o == null) throw new Exception("指定されたお知らせはありません");
            return ToResponse(o);
        }

        public byte[] GetOshiraseTempu(int oshiraseTsuban)
        {
            var o = OshiraseItems.GetOshiraseByTsuban(oshiraseTsuban);
            if (o == null || !o.TempuFileUmu) throw new Exception("指定されたお知らせに添付ファイルはありません");
            // Reads from the same path that PublishOshirase copied the attachment to.
            return File.ReadAllBytes(GetOshiraseTempuPath(oshiraseTsuban));
        }

        /// <summary>
        /// 未失効照会の結果（区分 3 のお知らせ）
        /// </summary>
        public oshiraseResponse GetMishikkouOshiraseResponse()
        {
            // LastOrDefault picks the newest result when several have been issued.
            var o = OshiraseItems.LastOrDefault(x => x.IsMishikkou);
            if (o == null) throw new Exception("未失効照会の結果はまだありません");
            return ToResponse(o);
        }

        /// <summary>
        /// 公文書（案件フォルダの Kobunsho.zip）
        /// </summary>
        public byte[] GetKobunsho()
        {
            string path = Path.Combine(FolderPath, "Kobunsho.zip");
            // The file is only read here; a missing Kobunsho.zip gives an exception rather than an
            // empty array.
            if (!File.Exists(path)) throw new Exception("公文書は発行されていません");
            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// 手続終了: 終了状態（50以上）の案件だけを完了にできる
        /// </summary>
        public tetsuzukiCompleteResponse CompleteTetsuzuki()
        {
            // Completes only from I50ShinsaFinished or higher; for example I41 returns status
            // false and leaves the timestamp unchanged.
            _tetsuzukiCompleted = ShoriJokyo >= WsShoriJokyoStatus.I50ShinsaFinished;
            if (_tetsuzukiCompleted) OnStatusChanged();
            return new tetsuzukiCompleteResponse()
            {
                status = _tetsuzukiCompleted,
                saishuKoshinNichiji = SaishuKoshinNichiji,
                saishuKoshinNichijiSpecified = true,
            };
        }

        /// <summary>
        /// 未失効照会の完了: 結果が発行されている案件だけを完了にできる
        /// </summary>
        public mishikkouCompleteResponse completeMishikkou()
        {
            // Completes only once at least one result notice exists; otherwise status is false and
            // the timestamp stays as it was.
            _mishikkouCompleted = OshiraseItems.Any(x => x.IsMishikkou);
            if (_mishikkouCompleted) OnStatusChanged();
            return new mishikkouCompleteResponse()
            {
                status = _mishikkouCompleted,
                saishuKoshinNichiji = SaishuKoshinNichiji,
                saishuKoshinNichijiSpecified = true,
            };
        }

        static oshiraseResponse ToResponse(ShinseiAnkenOshirase o)
        {
            return new oshiraseResponse()
            {
                oshiraseTsuban = o.OshiraseTsuban,
                oshiraseKubun = o.OshiraseKubun,
                oshiraseNaiyo = o.OshiraseNaiyo,
                oshiraseNichiji = o.OshiraseNichiji.GetValueOrDefault(),
                oshiraseNichijiSpecified = o.OshiraseNichiji.HasValue,
                tempuFileUmu = o.TempuFileUmu,
            };
        }

        string GetOshiraseTempuPath(int oshiraseTsuban)
        {
            // For example, notice 3 is stored as FolderPath\Oshirase\3.dat.
            return Path.Combine(FolderPath, "Oshirase", oshiraseTsuban + ".dat");
        }

        #endregion

        #region XML

        public void SetXElementValues(XElement src)
        {
            ShinseiBango = src.GetStringValue("ShinseiBango");
            TetsuzukiID = src.GetStringValue("TetsuzukiID");
            TetsuzukiMeisho = src.GetStringValue("TetsuzukiMeisho");
            RenkenID = src.GetStringValue("RenkenID");
            // The explicit XElement casts throw when ShoriJokyo or SaishuKoshinNichiji is missing,
            // so both are required; the other values are optional.
            ShoriJokyo = (int)src.Element("ShoriJokyo");
            SaishuKoshinNichiji = (DateTime)src.Element("SaishuKoshinNichiji");
            UketsukeNengappi = src.GetNullableDateTimeValue("UketsukeNengappi");
            // A missing NofuTotal is read as 0.
            NofuTotal = src.GetNullableDecimalValue("NofuTotal").GetValueOrDefault();
            // The context is always replaced, so ShinseiCtx must be present in the XML.
            ShinseiCtx = new MtsShinseiAnkenCtx();
            ShinseiCtx.SetXElementValues(src.Element("ShinseiCtx"));
            XElement el;
            if ((el = src.Element("ServerControl")) != null)
            {
                ServerControl = new MtsServerControl();
                ServerControl.SetXElementValues(el);
            }
            if ((el = src.Element("TotatsuJoho")) != null)
            {
                TotatsuJoho = new ShinseiAnkenTotatsuJoho();
                TotatsuJoho.SetXElementValues(el);
            }
            if ((el = src.Element("JuryoJoho")) != null)
            {
                JuryoJoho = new ShinseiAnkenJuryoJoho() { ShogyoHojinKubun = el.GetStringValue("ShogyoHojinKubun") };
                foreach (var b in el.Elements("UketsukeBango"))
                    JuryoJoho.AddUketsukeBango(new ShinseiAnkenUketsukeBango()
                    {
                        Homban = b.GetStringValue("Homban"), Edaban1 = b.GetStringValue("Edaban1"), Edaban2 = b.GetStringValue("Edaban2"),
                    });
            }
            if ((el = src.Element("Oshirases")) != null)
                OshiraseItems.SetXElementValues(el);
            // Loaded entries are appended to the existing list, so this is meant to be called once
            // on a fresh case.
            foreach (var n in src.Elements("NofuJoho"))
            {
                var joho = new ShinseiAnkenNofuJoho();
                joho.SetXElementValues(n);
                _nofuJohos.Add(joho);
            }
        }

        public object[] GetXElementValues()
        {
            // Optional parts are put in the list as null, and XElement ignores null content, so
            // absent values leave no element, which matches the checks in SetXElementValues.
            var lst = new List<object>
            {
                new XElement("ShinseiBango", ShinseiBango),
                new XElement("TetsuzukiID", TetsuzukiID),
                new XElement("TetsuzukiMeisho", TetsuzukiMeisho),
                new XElement("RenkenID", RenkenID),
                new XElement("ShoriJokyo", ShoriJokyo),
                new XElement("SaishuKoshinNichiji", SaishuKoshinNichiji),
                UketsukeNengappi.HasValue ? new XElement("UketsukeNengappi", UketsukeNengappi.Value) : null,
                new XElement("NofuTotal", NofuTotal),
                new XElement("ShinseiCtx", ShinseiCtx.GetXElementValues()),
                ServerControl == null ? null : new XElement("ServerControl", ServerControl.GetXElementValues()),
                TotatsuJoho == null ? null : new XElement("TotatsuJoho", TotatsuJoho.GetXElementValues()),
                JuryoJoho == null ? null : new XElement("JuryoJoho",
                    new XElement("ShogyoHojinKubun", JuryoJoho.ShogyoHojinKubun),
                    JuryoJoho.UketsukeBangos.Select(b => new XElement("UketsukeBango",
                        new XElement("Homban", b.Homban), new XElement("Edaban1", b.Edaban1), new XElement("Edaban2", b.Edaban2)))),
                new XElement("Oshirases", OshiraseItems.GetXElementValues()),
            };
            // Payment entries are repeated NofuJoho elements directly under the case, read from
            // the same locked snapshot that inquiries use.
            foreach (var n in NofuJohoItems)
                lst.Add(new XElement("NofuJoho", n.GetXElementValues()));
            return lst.ToArray();
        }

        #endregion
    }
}
