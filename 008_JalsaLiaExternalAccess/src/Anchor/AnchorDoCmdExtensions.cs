/*
 * Builds server commands aimed at one anchor target and turns the XML bodies they carry into typed
 * accessors. Each command helper fills a DoCmdParameter and, when needed, a DoCmdRequest, then
 * calls DoCmd. DoCmd writes the anchor key into the parameters and passes the call to
 * DoCmdRouter.Instance, along with the anchor's AppId and ServiceName. The Get...Body helpers wrap
 * a command's XML body in an accessor and return null when that wrapping throws. The Set...Body
 * helpers store an accessor's XmlContent as the body.
 */
using System;
using JalsaLia.ExternalAccess.Router;
using JalsaLia.ExternalAccess.Service.DoCmd;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using JalsaLia.Util.Xml;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace JalsaLia.ExternalAccess.Anchor
{
    /// <summary>アンカーコマンドの拡張メソッド</summary>
    public static class AnchorDoCmdExtensions
    {
        #region Public Method

        /// <summary>アンカーターゲットの概要情報を取得するコマンドをサーバーに発行する</summary>
        /// <param name="anchor">アンカー情報</param>
        /// <returns>サーバーのコマンド実行応答</returns>
        public static IJalsaLiaDoCmdResponse DoCmdGetTargetSummary(this ExternalAnchor anchor)
        {
            // Reuses the common-format query with the single name "summary", so the anc-dat-fmt
            // parameter sent is exactly "summary".
            return anchor.DoCmdGetCommonFormatDatas(new string[] { "summary" });
        }

        /// <summary>アンカーターゲットを削除するコマンドをサーバーに発行する</summary>
        /// <param name="anchor">アンカー情報</param>
        /// <returns>サーバーのコマンド実行応答</returns>
        public static IJalsaLiaDoCmdResponse DoCmdDeleteTarget(this ExternalAnchor anchor)
        {
            // Sends no extra parameters and no body. DoCmd creates an empty parameter set and adds
            // only the anchor key.
            return anchor.DoCmd("Anchor/DeleteTarget", null, null);
        }

        /// <summary>アンカーターゲットが削除できるかどうかを取得するコマンドをサーバーに発行する</summary>
        /// <param name="anchor">アンカー情報</param>
        /// <returns>サーバーのコマンド実行応答</returns>
        public static IJalsaLiaDoCmdResponse DoCmdCanDeleteTarget(this ExternalAnchor anchor)
        {
            return anchor.DoCmd("Anchor/CanDeleteTarget", null, null);
        }

        /// <summary>アンカーターゲットの状態を取得するコマンドをサーバーに発行する</summary>
        /// <param name="anchor">アンカー情報</param>
        /// <returns>サーバーのコマンド実行応答</returns>
        public static IJalsaLiaDoCmdResponse DoCmdGetStatus(this ExternalAnchor anchor)
        {
            return anchor.DoCmd("Anchor/GetStatus", null, null);
        }

        /// <summary>アンカーターゲットを編集するコマンドをサーバーに発行する</summary>
        /// <param name="anchor">アンカー情報</param>
        /// <param name="hParentWnd">親画面のウィンドウハンドル</param>
        /// <param name="modeless">モードレス化の指定（UI表示する場合）</param>
        /// <returns>サーバーのコマンド実行応答</returns>
        public static IJalsaLiaDoCmdResponse DoCmdEditTarget(this ExternalAnchor anchor, IntPtr hParentWnd, bool modeless)
        {
            // Passes null options, so the overload below sends parameters only and no request
            // body.
            return anchor.DoCmdEditTarget(hParentWnd, modeless, null);
        }

        /// <summary>アンカーターゲットを編集するコマンドをサーバーに発行する</summary>
        /// <param name="anchor">アンカー情報</param>
        /// <param name="hParentWnd">親画面のウィンドウハンドル</param>
        /// <param name="modeless">モードレス化の指定（UI表示する場合）</param>
        /// <param name="options">オプションディクショナリ</param>
        /// <returns>サーバーのコマンド実行応答</returns>
        public static IJalsaLiaDoCmdResponse DoCmdEditTarget(this ExternalAnchor anchor, IntPtr hParentWnd, bool modeless
                                                                                                          , Dictionary<string, string> options)
        {
            // The parent window handle and the modeless flag travel as parameters, separate from
            // any body.
            DoCmdParameter parameter = new DoCmdParameter();
            parameter.SetWindowHandle(hParentWnd);
            parameter.SetModelessMode(modeless);

            DoCmdRequest request = null;
            // A body is attached only for a non-null dictionary with at least one entry. With null
            // or zero entries the request stays null.
            if(options != null && options.Count > 0){
                request = new DoCmdRequest();
                request.SetDictionaryBody(options);
            }
            return anchor.DoCmd("Anchor/EditTarget", parameter, request);
        }

        /// <summary>アンカーターゲットの共通形式データを取得するコマンドをサーバーに発行する</summary>
        /// <param name="anchor">アンカー情報</param>
        /// <param name="formats">取得対象の共通形式データフォーマット名リスト</param>
        /// <returns>サーバーのコマンド実行応答＜body=共通形式データを格納した"CommonData"コマンド応答情報＞</returns>
        public static IJalsaLiaDoCmdResponse DoCmdGetCommonFormatDatas(this ExternalAnchor anchor,
                                                                                            string[] formats)
        {
            // Joins the non-empty format names with commas and skips null or empty entries without
            // leaving gaps. For example, {"summary", "", null, "text"} becomes "summary,text".
            // count tracks how many names were written, so the first name gets no leading comma. A
            // null array throws at the foreach. An array with no usable names sends an empty
            // string.
            StringBuilder format = new StringBuilder();
            int count = 0;
            foreach (string s in formats)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    if (count == 0)
                    {
                        format.Append(s);
                    }
                    else
                    {
                        format.Append(',').Append(s);
                    }
                    count++;
                }
            }

            DoCmdParameter parameter = new DoCmdParameter();
            // The joined list goes under the anc-dat-fmt key, next to the anc-key that DoCmd adds.
            parameter.Items["anc-dat-fmt"] = format.ToString();
            return anchor.DoCmd("Anchor/GetCommonFromatData", parameter, null);
        }

        /// <summary>アンカーターゲットの共通形式データを追加するコマンドをサーバーに発行する</summary>
        /// <param name="anchor">アンカー情報</param>
        /// <param name="hParentWnd">親画面のウィンドウハンドル</param>
        /// <param name="commonData">共通形式データアクセサ</param>
        /// <returns>サーバーのコマンド実行応答</returns>
        public static IJalsaLiaDoCmdResponse DoCmdAddCommonFormatDatas(this ExternalAnchor anchor,
                                                                                                IntPtr hParentWnd,
                                                                                                CommonDataAccessor commonData)
        {
            // Unlike the query, adding data also sends the parent window handle. The accessor's
            // XML is always attached as the request body through SetCommonDataBody.
            DoCmdParameter parameter = new DoCmdParameter();
            parameter.SetWindowHandle(hParentWnd);

            DoCmdRequest request = new DoCmdRequest();
            request.SetCommonDataBody(commonData);
            return anchor.DoCmd("Anchor/AddCommonFromatData", parameter, request);
        }

        /// <summary>アンカーターゲットをストリームモードで置き換えるコマンドをサーバーに発行する</summary>
        /// <param name="anchor">アンカー情報</param>
        /// <returns>サーバーのコマンド実行応答</returns>
        public static IJalsaLiaDoCmdResponse DoCmdGetStream(this ExternalAnchor anchor)
        {
            return anchor.DoCmd("Anchor/GetStream", null, null);
        }

        /// <summary>アンカーターゲットを対象にしたコマンドをサーバーに発行する</summary>
        /// <param name="anchor">アンカー情報</param>
        /// <param name="command">コマンド名</param>
        /// <param name="parameter">コマンドに付加する追加パラメータ</param>
        /// <param name="request">コマンドで発行する送信データ</param>
        /// <returns>サーバーのコマンド実行応答</returns>
        public static IJalsaLiaDoCmdResponse DoCmd(this ExternalAnchor anchor,
                                                                                            string command,
                                                                                            IJalsaLiaDoCmdParameter parameter,
                                                                                            IJalsaLiaDoCmdRequest request)
        {
            // A missing parameter object is replaced so the anchor key can always be attached.
            if (parameter == null)
            {
                parameter = new DoCmdParameter();
            }
            // Writes into the caller's own parameter object and overwrites any anc-key already set
            // there.
            parameter.Items["anc-key"] = anchor.ParamKey;
            // AppId and ServiceName choose where the router sends the command. The request may be
            // null.
            return DoCmdRouter.Instance.DoCmdResuest(anchor.AppId, anchor.ServiceName, command, parameter, request);
        }

        #endregion

        #region 拡張メソッド（コマンド用）

        /// <summary>DoCmdボディから送信されたExternalAnchorを取得する</summary>
        /// <param name="accessData">DoCmdデータ</param>
        /// <returns>アンカー情報</returns>
        public static ExternalAnchor GetExternalAnchorBody(this IJalsaLiaDoCmdData accessData)
        {
            // Any exception while wrapping the body is swallowed and returned as null, so callers
            // must check for null rather than catch.
            try
            {
                return new ExternalAnchor(accessData.GetXmlBody());
            }
            catch { }
            return null;
        }

        /// <summary>DoCmdボディへExternalAnchorを設定する</summary>
        /// <param name="accessData">DoCmdデータ</param>
        /// <param name="anchor">アンカー情報</param>
        public static void SetExternalAnchorBody(this IJalsaLiaDoCmdData accessData, ExternalAnchor anchor)
        {
            // Stores the anchor's XmlContent element itself as the body. A null anchor throws
            // NullReferenceException here, and the same holds for every Set helper below.
            accessData.SetXmlBody(anchor.XmlContent);
        }

        /// <summary>DoCmdボディから送信されたExternalAnchorListを取得する</summary>
        /// <param name="accessData">DoCmdデータ</param>
        /// <returns>アンカー情報リスト</returns>
        public static ExternalAnchorList GetExternalAnchorListBody(this IJalsaLiaDoCmdData accessData)
        {
            // ElementAccessor rejects a root not named anchorList with ArgumentException, and a
            // null body throws on its Name. Both cases end here as null.
            try
            {
                return new ExternalAnchorList(accessData.GetXmlBody());
            }
            catch { }
            return null;
        }

        /// <summary>DoCmdボディへExternalAnchorListを設定する</summary>
        /// <param name="accessData">DoCmdデータ</param>
        /// <param name="anchorList">アンカー情報リスト</param>
        public static void SetExternalAnchorListBody(this IJalsaLiaDoCmdData accessData, ExternalAnchorList anchorList)
        {
            accessData.SetXmlBody(anchorList.XmlContent);
        }

        /// <summary>DoCmdボディから送信されたCommonDataAccessorを取得します</summary>
        /// <param name="accessData">DoCmdデータ</param>
        /// <returns>共通形式データアクセサ</returns>
        public static CommonDataAccessor GetCommonDataBody(this IJalsaLiaDoCmdData accessData)
        {
            try
            {
                return new CommonDataAccessor(accessData.GetXmlBody());
            }
            catch { }
            return null;
        }

        /// <summary>DoCmdボディへCommonDataAccessorを設定する</summary>
        /// <param name="accessData">DoCmdデータ</param>
        /// <param name="accessor">共通形式データアクセサ</param>
        public static void SetCommonDataBody(this IJalsaLiaDoCmdData accessData, CommonDataAccessor accessor)
        {
            accessData.SetXmlBody(accessor.XmlContent);
        }

        /// <summary>DoCmdボディから送信されたAnchorStatusAccessorを取得する</summary>
        /// <param name="accessData">DoCmdデータ</param>
        /// <returns>アンカー状態アクセサ</returns>
        public static XmlAccessor.DoCmd.AnchorStatusAccessor GetAnchorStatusBody(this IJalsaLiaDoCmdData accessData)
        {
            try
            {
                // AnchorStatusAccessor requires the root to be named anchorStatusResult. Any other
                // root, or a null body, throws and comes back as null.
                return new AnchorStatusAccessor(accessData.GetXmlBody());
            }
            catch { }
            return null;
        }

        /// <summary>DoCmdボディへAnchorStatusAccessorを設定する</summary>
        /// <param name="accessData">DoCmdデータ</param>
        /// <param name="accessor">アンカー状態アクセサ</param>
        public static void SetAnchorStatusBody(this IJalsaLiaDoCmdData accessData, AnchorStatusAccessor accessor)
        {
            accessData.SetXmlBody(accessor.XmlContent);
        }




        /// <summary>DoCmdボディから送信されたBooleanStatusAccessorを取得する</summary>
        /// <param name="accessData">DoCmdデータ</param>
        /// <returns>真偽状態アクセサ</returns>
        public static XmlAccessor.DoCmd.BooleanStatusAccessor GetBooleanStatusBody(this IJalsaLiaDoCmdData accessData)
        {
            try
            {
                // Returns null instead of throwing when the body cannot be wrapped as a
                // BooleanStatusAccessor.
                return new BooleanStatusAccessor(accessData.GetXmlBody());
            }
            catch { }
            return null;
        }

        /// <summary>DoCmdボディへBooleanStatusAccessorを設定する</summary>
        /// <param name="accessData">DoCmdデータ</param>
        /// <param name="accessor">真偽状態アクセサ</param>
        public static void SetBooleanStatusBody(this IJalsaLiaDoCmdData accessData, BooleanStatusAccessor accessor)
        {
            accessData.SetXmlBody(accessor.XmlContent);
        }


        #endregion



    }
}
