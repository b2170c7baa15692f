/*
 * Chooses the converter that builds application data for a folder by matching the folder's
 * TetsuzukiID against prefixes with case-insensitive comparison. CreateShinseiConverter serves
 * first-time applications, and CreateHoseiConverter serves correction applications, which also
 * take the initial application's folder. Both reject a null folder or an empty ID, test prefixes
 * in a fixed order, return the first match and throw NotSupportedException when nothing matches.
 * Callers get the result as IG2ShinseishoDataConverter, so they need not know the concrete class.
 */
using System;

using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.Util.Logging;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    /// <summary>
    /// 申請書作成クラスを生成するファクトリクラス
    /// </summary>
    public static class G2ShinseishoDataConverterFactory
    {
        #region フィールド
        /// <summary>
        /// ロガー
        /// </summary>
        private static ILog Log = Logger.GetLog(typeof(G2ShinseishoDataConverterFactory));
        #endregion

#region メソッド
        /// <summary>
        /// 申請書データ作成クラスを生成する
        /// </summary>
        /// <param name="shinseiFolder"></param>
        /// <param name="tkrDataFilePath"></param>
        /// <returns></returns>
        public static IG2ShinseishoDataConverter CreateShinseiConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
        {
            // Checked before TetsuzukiID is read, so a null folder gives an ArgumentNullException
            // rather than a NullReferenceException.
            if (shinseiFolder == null)
            {// シリアライズ対象のXMLドキュメントがない場合
                throw new ArgumentNullException("shinseiFolderが設定されていません");
            }
            string tetsuzukiId = shinseiFolder.TetsuzukiID;
            if (string.IsNullOrEmpty(tetsuzukiId))
            {// 手続IDが空の場合
                throw new ArgumentException("TetsuzukiIDが特定できませんでした");
            }

            // The outer branch splits on the first four characters; an HM05 or HM06 ID that
            // matches none of its inner prefixes leaves the chain and reaches the
            // NotSupportedException at the end without trying the HM07 to HM12 checks.
            if (tetsuzukiId.StartsWith("HM05", StringComparison.OrdinalIgnoreCase))
            {// 不動産登記の場合
                // Matching ignores case, so "hm0500012" is handled here too. This seven-character
                // prefix shares no IDs with the other HM05 prefixes below, so its position in the
                // chain does not change the outcome.
                if (tetsuzukiId.StartsWith("HM05000", StringComparison.OrdinalIgnoreCase))
                {// 全部事項HM05000形式
                    return new FudosanZenbuJikoConverter(shinseiFolder, tkrDataFilePath);
                }
                if (tetsuzukiId.StartsWith("HM05012", StringComparison.OrdinalIgnoreCase) ||
                    tetsuzukiId.StartsWith("HM05022", StringComparison.OrdinalIgnoreCase))
                {// 権利HM05012・HM05022形式
                    return new KenriFudosanShinseishoConverter(shinseiFolder, tkrDataFilePath);
                }
                if (tetsuzukiId.StartsWith("HM05011", StringComparison.OrdinalIgnoreCase) || 
                    tetsuzukiId.StartsWith("HM05021", StringComparison.OrdinalIgnoreCase))
                {// 表題HM05011・HM05021形式
                    return new FudosanShinseishoConverter(shinseiFolder, tkrDataFilePath);
                }
                // A six-character prefix covers the whole family, e.g. "HM0503" matches HM05031
                // and HM05039 alike.
                if (tetsuzukiId.StartsWith("HM0503", StringComparison.OrdinalIgnoreCase))
                {// HM0503すべて
                    return new FudosanMoshideshoConverter(shinseiFolder, tkrDataFilePath);
                }
                if (tetsuzukiId.StartsWith("HM0504", StringComparison.OrdinalIgnoreCase))
                {// HM0504すべて
                    return new FudosanToiawaseshoConverter(shinseiFolder, tkrDataFilePath);
                }
                if (tetsuzukiId.StartsWith("HM0505", StringComparison.OrdinalIgnoreCase))
                {// HM0505すべて
                    return new FudosanTorisageshoConverter(shinseiFolder, tkrDataFilePath);
                }
                if (tetsuzukiId.StartsWith("HM0507", StringComparison.OrdinalIgnoreCase))
                {// HM0507すべて
                    return new FudosanToshikiDLConverter(shinseiFolder, tkrDataFilePath);
                }
            }
            else if (tetsuzukiId.StartsWith("HM06", StringComparison.OrdinalIgnoreCase))
            {// 商業登記の場合
                if (tetsuzukiId.StartsWith("HM06000", StringComparison.OrdinalIgnoreCase))
                {// 全部事項HM06000形式
                    return new ShogyoZenbuJikoConverter(shinseiFolder, tkrDataFilePath);
                }
                if (tetsuzukiId.StartsWith("HM0601", StringComparison.OrdinalIgnoreCase) ||
                    tetsuzukiId.StartsWith("HM0602", StringComparison.OrdinalIgnoreCase))
                {// HM0601・HM0602すべて
                    return new ShogyoShinseishoConverter(shinseiFolder, tkrDataFilePath);
                }
                if (tetsuzukiId.StartsWith("HM0605", StringComparison.OrdinalIgnoreCase))
                {// 商業 取下げ
                    return new ShogyoTorisageConverter(shinseiFolder, tkrDataFilePath);
                }
            }
            else
            {// 供託・後見の場合
                // Every ID that starts with neither HM05 nor HM06 lands in this branch; HM08 and
                // HM12 both map to SaiDouShinseishoConverter.
                if (tetsuzukiId.StartsWith("HM09", StringComparison.OrdinalIgnoreCase))
                {// 供託
                    return new KyoutakuShinseishoConverter(shinseiFolder, tkrDataFilePath);
                }

                if (tetsuzukiId.StartsWith("HM07", StringComparison.OrdinalIgnoreCase))
                {// 後見
                    return new SKoukenShinseishoConverter(shinseiFolder, tkrDataFilePath);
                }
                if (tetsuzukiId.StartsWith("HM10", StringComparison.OrdinalIgnoreCase))
                {// HM10すべて
                    return new KoshoShinseishoConverter(shinseiFolder, tkrDataFilePath);
                }
                if (tetsuzukiId.StartsWith("HM08", StringComparison.OrdinalIgnoreCase))
                {// HM08すべて
                    return new SaiDouShinseishoConverter(shinseiFolder, tkrDataFilePath);
                }
                
                if (tetsuzukiId.StartsWith("HM12", StringComparison.OrdinalIgnoreCase))
                {// HM12すべて
                    return new SaiDouShinseishoConverter(shinseiFolder, tkrDataFilePath);
                }
            }

            // Reached both for unknown families and for HM05 or HM06 IDs outside the listed
            // prefixes, e.g. one starting "HM0506".
            throw new NotSupportedException(string.Format("手続ID({0})のデータ変換はサポートしていません", tetsuzukiId));
        }

        /// <summary>
        /// 補正申請書データ作成クラスを生成する
        /// </summary>
        /// <param name="shinseiFolder"></param>
        /// <param name="shokaiShinseiFolder"></param>
        /// <param name="tkrDataFilePath"></param>
        /// <returns></returns>
        public static IG2ShinseishoDataConverter CreateHoseiConverter(SdsShinseiFolder shinseiFolder, SdsShinseiFolder shokaiShinseiFolder, string tkrDataFilePath)
        {
            if (shinseiFolder == null)
            {// シリアライズ対象のXMLドキュメントがない場合
                throw new ArgumentNullException("shinseiFolderが設定されていません");
            }
            string tetsuzukiId = shinseiFolder.TetsuzukiID;
            if (string.IsNullOrEmpty(tetsuzukiId))
            {// 手続IDが空の場合
                throw new ArgumentException("TetsuzukiIDが特定できませんでした");
            }
            // A correction must use the same procedure as the initial application; the IDs are
            // compared whole and case-insensitively, so "HM0502100" matches "hm0502100" but not
            // "HM0502200".
            if (!tetsuzukiId.Equals(shokaiShinseiFolder.TetsuzukiID, StringComparison.OrdinalIgnoreCase))
            {// 初回申請フォルダとシリアライズ対象のXMLドキュメントの手続IDが一致しない場合
                throw new ArgumentException("初回申請の手続きと異なる手続で補正申請を作成することはできません");
            }
            // Only these four real estate prefixes get a correction converter; other HM05 IDs such
            // as HM05000 or HM0503 fall through to NotSupportedException. Example: "HM0502100"
            // gives FudosanShinseishoConverter from CreateShinseiConverter but
            // FudousanHoseiConverter here.
            if (tetsuzukiId.StartsWith("HM05011", StringComparison.OrdinalIgnoreCase) ||
                tetsuzukiId.StartsWith("HM05012", StringComparison.OrdinalIgnoreCase) ||
                tetsuzukiId.StartsWith("HM05021", StringComparison.OrdinalIgnoreCase) ||
                tetsuzukiId.StartsWith("HM05022", StringComparison.OrdinalIgnoreCase))
            {// 不動産 補正 
                return new FudousanHoseiConverter(shinseiFolder, shokaiShinseiFolder, tkrDataFilePath);
            }
            if (tetsuzukiId.StartsWith("HM0601", StringComparison.OrdinalIgnoreCase) || tetsuzukiId.StartsWith("HM0602", StringComparison.OrdinalIgnoreCase))
            {// 商業 補正 
                return new ShogyoHoseiConverter(shinseiFolder, shokaiShinseiFolder, tkrDataFilePath);
            }
            // For HM09 and HM07 the first-time converter is returned and the initial folder is not
            // passed on, so nothing is taken from the initial application.
            if (tetsuzukiId.StartsWith("HM09", StringComparison.OrdinalIgnoreCase))
            {// 供託 補正 補正は未対応
                 return new KyoutakuShinseishoConverter(shinseiFolder, tkrDataFilePath);
            }
            if (tetsuzukiId.StartsWith("HM07", StringComparison.OrdinalIgnoreCase))
            {// 後見
                return new SKoukenShinseishoConverter(shinseiFolder, tkrDataFilePath);
            }
            throw new NotSupportedException(string.Format("手続ID({0})の補正データ変換はサポートしていません", tetsuzukiId));
        }
#endregion
    }

}
