/*
 * Represents one submission request for a single 案件 folder. It holds the addressing values
 * (TokishoCode, Total, Seq, DojuniBango), checks the folder, packs it into a zip before sending,
 * and stores the outcome in a ShinseiAnkenTrace. CheckAndMakeZip must run before GetSubmitZipData,
 * because it sets the private zip path that GetSubmitZipData reads. The trace is created on first
 * access and then reused. The result getters, IsSubmitSuccess, SaveTrace and SaveBackup all depend
 * on its SubmitInformation and treat null as "no result recorded". OnFinishSubmitProcess writes
 * the received 申請番号 back into the folder index, and CheckAndMakeZip refuses any folder that
 * already has one.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

using JalsaLia.Util;
using Legal.FENROBEX.Tokinet.WSClient;
using Legal.FENROBEX.Tokinet.WSClient.Extension;
using Legal.FENROBEX.Tokinet.DataModel;
namespace Legal.FENROBEX.Tokinet.WSClient.Extension
{
    /// <summary>
    /// 送信要求を表すクラスです
    /// </summary>
    public class SubmitAnkenRequest
    {
        /// <summary>
        /// Starts at Ready, the first enum member and so the default value. Only SetState changes
        /// it.
        /// </summary>
        private SubmitAnkenRequest.StateType _state;
        private ShinseiAnkenTrace _trace;

        /// <summary>
        /// Internal, so only code in this assembly, such as the submitters, can move the state.
        /// </summary>
        internal void SetState(SubmitAnkenRequest.StateType nstate)
        {
            _state = nstate;
        }

        /// <summary>
        /// 送信処理の状態
        /// </summary>
        public StateType State
        {
            get { return _state; }
        }
        /// <summary>
        /// 登記所コード
        /// （連件の場合は、同じ値を指定してください）
        /// </summary>
        public string TokishoCode { get; set; }
        /// <summary>
        /// 連件総数
        /// （単独の場合は、通常１を指定してください）
        /// </summary>
        public Int32 Total { get; set; }
        /// <summary>
        /// 連件通番
        /// （単独の場合は、通常１を指定してください）
        /// </summary>
        public Int32 Seq { get; set; }
        /// <summary>
        /// 同一不動産
        /// （単独の場合は、００、－１、または自分のSEQを指定してください）
        /// </summary>
        public Int32 DojuniBango { get; set; }
        /// <summary>
        /// eLTaxフォルダーのフォルダ名
        /// （一つの案件に対して1:1）
        /// </summary>
        public string AnkenFolder { get; set; }
        /// <summary>
        /// データベース案件との関連付けをするがNothingは作成のみ
        /// </summary>
        public string AnkenID { get; set; }
        /// <summary>
        /// Set only at the end of a successful CheckAndMakeZip. It stays null until then, and
        /// File.ReadAllBytes throws on a null path.
        /// </summary>
        private string AnkenZipFile { get; set; }

        /// <summary>
        /// SaveTrace copies these values into the trace's ExtraData.
        /// </summary>
        private KVStringSet _nvs = new KVStringSet();
        /// <summary>
        /// 送信要求時の拡張データ
        /// </summary>
        public KVStringSet Extra
        {
            get { return _nvs; }
        }

        /// <summary>
        /// Runs a fixed sequence of checks against the folder, and any failing check throws. Every
        /// exception raised inside the try is rethrown as a new Exception carrying a prefixed
        /// message, and the zip is created only when all checks pass. A null TokishoCode is first
        /// turned into an empty string, so the later IsNullOrEmpty branch treats both cases the
        /// same way.
        /// </summary>
        internal void CheckAndMakeZip(WsTokinetEndPoint endPoint)
        {
            if (TokishoCode == null)
            {
                TokishoCode = string.Empty;
            }
            SdsAnkenFolder folder = SdsAnkenFolder.Open(AnkenFolder);

            try
            {
                // ファイルの存在チェック
                if (!string.IsNullOrEmpty(folder.ShinseiFolder.IndexRdf.KanriJoho.ShinseiBango))
                {
                    string message = string.Format(
                        "申請番号が設定されています。すでに送信している可能性があります。");
                    throw new Exception(message);
                }
                ShinseiAnkenTrace trace = folder.LoadAnkenTrace();
                if (trace != null && trace.SubmitInformation != null &&
                    !string.IsNullOrEmpty(trace.SubmitInformation.ShinseiBango))
                {
                    string message = string.Format(
                        "申請番号が保存されています。すでに送信している可能性があります。");
                    throw new Exception(message);
                }

                // 様式バージョンのチェック（最新以外の申請を行った場合、エラー ※デモ設定あり時スキップ） 
                if (!TokinetDemoSetting.ExistTokinetDemoSetting())
                {
                    ISdsKanriJoho joho = folder.ShinseiFolder.IndexRdf.KanriJoho;
                    String TemplateVersion = TokinetResources.Resources.YoshikiManager.GetLatestTemplateVersionByTetsuzukiID(joho.TetsuzukiID);

                    // インデックス管理情報の様式バージョンが最新でない場合は送信できない               

                    int sousinTemplateVersion = 0;
                    try
                    {
                        sousinTemplateVersion = int.Parse(joho.TemplateVersion);
                    }
                    catch
                    {
                        throw new Exception("現在の様式バージョンを取得できませんでした");
                    }
                    int latestTemplateVersion = 0;
                    try
                    {
                        latestTemplateVersion = int.Parse(TokinetResources.Resources.YoshikiManager.GetLatestTemplateVersionByTetsuzukiID(joho.TetsuzukiID));
                    }
                    catch
                    {
                        throw new Exception("最新様式バージョンを取得できませんでした");
                    }
                    if (sousinTemplateVersion < latestTemplateVersion)
                    {
                        string message = string.Format(
                            "申請可能な様式バージョンではありません。様式が更新されている可能性があります。（最新様式Ver:{0}、送信様式Ver：{1}）"
                            , latestTemplateVersion.ToString(), sousinTemplateVersion.ToString());
                        throw new Exception(message);
                    }
                }

                // 送信データチェック取込み
                SdsPackageRuleChecker sdsChecker = new SdsPackageRuleChecker(folder.ShinseiFolder,
                    SdsPackageRuleCheckCtxStateType.BeforeSubmit,endPoint);
                // Runs the package rules in the BeforeSubmit context for this endpoint. The result
                // collects error items and a TotalResult.
                IPkgCheckCtx ctx = sdsChecker.DoCheck();
                if (sdsChecker.ShinseiFolder.TetsuzukiID.StartsWith("HM10", StringComparison.OrdinalIgnoreCase))
                {
                    // For 手続ID starting with HM10 on endpoint Code 1, a Represent fault is added
                    // only if the error results do not already contain one with that tag.
                    if (ctx.EndPoint != null && ctx.EndPoint.Code == 1) //受付代行
                    {
                        bool exist = true;
                        foreach (IPkgCheckItemResult itemResult in ctx.GetErrorItemResults())
                        {
                            if (itemResult.TagName == "Represent")
                            {
                                exist = false;
                            }
                        }
                        if (exist)
                        {
                            ctx.AddItemResult(new PkgCheckFault("Represent", "受付代行システムへ送信できない申請が含まれています"));
                        }

                    }
                }

                // Every error item is joined into one message, one "JpName(Message)" line per
                // item.
                if (ctx.TotalResult == PkgCheckItemResultStatus.Fail)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (IPkgCheckItemResult itemResult in ctx.GetErrorItemResults())
                    {
                        string message = string.Format("{0}({1})", itemResult.JpName, itemResult.Message);
                        sb.AppendLine(message);
                    }
                    throw new Exception(sb.ToString());
                }

                // 申請書チェック
                if (string.IsNullOrEmpty(TokishoCode))
                {
                    if (string.IsNullOrEmpty(TokishoCode))
                    {
                        string tetsuzukiID = sdsChecker.ShinseiFolder.TetsuzukiID;
                        if (tetsuzukiID.Equals("HM0600000100001") || tetsuzukiID.Equals("HM0600000200001"))
                        {
                            throw new Exception("登記所コードが設定されていません");
                        }
                    }
                }
                else
                {
                    ISdsKanriJoho joho = folder.ShinseiFolder.IndexRdf.KanriJoho;
                    ITokishoSiteSet siteSet = TokinetResources.Resources.TokishoSiteManager.GetSiteSetByTetsuzukiID(joho.TetsuzukiID);
                    ISiteDataRecord rec = siteSet.GetDataByCode(TokishoCode);
                    if (rec == null) throw new Exception("無効な登記所コードが設定されています");
                    DateTime? start = DateTimeUtility.GetDateTimeFromSimpleDateString(rec.StartDate);
                    DateTime? end = DateTimeUtility.GetDateTimeFromSimpleDateString(rec.EndDate);
                    if (start != null && DateTime.Today < start || end != null && DateTime.Today >= end)
                    {
                        throw new Exception("有効期間外の登記所コードが設定されています");
                    }
                }

                // 電子署名証明書情報チェック #16248
                string shinseishoCode = sdsChecker.ShinseiFolder.TetsuzukiID;
                if (shinseishoCode.Equals("HM0600000200001"))
                {
                    XmlNodeList nodeList = sdsChecker.ShinseiFolder.Shinseisho.Document.SelectNodes("//印鑑カード番号");
                    if (nodeList != null)
                    {
                        foreach (XmlNode node in nodeList)
                        {
                            string targetString = node.InnerText;
                            // Rejects any non-empty 印鑑カード番号 whose text changes under
                            // ZenkakuToHankaku, meaning it contains characters that the function
                            // converts.
                            if ( !string.IsNullOrEmpty(targetString) &&  !targetString.Equals(StringUtility.ZenkakuToHankaku(targetString)))
                            {
                                throw new Exception("印鑑カード番号に全角文字列が使用されています");
                            }
                        }
                    }
                }

                // 官報・登記完了証用（書式未更新の暫定対応として、Elementがあるかどうかでチェック） 
                if (shinseishoCode.Equals("HM0501100110001") || shinseishoCode.Equals("HM0501100120001") || shinseishoCode.Equals("HM0501100130001") ||
                    shinseishoCode.Equals("HM0501200110001") || shinseishoCode.Equals("HM0501200120001") || shinseishoCode.Equals("HM0501200130001") ||
                    shinseishoCode.Equals("HM0502100110001") || shinseishoCode.Equals("HM0502100120001") || shinseishoCode.Equals("HM0502200100001") ||
                    shinseishoCode.Equals("HM0501250110001") || shinseishoCode.Equals("HM0502250100001") ||
                    shinseishoCode.Equals("HM0502200230001"))
                {
                    SdsShinseisho shinseisho = sdsChecker.ShinseiFolder.Shinseisho;
                    // As in several blocks below, the check is skipped when IsHosei returns true.
                    if (!(shinseisho.IsHosei()))
                    {
                        XmlNodeList nodeList = shinseisho.Document.SelectNodes("//登記完了証の交付方法");
                        // A null result and an empty node list are both treated as a missing
                        // element.
                        if (nodeList == null || nodeList.Count <= 0)
                        {
                            throw new Exception("登記完了証の交付方法が存在しません。ご使用中のシステムのバージョンが古い可能性があります。");
                        }
                    }
                }

                // 登記含む　書式更新暫定対応
                if (shinseishoCode.Equals("HM0500000100001"))
                {
                    XmlNodeList nodeList = sdsChecker.ShinseiFolder.Shinseisho.Document.SelectNodes("//信託目録請求項目");
                    if (nodeList != null)
                    {
                        foreach (XmlNode node in nodeList)
                        {
                            string targetString = node.InnerText;
                            if (targetString == "含む")
                            {
                                throw new Exception("信託目録請求項目に不正な値が設定されています");
                            }
                        }
                    }
                }

                // 被取下手続番号　書式更新暫定対応
                if (shinseishoCode.Equals("HM0605099900001"))
                {
                    SdsShinseisho shinseisho = sdsChecker.ShinseiFolder.Shinseisho;

                    // The element must exist and be non-empty. A missing node and an empty text
                    // give different messages.
                    XmlNode node = shinseisho.Document.SelectSingleNode("//被取下手続番号");
                    if (node != null)
                    {
                        string targetString = node.InnerText;
                        if (string.IsNullOrEmpty(targetString))
                        {
                            throw new Exception("被取下手続番号の値が存在しません。");
                        }
                    }
                    else
                    {
                        throw new Exception("被取下手続番号が存在しません。");
                    }
                }
                // 0003278: TOK-2012向けLTSDK対応（登記と商業登記の申請） 
                if (!TokinetDemoSetting.ExistTokinetDemoSetting())
                {
                    // Unless the demo setting exists, these five 手続ID are refused before a fixed
                    // date compared against today.
                    if (shinseishoCode.Equals("HM1000000001001") || shinseishoCode.Equals("HM1000000001002")
                        || shinseishoCode.Equals("HM1000000001003") || shinseishoCode.Equals("HM1000000001004")
                        || shinseishoCode.Equals("HM1000000001005"))
                    {
                        DateTime limitDate = new DateTime(2012, 1, 10);
                        if (DateTime.Today < limitDate)
                        {
                            throw new Exception("電子公証の送信は平成２４年１月１０日（火）からです。");
                        }
                    }
                }
                // 0003300: TOK-2012向けLTSDK対応（登記と商業登記の申請）
                // 1案件目申請書のみ存在しているので、申請書個数分のチェックが必要になった場合は要変更。
                if (shinseishoCode.IndexOf("HM06") == 0)
                {
                    if (!sdsChecker.ShinseiFolder.Shinseisho.IsHosei())
                    {
                        XmlNode node = sdsChecker.ShinseiFolder.Shinseisho.Document.SelectSingleNode("//会社順序番号");
                        if (node != null)
                        {
                            string tmpStr = node.InnerText;
                            if (!string.IsNullOrEmpty(tmpStr) && tmpStr.Length !=12)
                            {
                                throw new Exception("会社法人等番号が１２桁ではありません");
                            }
                        }
                    }
                }
                // 0002515: （小さいこと）一部の登記申請書のチェック不足
                if (shinseishoCode.StartsWith("HM05012", StringComparison.OrdinalIgnoreCase)
                    || shinseishoCode.StartsWith("HM05022", StringComparison.OrdinalIgnoreCase))
                {
                    SdsShinseisho shinseisho = sdsChecker.ShinseiFolder.Shinseisho;
                    if (!shinseisho.IsHosei())
                    {
                        // Any 移転した持分の課税価格 found directly under a 申請手続き情報 element rejects the
                        // folder, regardless of its value.
                        XmlNode node = sdsChecker.ShinseiFolder.Shinseisho.Document.SelectSingleNode("//申請手続き情報/移転した持分の課税価格");
                        if (node != null)
                        {
                            throw new Exception("「移転した持分の課税価格」の記載場所が不正です。申請データから「移転した持分の課税価格」を削除して、課税価格欄から再度追加してください。");
                        }
                    }
                }
                // 0002517: 建物申請書のチェック不足
                if (shinseishoCode.StartsWith("HM05012", StringComparison.OrdinalIgnoreCase)
                    || shinseishoCode.StartsWith("HM05022", StringComparison.OrdinalIgnoreCase))
                {
                    SdsShinseisho shinseisho = sdsChecker.ShinseiFolder.Shinseisho;
                    if (!shinseisho.IsHosei())
                    {
                        // Each matching node is checked, and the first one whose text is 建物
                        // throws.
                        XmlNodeList nodeList = sdsChecker.ShinseiFolder.Shinseisho.Document.SelectNodes("//他管轄物件/他管轄物件特定情報/他管轄物件種別");
                        if (nodeList != null)
                        {
                            foreach (XmlNode node in nodeList)
                            {
                                string targetString = node.InnerText;
                                if (targetString == "建物")
                                {
                                    throw new Exception("他管轄物件種別に不正な値が設定されています。他管轄物件は「その他事項」に入力してください。");
                                }
                            }
                        }
                    }
                }
                // 0002558: 登記・商業登記申請書 書面受取・書面内容の受取り選択項目が存在しない
                if (shinseishoCode.Equals("HM0500000100001")
                    || shinseishoCode.Equals("HM0600000100001")
                    || shinseishoCode.Equals("HM0600000200001"))
                {
                    // Nodeが存在しない場合のエラーメッセージ
                    string errorMessage = "「受取場所区分」が存在していません。最新の様式、バージョン、パッチを適用してください。";
                    // エラーメッセージ
                    string resultErrorMessage = string.Empty;
                    // Nodeを取得
                    XmlNodeList selectNodes = sdsChecker.ShinseiFolder.Shinseisho.Document.SelectNodes("//受取場所区分");
                    // Nodeがない場合
                    if (selectNodes == null)
                    {
                        // 結果のメッセージのコントロール
                        resultErrorMessage = errorMessage;
                    } 
                    else if (selectNodes.Count == 0)
                    {
                        // 結果のメッセージのコントロール
                        resultErrorMessage = errorMessage;
                    }
                    // 結果のメッセージがある場合、処理を中止
                    if (!String.IsNullOrEmpty(resultErrorMessage))
                    {
                        // 結果の表示メッセージを追加
                        throw new Exception(resultErrorMessage);
                    }
                }
                // 0003348
                if (shinseishoCode.Equals("HM0500000100001"))
                {
                    XmlNodeList nodeList = sdsChecker.ShinseiFolder.Shinseisho.Document.SelectNodes("//申請物件");
                    if (nodeList != null)
                    {
                        foreach (System.Xml.XmlNode node in nodeList)
                        {
                            // Both paths are relative to the current 申請物件, so the 物件種別 and 請求種類
                            // are compared within the same item.
                            XmlNode node1 = node.SelectSingleNode("物件特定情報/物件種別");
                            if (node1 != null)
                            {
                                if ("建物".Equals(node1.InnerText))
                                {
                                    XmlNode node2 = node.SelectSingleNode("請求種類");
                                    if (node2 != null && "地図".Equals(node2.InnerText))
                                    {
                                        throw new Exception("建物で地図が指定されています。");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is carried over; the original exception's type and stack trace
                // are not kept.
                string message = string.Format("データチェックエラーがあります：{0}", ex.Message);
                throw new Exception(message);
            }

            // Reached only after every check passes, and the zip path is stored for
            // GetSubmitZipData.
            folder.CreateNewSubmitZipFile();
            AnkenZipFile = folder.SubmitZipFullPath;
        }
        public byte[] GetSubmitZipData()
        {
            // Reads the whole zip into memory on each call.
            return File.ReadAllBytes(AnkenZipFile);
        }
        public ShinseiAnkenTrace Trace
        {
            get
            {
                // On first access this opens the folder and builds the trace through CreateFile
                // with CREATE_ALWAYS. The instance is then cached, so later calls reuse it without
                // reopening the folder.
                if (_trace == null)
                {
                    SdsAnkenFolder folder = SdsAnkenFolder.Open(AnkenFolder);
                    string fullpath = folder.ShinseiAnkenTraceFullPath;
                    _trace = ShinseiAnkenTrace.CreateFile(fullpath,
                        ShinseiAnkenTrace.CreationDisposition.CREATE_ALWAYS);
                }
                return _trace;
            }
        }

        /// <summary>
        /// 送信送信情報を履歴ファイルへ保存します
        /// </summary>
        public void SaveTrace()
        {
            // Saves only once SubmitInformation exists. ExtraData is cleared and refilled from
            // Extra, so the two are replaced rather than merged.
            if (Trace.SubmitInformation != null)
            {
                Trace.ExtraData.Clear();
                Trace.ExtraData.Import(_nvs);
                Trace.Save();
            }
        }
        public bool IsSubmitSuccess
        {
            get
            {
                // All four conditions must hold. A request in a broken chain is never a success,
                // even when its status is 0.
                if (State == SubmitAnkenRequest.StateType.Finished
                    && !IsRenkenBreak
                    && Trace.SubmitInformation != null
                    && Trace.SubmitInformation.Status == 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Writes only when a non-empty ShinseiBango is recorded. Errors are logged rather than
        /// thrown, so a failure here leaves the send result intact but the index without the
        /// number.
        /// </summary>
        public void OnFinishSubmitProcess()
        {
            // 該当書式申請書ファイルに新しい申請番号をセットする
            // これにより、ブロックチェック時に、送信済みのファイルとして
            // エンドポイントからの検査に通らないようにします

            try
            {
                if (Trace.SubmitInformation != null)
                {
                    string shinseiBango = Trace.SubmitInformation.ShinseiBango;
                    if (!string.IsNullOrEmpty(shinseiBango))
                    {
                        SdsAnkenFolder folder = SdsAnkenFolder.Open(AnkenFolder);
                        SdsShinseiFolder shinseiFolder = folder.ShinseiFolder;
                        // This is the value CheckAndMakeZip checks first, so a later attempt to
                        // resend this folder is refused.
                        shinseiFolder.IndexRdf.KanriJoho.ShinseiBango = shinseiBango;
                        ((JalsaLia.Util.Xml.LXDomDocument)shinseiFolder.IndexRdf).Save();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }
        // 連件の中断フラグ
        private bool _renkenBreak;
        /// <summary>
        /// 連件で送信を中断がされか判定します
        /// </summary>
        public bool IsRenkenBreak
        {
            get { return _renkenBreak; }
            set { _renkenBreak = value; }
        }

        /// <summary>
        /// SubmitAnkenRequestのステータス
        /// </summary>
        public enum StateType
        {
            Ready,        //初期状態
            InProcess,    // 処理中
            Finished    // 終了
        }
        private Exception _errException;
        internal void SetErrorException(Exception ex)
        {
            _errException = ex;
        }
        public Exception ErrorException { get { return _errException; } }

        private static JalsaLia.Util.Logging.ILog Log
            = JalsaLia.Util.Logging.Logger.GetLog(typeof(SubmitAnkenRequest));
        /// <summary>
        /// This getter and the next two return empty or null when no SubmitInformation is recorded.
        /// Reading any of them creates the trace on first access.
        /// </summary>
        public string ShinseiBango
        {
            get
            {
                if (this.Trace.SubmitInformation != null)
                {
                    return this.Trace.SubmitInformation.ShinseiBango;
                }
                return string.Empty;
            }
        }
        public DateTime? SaishuKoshinNichiji
        {
            get
            {
                if (this.Trace.SubmitInformation != null)
                {
                    return this.Trace.SubmitInformation.SaishuKoshinNichiji;
                }
                return null;
            }
        }
        public int? SubmitResponseStatus
        {
            get
            {
                if (this.Trace.SubmitInformation != null)
                {
                    return this.Trace.SubmitInformation.Status;
                }
                return null;

            }
        }

        /// <summary>
        /// バックアップファイルを作成する。
        /// </summary>
        public void SaveBackup()
        {
            // A backup is made only when a submit result has been recorded.
            if (this.Trace.SubmitInformation != null)
            {
                this.Trace.SaveBackup();
            }
        }
    }
}
