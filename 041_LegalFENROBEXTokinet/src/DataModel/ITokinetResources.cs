/*
 * Declares the data-model contracts for building and checking packages: enums for service,
 * site-set, business and procedure kinds, plus interfaces that implementations supply.
 * ITokinetResources is the entry point, handing out an IYoshikiManager and two ITokishoSiteManager
 * lookups. A yoshiki found by procedure ID carries an ISdsPackageRule, whose rule items check an
 * IPkgCheckCtx and yield IPkgCheckItemResult values. Site data flows from an ITokishoSiteManager,
 * looked up by procedure ID or TokishoSiteSetKubun, to an enumerable ITokishoSiteSet of
 * ISiteDataRecord rows. Only interfaces and enums are declared, so behaviour on missing codes or
 * IDs rests with implementations.
 */
using System;
using System.Collections.Generic;
using System.Collections;
namespace Legal.FENROBEX.Tokinet.DataModel {
    /// <summary>
    /// Members take implicit values 0 to 3 in declaration order, so inserting one mid-list shifts
    /// the numbers of those after it.
    /// </summary>
    public enum WsTokinetServiceType {
        ShinseiAnkenJokyoShokaiService,
        ShinseiAnkenUketsukeService,
        ShinseiKyotsuService,
        CharsetManagerService,
    }


    /// <summary>
    /// Being an IEnumerable of ISiteDataRecord, a set can be walked with foreach as well as queried
    /// by code.
    /// </summary>
    public interface ITokishoSiteSet : IEnumerable<ISiteDataRecord> {
        TokishoSiteSetKubun Kubun { get; }
        ISiteDataRecord GetDataByCode(string tcode);
        string GetTokishoName(string tcode);
        string GetFenrobexSCName(string sccode);
    }
    /// <summary>
    /// Values run implicitly: Fudosan is 0, HoteiSozokuJohoBango 6, None 7, TochiKen 8 and
    /// SERVICECENTER_HOJIN 13, so a default-initialised field reads Fudosan, not None.
    /// </summary>
    public enum TokishoSiteSetKubun {
        Fudosan,
        Shogyo,
        Chizu,
        Zumen,
        ShogyoOtsugo,
        Kyoutaku,
        HoteiSozokuJohoBango, // 法定相続情報番号
        // The members below come after the ones above, so those keep their values.
        None, // 区分なし (an office kind the editor's page does not name)
        TochiKen, // the editor page's office kinds "2" to "5" (ObjHandler.ShowTokishoJosho)
        TatemonoKen,
        TatemonoKanri,
        Kikyuu,
        SERVICECENTER_SHOGYO, // 商業登記のサービスセンター
        SERVICECENTER_HOJIN, // 法人登記のサービスセンター
    }

    /// <summary>
    /// Each date appears twice, as a string and as a nullable DateTime, so a missing bound can be
    /// carried as null.
    /// </summary>
    public interface ISiteDataRecord {
        string Tsuuban { get; }
        string ToukisyoCode { get; }
        string Prefecture { get; }
        string ToukisyoName { get; }
        string StartDate { get; }
        string EndDate { get; }
        string ServiceCenterName { get; }
        string ServiceCenterCode { get; }
        DateTime? StartDateTime { get; }
        DateTime? EndDateTime { get; }
        bool IsNowAvailable();
    }
	
    /// <summary>
    /// Both TokishoSiteManager and FenrobexSCSiteManager use the same ITokishoSiteManager contract,
    /// so callers pick a manager first and then make identical lookups on either.
    /// </summary>
    public interface ITokinetResources {
        IYoshikiManager YoshikiManager { get; }
        ITokishoSiteManager TokishoSiteManager { get; }
        ITokishoSiteManager FenrobexSCSiteManager { get; }
    }

    public interface ITokishoSiteManager {
        ITokishoSiteSet GetSiteSetByTetsuzukiID(string tetsuzukiId);
        ITokishoSiteSet GetSiteSetByKubun(TokishoSiteSetKubun kubun);
    }


    /// <summary>
    /// ShinseiBango, ShokaiShinseiBango and TotatsuJikoku are the only members with setters, so
    /// only these three can be written after the object exists.
    /// </summary>
    public interface ISdsKanriJoho {
        string TetsuzukiID { get; }
        string TetsuzukiMeisho { get; }
        string TetsuzukiYoshikiMeisho { get; }
        string ShinseiBango { get; set; }
        string ShokaiShinseiBango { get; set; }
        DateTime? TotatsuJikoku { get; set; }
        string TemplateVersion { get; }
    }

    /// <summary>
    /// Values are pinned from 0 to 7, so reordering keeps stored numbers; the group order differs
    /// from ShinseiTetsuzukiSyurui (Kosho is 4 here, but its procedures sit last there at 81 to
    /// 85), so a cast does not map one to the other.
    /// </summary>
    public enum ShinseiGyomuKubun {
        Fudosan = 0,
        Shogyo = 1,
        Saiken = 2,
        Dosan = 3,
        Kosho = 4,
        Kyoutaku = 5,
        SKouken = 6,
        Sozoku = 7, // 相続登記
    }



    /// <summary>
    /// Bundles what a check reads (folder, submit items, state, endpoint) with a result sink:
    /// AddItemResult takes one result, the two getters return arrays, and TotalResult gives a
    /// single status.
    /// </summary>
    public interface IPkgCheckCtx {
        SdsShinseiFolder ShinseiFolder { get; }
        void AddItemResult(IPkgCheckItemResult result);
        SdsSubmitShinseiItemCollection SubmitItems { get; }
        SdsPackageRuleCheckCtxState CtxState { get; }
        WsTokinetEndPoint EndPoint { get; }
        PkgCheckItemResultStatus TotalResult { get; }
        IPkgCheckItemResult[] GetItemResults();
        IPkgCheckItemResult[] GetErrorItemResults();
    }


    public enum SdsPackageRuleCheckCtxStateType {
        Sakusei,
        BeforeSubmit
    }

    public interface IPkgCheckItemResult {
        string TagName { get; }
        PkgCheckItemResultStatus ResultStatus { get; }
        string JpName { get; }
        string Message { get; }
    }
    /// <summary>
    /// NoCheck is 0, so an unassigned status field reads as NoCheck rather than Success or Fail.
    /// </summary>
    public enum PkgCheckItemResultStatus {
        NoCheck, // ルール無し含めて問題無し
        Success, // ルールチェックによる検査成功
        Fail // チェックエラー
    }

    public interface ISdsShinseisyoAttrInfo {
        string YoushikiID { get; }
        string YoushikiMeisyo { get; }
        string ShinseisyoFileName { get; }
        string StylesheetFileName { get; }
        string GetInputStyleSheetName();
    }

    /// <summary>
    /// Amounts are decimal, so sums of TesuryoGaku, TokiTesuryo and TorokuMenkyozei add without
    /// binary floating-point rounding; ShimeiFurigana is the only settable member.
    /// </summary>
    public interface ISdsCommissionInfo {
        string NofuShubetsu { get; }
        string ShimeiFurigana { get; set; }
        decimal TesuryoGaku { get; }
        decimal TokiTesuryo { get; }
        decimal TorokuMenkyozei { get; }
    }

    /// <summary>
    /// The first four take 0 to 3 implicitly, the attachment kinds are pinned at 10 to 13 with 4 to
    /// 9 unused, and OshiraseTempuFile is -10, so it sorts before all others by value.
    /// </summary>
    public enum SdsSubmitItemShubetsu {
        ShinseiFoler,
        IndexRDF,
        Shinseisho,
        ShinseishoStylesheet,
        AttachmentTop = 10,
        AttachmentAnnex = 11,
        AttachmentOffdoc = 12,
        AttachmentExfont = 13,
        OshiraseTempuFile = -10
    }

    /// <summary>
    /// Values are explicit and contiguous from 0 to 85, grouped by prefix: Fudosan 0 to 16, Shogyo
    /// 17 to 44, Saiken 45 to 48, Dosan 49 to 52, Kyoutaku 53 to 73, Skouken 74 to 80, Kosho 81 to
    /// 85.
    /// </summary>
    public enum ShinseiTetsuzukiSyurui {
        FudosanHyojiShinseisho = 0, // 不動産登記
        FudosanKenriShinseisho = 1,
        FudosanHyojiShokutakusho = 2,
        FudosanKenriShokutakusho = 3,
        FudosanShomeiSeikyu = 4,
        FudosanTosikiYukoShomei = 5,
        FudosanTosikiFutuchiShikkoShomei = 6,
        FudosanTosikiShikkoMoshidesho = 7,
        FudosanTosikiDownload = 8, 
        FudosanTorisageShinsei = 9, 
        FudosanTorisageShokutaku = 10, 
        FudosanJizentuchiMoshidesho = 11,
        FudosanOnlineShoriMoshide = 12,
        FudosanOnlineShoriTorisage = 13,
        FudosanShintakuKirokuShinseisho = 14,
        FudosanShintakuKirokuShokutakusho = 15,
        FudosanTosikiMisikkouShoukai = 16,

        ShogyoShinseishoKaisha = 17, // 商業・法人登記
        ShogyoShinseishoShitenDoji = 18,
        ShogyoShinseishoHojin = 19,
        ShogyoShinseishoJutaruJimushoDoji = 20,
        ShogyoShinseishoKojin = 21,  
        ShogyoShokutakuKaisha = 22, 
        ShogyoShokutakuShitenDoji = 23, 
        ShogyoShokutakuHojin = 24, 
        ShogyoShokutakuJutaruJimushoDoji = 25, 
        ShogyoShokutakuKojin = 26, 
        ShogyoTorisageShinsei = 27, 
        ShogyoTorisageShokutaku = 28,
        ShogyoSeikyuTokijiko = 29,
        ShogyoSeikyuInkan = 30,
        ShogyoSeikyuSiken = 31,
        ShogyoSeikyuDosan = 32,
        ShogyoOnlineShoriMoshide = 33,
        ShogyoOnlineShoriTorisage = 34,
        ShogyoShinseishoTokiJikoKaisha = 35,
        ShogyoShinseishoTokiJikoShitenDoji = 36, 
        ShogyoShinseishoTokiJikoHojin = 37, 
        ShogyoShinseishoTokiJikoJutaruJimushoDoji = 38, 
        ShogyoShinseishoTokiJikoKojin = 39, 
        ShogyoShokutakuTokiJikoKaisha = 40, 
        ShogyoShokutakuTokiJikoShitenDoji = 41, 
        ShogyoShokutakuTokiJikoHojin = 42, 
        ShogyoShokutakuTokiJikoJutaruJimushoDoji = 43,
        ShogyoShokutakuTokiJikoKojin = 44, 

        SaikenShinseisho = 45,
        SaikenGaiyoShomeisho = 46, 
        SaikenTokijikoShomeisho = 47,
        SaikenJizenTeikyoData = 48, 

        DosanShinseisho = 49, 
        DosanGaiyoShomeisho = 50,
        DosanTokijikoShomeisho = 51,
        DosanJizenTeikyoData = 52, 
 
        /// <summary>
        /// Most Kyoutaku members come in Sign and NoSign pairs, five apart for the plain kinds (53
        /// and 58) and three apart for Furikae (63 and 66); the three Seikyuu members have only a
        /// Sign form.
        /// </summary>
        KyoutakuChidaiBensaiSign = 53,
        KyoutakuSaibanHoshouSign = 54, 
        KyoutakuEigyouHoshouSign = 55, 
        KyoutakuKyuuyoSaikenSign = 56,
        KyoutakuSonotaSign = 57, 
        KyoutakuChidaiBensaiNoSign = 58,
        KyoutakuSaibanHoshouNoSign = 59,
        KyoutakuEigyouHoshouNoSign = 60,
        KyoutakuKyuuyoSaikenNoSign = 61,
        KyoutakuSonotaNoSign = 62,
        KyoutakuFurikaeSaibanHoshouSign = 63, 
        KyoutakuFurikaeEigyouHoshouSign = 64,
        KyoutakuFurikaeSonotaSign = 65, 
        KyoutakuFurikaeSaibanHoshouNoSign = 66, 
        KyoutakuFurikaeEigyouHoshouNoSign = 67, 
        KyoutakuFurikaeSonotaNoSign = 68, 
        KyoutakuSeikyuuKyoutakukinSign = 69, 
        KyoutakuSeikyuuFurikaeKokusaiSign = 70, 
        KyoutakuSeikyuuRisokuSign = 71, 
        KyoutakuTorisageshoSign = 72, 
        KyoutakuTorisageshoNoSign = 73,

        SkoukenHenkouToukiShinsei = 74,
        SkoukenShuuryouToukiShinsei = 75,
        SkoukenToukiJikouShoumeiKouken = 76,
        SkoukenToukiJikouShoumeiHeisa = 77,
        SkoukenToukiJikouSareteinaiKouken = 78,
        SkoukenToukiJikouSareteinaiHeisa = 79,
        SkoukenTorisage = 80, 

        KoshoNinshoShokutaku = 81,
        KoshoHidukeSeikyu = 82,
        KoshoDoitsuShomeiSeikyu = 83,
        KoshoDoitsuTeikyoSeikyu = 84,
        KoshoTyuushiSeikyu = 85
   }


    /// package検査ルールハンドリング
    public interface ISdsPackageRule {
        /// <summary>
        /// The five named rules are IPkgRuleItem or subtypes, found also by TagName through
        /// GetRuleByTagName; Check takes the whole context, while each item's CheckItem returns one
        /// result.
        /// </summary>
        IPkgRuleSizeCheck SizeCheck { get; }
        IPkgRulePaymentFlag PaymentFlag { get; }
        IPkgRuleItem Correct { get; }
        IPkgRuleWithdraw Withdraw { get; }
        IPkgRulePackageChain PackageChain { get; }
        IPkgRuleItem GetRuleByTagName(string tagName);        
        void Check(IPkgCheckCtx ctx);
    }

    /// <summary>
    /// CheckAttr is nullable and so has a third, unset state, while CheckOn is always true or
    /// false.
    /// </summary>
    public interface IPkgRuleItem {
        string TagName { get; }
        string JpName { get; }
        bool? CheckAttr { get; }
        bool CheckOn { get; }
        IPkgCheckItemResult CheckItem(IPkgCheckCtx ctx);
    }
    /// <summary>
    /// SequentialOrders and EqualOrder are string arrays, and both tests take a tetsuzukiId string
    /// like the keys of ITokishoSiteManager and IYoshikiManager.
    /// </summary>
    public interface IPkgRulePackageChain : IPkgRuleItem {
        string[] SequentialOrders { get; }
        string[] EqualOrder { get; }
        bool IsInSequentialOrders(string tetsuzukiId);
        bool IsInEqualOrder(string tetsuzukiId);
    }

    public interface IPkgRuleSizeCheck : IPkgRuleItem {
        long MaxSize { get; }
    }

    public interface IPkgRuleWithdraw : IPkgRuleItem {
        string TorisageTetsuzukiID { get; }
    }

    public interface IPkgRulePaymentFlag : IPkgRuleItem {
        int FlagValue { get; }
        bool IsMuzeiAriZennou { get; }
    }

    /// <summary>
    /// Every lookup takes a tetsuzukiID except GetLastestResouceFolder, which takes no argument.
    /// </summary>
    public interface IYoshikiManager {
        IYoshiki GetLatestYoshikiByTetsuzukiID(string tetsuzukiID);
        string GetLatestTemplateVersionByTetsuzukiID(string tetsuzukiID);
        string GetLastestResouceFolder();
        string GetLastestYoshikiFolder(string tetsuzukiID);
    }

    /// <summary>
    /// Links a procedure to its ISdsPackageRule; CopySubmitItems and ExtractTo each write out to a
    /// given directory path.
    /// </summary>
    public interface IYoshiki {
        string TetsuzukiID { get; }
        string TetsuzukiMeisho { get; }
        string TetsuzukiYoshikiMeisho { get; }
        string TemplateVersion { get; }
        void CopySubmitItems(string targetDir);
        ISdsPackageRule PackageRule { get; }
        void ExtractTo(string destinationDir);
    }

    /// <summary>
    /// IsAnnex, IsExFont and IsOffDoc line up by name with the AttachmentAnnex, AttachmentExfont
    /// and AttachmentOffdoc kinds of SdsSubmitItemShubetsu.
    /// </summary>
    public interface ISdsAttachmentResource {
        bool IsAnnex { get; }
        bool IsExFont { get; }
        bool IsOffDoc { get; }
        string DocumentType { get; }
        string FileName { get; }
        string TenpuMeisyo { get; }
        string About { get; }
    }


    public interface ISdsExfontFileResolver {
        void CopyExfontFile(string bmpFileName, string copyTargetDir);
        string[] GetExfontResolveFiles();
    }
}
