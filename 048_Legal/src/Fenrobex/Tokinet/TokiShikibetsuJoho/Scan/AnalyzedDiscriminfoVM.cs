/*
 * Wraps one AnalyzedDiscriminfo for display in the scan list, turns its numeric receipt pattern
 * into a label, and builds a one-line receipt string from that label. It also masks the identifier
 * for display, while BaseTokiShikibetsuJoho keeps the raw value that the collection uses for
 * duplicate checks. Available lets the entry be left out of GetResult without removing it.
 */
using System;
using JalsaLia.UI.Core.Util;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.Scan
{
    /// <summary>
    /// QRListScanVM用ビューモデル
    /// </summary>
    internal class AnalyzedDiscriminfoVM : VMBase
    {
        public AnalyzedDiscriminfoVM(AnalyzedDiscriminfo info)
        {
            this._info = info;
        }

        //外部プロパティ

        public AnalyzedDiscriminfo GetAnalyzedDiscriminfo()
        {
            // Returns the same instance that was passed to the constructor, not a copy.
            return this._info;
        }

        /// <summary>
        /// Starts true, so every added entry is included in GetResult until it is cleared; the
        /// setter raises no property change.
        /// </summary>
        private bool _available = true;
        public bool Available
        {
            get { return this._available; }
            set
            {
                _available = value;
            }
        }


        AnalyzedDiscriminfo _info;

        #region プロパティ

        /// <summary>不動産番号</summary>
        public string FudosanBango
        {
            get
            {
                return this._info.FudosanBango;
            }
        }

        /// <summary>
        /// 謄本区分文字列
        /// </summary>
        public string YoshiKubunJP
        {
            get { return this._info.YoshiKubunJP; }
        }

        /// <summary>
        /// 受付文言
        /// </summary>
        public string UketsukeLineString
        {
            get
            {
                String lineString = string.Empty;

                // Pattern 1 joins UketsukeNengappiJP, the literal 受付, UketsukeBangoJP and
                // DojuniFugoJP. Patterns 2 and 3 join JuniBangoJP and DojuniFugoJP. The 不明 label
                // of any other pattern leaves the string empty.
                switch (this.UketsukeJohoPattern)
                {
                    case "受付番号":
                        lineString = UketsukeNengappiJP + "受付" + UketsukeBangoJP + DojuniFugoJP;
                        break;
                    case "順位番号":
                        lineString = JuniBangoJP + DojuniFugoJP;
                        break;
                    default:
                        break;
                }

                return lineString;
            }
        }

        /// <summary>
        /// 受付情報のパターン
        /// </summary>
        public string UketsukeJohoPattern
        {
            get
            {
                // Fallback label for any pattern other than 1, 2 or 3, for example 0 or 4.
                string retstr = "不明";
                switch (this._info.UketsukeJohoPattern)
                {
                    case 1:
                        return "受付番号";
                    case 2:
                    case 3:
                        return "順位番号";
                    default:
                        break;
                }
                return retstr;
            }
        }

        /// <summary>
        /// 受付年月日
        /// </summary>
        private string UketsukeNengappiJP
        {
            get { return this._info.UketsukeNengappiJP; }
        }

        /// <summary>
        /// 受付番号
        /// </summary>
        private string UketsukeBangoJP
        {
            get { return this._info.UketsukeBangoJP; }
        }

        /// <summary>
        /// 順位番号
        /// </summary>
        private string JuniBangoJP
        {
            get { return this._info.JuniBangoJP; }
        }

        /// <summary>
        /// 同順位符号
        /// </summary>
        private string DojuniFugoJP
        {
            get { return this._info.DojuniFugoJP; }
        }

        /// <summary>
        /// 登記情報
        /// </summary>
        public string BaseTokiShikibetsuJoho
        {
            get
            {
                return this._info.TokiShikibetsuJoho;
            }
        }

        /// <summary>
        /// 表示用登記情報
        /// </summary>
        public string TokiShikibetsuJoho
        {
            get
            {
                string joho = this._info.TokiShikibetsuJoho;
                // A 12-character value keeps only its last three characters, so "ABCDEFGHIJKL"
                // becomes "***-***-***-JKL"; a value of any other length is shown unchanged.
                if (joho.Length == 12)
                {
                    return "***-***-***-" + joho.Substring(9);
                }
                return joho;
            }
        }
        #endregion
    }
}
