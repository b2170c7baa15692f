/*
 * Holds one 登記情報 record for a property as plain strings, with flags and counts stored as digit
 * codes such as "0", and gives every field a default when it is constructed. Dates are kept as
 * text in the form built by ToDateTimeStr, and the view model uses the same form when it writes
 * dates back. LoadG2InitConfig can replace the 共同目録, 新宅目録 and 通数 defaults with values read from a
 * saved profile, so it only has an effect when called after construction.
 */
using JalsaLia.Util;
using System;
using System.Collections.Generic;

using JalsaLia.QUABEVIK.ToukiJoho.Util;

namespace JalsaLia.QUABEVIK.ToukiJoho.DataModel
{
    public class ToukiJohoFudousan : ToukiJohoDataBase
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public ToukiJohoFudousan()
        {
            this.Id = "0";
            this.SyuruiFull = "全部事項";
            this.FudousanKind = "土地";
            this.Syozai = string.Empty;
            this.ChibanOrKaoku = string.Empty;
            // Heisa, Kyoutan and Sintaku hold codes: the view model treats Heisa "1" as 閉鎖 checked
            // and reads the other two as "0", "1" or "2", so "0" starts them all off.
            this.Heisa = "0";
            this.Kyoutan = "0";
            this.Sintaku = "0";
            this.Tuusuu = "0";
            this.TibanCd = string.Empty;
            this.BukkenId = "0";
            this.AcqDate = string.Empty;
            // 未取得 is not one of the labels the view model maps to a status key, so a new record
            // reads as enumToukiJohoStatus.None until its state is set.
            this.State = "未取得";
            // The creation time is stamped here in the same text form that the view model parses
            // back into a DateTime.
            this.Credate = ToDateTimeStr(DateTime.Now);
            this.SeqNo = string.Empty;
            this.UserId = string.Empty;

            //全てのプロパティを一つのリストにしておく。
            UpdatePropertyList = new List<string>() { "Id", "SyuruiFull", "FudousanKind", "Syozai", "ChibanOrKaoku", "Heisa", "Kyoutan", "Sintaku", "Tuusuu",
                                                      "TibanCd", "BukkenId", "AcqDate", "State", "Credate", "SeqNo", "UserId"};
        }

        /// <summary>
        /// DateTimeをTikaraで使用している形式 yyyy/MM/dd HH:mm:ss にします。
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string ToDateTimeStr(DateTime date)
        {
            // The / and : in the pattern are .NET separator placeholders, so they follow the
            // current culture. HH gives a 24-hour clock, so 3:05:07 in the afternoon becomes
            // 15:05:07.
            return date.ToString("yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>
        /// ToukiJohoID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 種類(フルネーム)
        /// </summary>
        public string SyuruiFull { get; set; }

        /// <summary>
        /// 不動産種別
        /// </summary>
        public string FudousanKind { get; set; }

        /// <summary>
        /// 所在
        /// </summary>
        public string Syozai { get; set; }

        /// <summary>
        /// 地番又は家屋番号
        /// </summary>
        public string ChibanOrKaoku { get; set; }


        /// <summary>
        /// 閉鎖
        /// </summary>
        public string Heisa { get; set; }


        /// <summary>
        /// 共同目録
        /// </summary>
        public string Kyoutan { get; set; }


        /// <summary>
        /// 新宅目録
        /// </summary>
        public string Sintaku { get; set; }

        /// <summary>
        /// 照会番号通数
        /// </summary>
        public string Tuusuu { get; set; }

        /// <summary>
        /// 地番コード
        /// </summary>
        public string TibanCd { get; set; }

        /// <summary>
        /// 物件ID
        /// </summary>
        public string BukkenId { get; set; }


        /// <summary>
        /// 取得日
        /// </summary>
        public string AcqDate { get; set; }


        /// <summary>
        /// ステータス
        /// </summary>
        public string State { get; set; }


        /// <summary>
        /// 作成年月日
        /// </summary>
        public string Credate { get; set; }

        /// <summary>
        ///シークエンスナンバー
        /// </summary>
        public string SeqNo { get; set; }

        /// <summary>
        /// UserID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 取得が済んでいるかどうかを調べます。
        /// </summary>
        public bool IsImported
        {
            get
            {
                // Only these two finished states count: 未取得, 未請求 and the failure states all return
                // false.
                if (State == "取得済" || State == "PDF取込")
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 共通設定等を読み込む。
        /// </summary>
        public void LoadG2InitConfig()
        {
            // The three values read here replace whatever the constructor set, and nothing checks
            // that they are valid codes.
            JalsaLia.Util.IKVBag custom = G2DataConnectUtil.LoadProfile_SaveConfig(true);
            Kyoutan = custom["Kyoutan"];
            Sintaku = custom["Sintaku"];
            Tuusuu = custom["Tuusuu"];
        }
    }
}
