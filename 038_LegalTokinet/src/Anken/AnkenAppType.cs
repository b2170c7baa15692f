using JalsaLia.Database;
using Legal.Tokinet.ToukiOnline.YoshikiSelect;
using Legal.Tokinet.OnlineShinsei;
using Legal.Tokinet.OnlineShinsei.Shinsei;

namespace Legal.Tokinet.Anken
{
    /// <summary>
    /// アプリ起動処理タイプ
    /// </summary>
    public enum AnkenAppType
    {
        /// <summary>
        /// Values are implicit from 0 by position, so inserting a member renumbers every one after
        /// it.
        /// </summary>
        KobunshoView,           //公文書表示
        NofuView,               //納付書表示
        JuryoView,              //受領書表示
        OshiraseView,           //お知らせ表示
        HoseiView,              //補正ビューワ
        TotatsuView,            //到達
        TotatsuPrint,           //到達印刷
        JuryoPrint,             //受領書印刷
        KanryoshoPrint,         //完了書印刷
        ShinseiView,    　　　　//申請画面ビュー
        OkugakiOption,          //奥書臨時項目入力
        JusangoPrint,           //住証印刷
        InshiPrint,             //印紙台紙印刷
        JusangoInshiPrint,      //住証印紙台紙一括印刷
        ShinseishaJoho,         //申請者情報
        KosekiCharSelect,       //謄本文字種選択
        KobunshoValidate, //署名検証
        ShintakuView,           //申託ビュー
        ShinseiEdit,            //申請エディタ
        ToukishoTool,           //登記所ツール
        YoshikiSelect,          //様式選択
        OLShinseiIchiran,       //オンライン申請登録ツール
        QRScanTool,             //QRスキャンツール
        LegalFAQ,               //LegalFAQ
        KobunshoSentaku,        //公文書選択
        MishikkouView           //下書き確認表示
        ,
        MishikkouPrint, //下書き確認印刷
    }
}
