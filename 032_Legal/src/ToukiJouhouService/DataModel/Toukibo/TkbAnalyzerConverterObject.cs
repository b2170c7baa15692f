/*
 * Declares shared types for the Toukibo analysis: enums for layout, property kind, commercial kind
 * and format ID, with a None member ending each of the first three, plus an interface that exposes
 * an item name.
 */
using JalsaLia.Util;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 登記簿の様式
    /// </summary>
    public enum TkbToukiboKeisiki
    {
        New,
        Old,
        None
    }

    /// <summary>
    /// 物件の種類
    /// </summary>
    public enum TkbBukkenType
    {
        Tochi,
        Tatemono,
        Kubun,
        None
    }

    /// <summary>
    /// 商業登記の種類
    /// </summary>
    public enum TkbSyougyouType
    {
        Kaisya,
        Houjin,
        None
    }

    /// <summary>
    /// 取り扱う資料となる「形式」を示す
    /// </summary>
    public enum TkbFormatID
    {
        /// <summary>
        /// Values are grouped by hex range: six in 0x10xx, where each F1 and F2 pair differs in the
        /// lowest bit, and three in 0x20xx.
        /// </summary>
        TochiF1 = 0x1000,
        TochiF2 = 0x1001,
        TatemonoF1 = 0x1020,
        TatemonoF2 = 0x1021,
        KubunF1 = 0x1030,
        KubunF2 = 0x1031,
        Kaisya = 0x2010,
        Houjin = 0x2020,
        Kumiai = 0x2030
    }

    /// <summary>
    /// 商業登記簿の項目
    /// </summary>
    public interface ITkbSyougyouToukiboItem
    {
        /// <summary>
        /// 項目名
        /// </summary>
        string ItemName
        {
            get;
        }
    }

}
