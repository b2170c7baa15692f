/*
 * Builds guardianship (後見) application data by copying nodes from the G2 data to the same paths in
 * the output. 申請者 and 代理人 are required, and a failure on either throws at once. The five remaining
 * sections are optional as a group: conversion succeeds if at least one of them is copied.
 */
using System;
using System.Collections.Generic;

using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    abstract class SKoukenShinseishoConverterBase : G2ShinseishoDataConverterBase
    {
        protected SKoukenShinseishoConverterBase(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }
    }

    /// <summary>
    /// 後見の申請書作成クラス
    /// </summary>
    class SKoukenShinseishoConverter : SKoukenShinseishoConverterBase
    {
        public SKoukenShinseishoConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }
        protected override void DoConvert()
        {
            // 申請書情報
            if (!ReplaceWithG2Node("/申請書/申請者", "/申請書/申請者"))
            {
                throw new Exception("申請書情報[申請者]の設定に失敗しました");
            }
            if (!ReplaceWithG2Node("/申請書/代理人", "/申請書/代理人"))
            {
                throw new Exception("申請書情報[代理人]の設定に失敗しました");
            }
            // All five copies run before any result is checked, because each call is made as it is
            // added to the list, so an early success does not skip later sections. Example: if
            // only 手数料 is copied the loop finds true and conversion succeeds; if none is copied it
            // throws.
            List<bool> replaceResults = new List<bool>();
            replaceResults.Add(ReplaceWithG2Node("/申請書/代表者", "/申請書/代表者"));
            replaceResults.Add(ReplaceWithG2Node("/申請書/申請内容", "/申請書/申請内容"));
            replaceResults.Add(ReplaceWithG2Node("/申請書/請求内容", "/申請書/請求内容"));
            replaceResults.Add(ReplaceWithG2Node("/申請書/証明対象者", "/申請書/証明対象者"));
            replaceResults.Add(ReplaceWithG2Node("/申請書/手数料", "/申請書/手数料"));

            bool isSuccess = false;
            //replaceResultsに1つでも成功があれば申請書作成成功とします
            foreach (bool result in replaceResults)
            {
                if (result == true)
                {
                    isSuccess = true;
                    break;
                }
            }
            if (!isSuccess)
            {
                throw new Exception("申請書情報の設定に失敗しました");
            }
        }
    }
}
