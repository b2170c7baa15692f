/*
 * Builds one fixed character-information reply from files in a resource folder and returns it from
 * both lookup operations of the character-set service. CreateDummyInfos reads search.xml, takes
 * the record-count field from its result node, and turns each infos/info child into a
 * characterInfo whose image bytes come from a file named in that XML. Each public operation first
 * calls OnRevicedMsg with its own name, then wraps the helper's result in its response type, and
 * rethrows any failure through MakeFaultException. The XML and image files are read again on every
 * call, so edits to them take effect on the next request.
 */
using Legal.FENROBEX.Tokinet.WSDLProxy;
using JalsaLia.Util.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Legal.FENROBEX.Tokinet.TestServer.WServer
{
    /// <summary>
    /// 文字セット管理モジュールのサービス実装クラス
    /// </summary>
    public class CharsetManagerServiceImpl : ServiceImplBase, CharsetManager
    {
        /// <summary>
        /// ダミー応答のリソースを格納したフォルダ
        /// </summary>
        private static string resource_path = @"C:\Legal\LTokinetServer\Resource\Charset";

        /// <summary>
        /// ダミー応答を作成する
        /// </summary>
        /// <returns></returns>
        private characterInfos CreateDummyInfos()
        {
            // The reply is filled in two parts: the record count from the result node, then an
            // array built from a list.
            characterInfos res = new characterInfos();
            List<characterInfo> repInfoList = new List<characterInfo>();

            LXDomDocument doc = new LXDomDocument();
            // A missing or malformed search.xml throws here, and the calling operation turns that
            // into a fault.
            doc.Load(Path.Combine(resource_path, "search.xml"));
            // Everything below is read relative to this one result node; its
            // unlimitedRecordCountField must hold integer text, because int.Parse throws on
            // anything else.
            XmlNode node = doc.Document.SelectSingleNode("/getCharacterInfos/result");

            // 「取得結果の最大件数」を設定
            res.unlimitedRecordCount
                = int.Parse(node.GetXPathStringValue("unlimitedRecordCountField"));

            // Each infos/info element becomes one characterInfo, in document order; with no such
            // elements the reply carries an empty array, not null.
            XmlNodeList infos = node.SelectNodes("infos/info");
            foreach (XmlNode _info in infos)
            {
                // 検索結果情報の属性情報
                characterInfo repInfo = new characterInfo();
                // The image element holds a file name relative to the resource folder, and the
                // whole file is read as the raw image bytes; a missing file aborts the entire
                // reply.
                repInfo.image = File.ReadAllBytes(Path.Combine(resource_path, _info.GetXPathStringValue("image")));
                repInfo.kakusus = _info.GetXPathStringValue("kakusus");
                repInfo.kosekiCode = _info.GetXPathStringValue("kosekiCode");
                repInfo.morohashiCode = _info.GetXPathStringValue("morohashiCode");
                repInfo.repRadicalCodes = _info.GetXPathStringValue("repRadicalCodes");
                repInfo.yomisForSearch = _info.GetXPathStringValue("yomisForSearch");

                repInfoList.Add(repInfo);
            }
            res.characterInfos1 = repInfoList.ToArray();
            return res;
        }

        /// <summary>
        /// 読みから漢字情報を検索する
        /// </summary>
        /// <param name="request">読みから漢字情報を検索する要求</param>
        /// <returns>読みから漢字情報を検索する応答</returns>
        public getCharacterInfosByYomiResponse getCharacterInfosByYomi(getCharacterInfosByYomiRequest request)
        {
            try
            {
                OnRevicedMsg("getCharacterInfosByYomi");
                // Built by the same helper as getCharacterInfosByCode, so both operations answer
                // with identical data.
                getCharacterInfosByYomiResponse response = new getCharacterInfosByYomiResponse(CreateDummyInfos());
                return response;
            }
            catch (Exception ex)
            {
                // Any failure, including file and parse errors from CreateDummyInfos, leaves this
                // method as the exception that MakeFaultException returns.
                throw MakeFaultException(ex);
            }
        }

        /// <summary>
        /// 漢字コードから外字情報を検索する
        /// </summary>
        /// <param name="request">漢字コードから外字情報を検索する要求</param>
        /// <returns>漢字コードから外字情報を検索する応答</returns>
        public getCharacterInfosByCodeResponse getCharacterInfosByCode(getCharacterInfosByCodeRequest request)
        {
            try
            {
                OnRevicedMsg("getCharacterInfosByCode");
                // Shares CreateDummyInfos with getCharacterInfosByYomi.
                getCharacterInfosByCodeResponse response = new getCharacterInfosByCodeResponse(CreateDummyInfos());
                return response;
            }
            catch (Exception ex)
            {
                throw MakeFaultException(ex);
            }
        }
    }
}
