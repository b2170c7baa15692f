using Legal.Sikibetu.Kenrisya.Model;

namespace Legal.Sikibetu.Teikyou.Model
{
    /// <summary>
    /// 識別情報提供様式または登記識別情報通知取得用届出様式
    /// </summary>
    public interface ISikibetuTeikyou
    {
        
        ////登記目的

        /// <summary>
        /// 登記目的
        /// </summary>
        string Mokuteki { get; set; }


        ////登記名義人
        /// <summary>
        /// 登記名義人氏名
        /// </summary>
        string GimusyaSimei{ get; set; }

        /// <summary>
        /// 登記名義人住所
        /// </summary>
        string GimusyaJuusyo{ get; set; }

        /// <summary>
        /// 登記名義人生年月日
        /// </summary>
        string GimusyaBirthDate{ get; set; }


        ////登記権利者
        /// <summary>
        /// 登記権利者表示
        /// </summary>
        string KenrisyaSummaryStr { get; set; }


        ////不動産
        /// <summary>
        /// 不動産種別
        /// </summary>
        string BukkenSyubetu { get; set; }

        /// <summary>
        /// 不動産の種類
        /// </summary>
        string BukkenKind { get; set; }

        /// <summary>
        /// 所在
        /// </summary>
        string Syozai { get; set; }

        /// <summary>
        /// 地番
        /// </summary>
        string Tiban { get; set; }

        /// <summary>
        /// 不動産番号
        /// </summary>
        string HdoBangou { get; set; }


        ////受付番号
        /// <summary>
        /// 受付番号区分
        /// </summary>
        string UketukeKubun { get; set; }

        /// <summary>
        /// 受付番号種類
        /// </summary>
        string UketukeSyubetu { get; set; }

        /// <summary>
        /// 本番
        /// </summary>
        string UketukeHonban { get; set; }

        /// <summary>
        /// 枝番
        /// </summary>
        string UketukeEdaban { get; set; }

        /// <summary>
        /// 同順番号
        /// </summary>
        string UketukeDoujuniHugou { get; set; }

        /// <summary>
        /// 受付番号順位番号
        /// </summary>
        string UketukeJuniBangou { get; set; }

        /// <summary>
        ///受付日
        /// </summary>
        string UketukeDate { get; set; }

        /// <summary>
        /// 作成年月日時分秒
        /// </summary>
        string SakuseiDate { get; set; }


    }
}
