/*
 * Holds the list of allowed attachment file extensions read from the rule element, and uses it to
 * fail a package that carries a directly attached file with any other extension. SetXElementValues
 * fills the list. IsValidExtension matches one extension against it, and DoCheckItem runs that
 * match over the context's submit items, stopping at the first mismatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    /// <summary>
    /// 申請かんたんシステム申請書添付電子ファイルの拡張子制限情報。
    /// </summary>
    public class PkgRuleAnnexMarkCheck : PkgRuleItemBase
    {
        /// <summary>
        /// Extension strings taken from each li child, in document order. The list starts empty and
        /// SetXElementValues appends to it.
        /// </summary>
        private List<string> _exts = new List<string>();

        public override void SetXElementValues(XElement src)
        {
            base.SetXElementValues(src);

            //拡張子リスト
            foreach (var x1 in src.Elements("li"))
            {
                _exts.Add(x1.Value);
            }
        }

        /// <summary>
        /// 拡張子の配列を返す。
        /// </summary>
        /// <returns></returns>
        public string[] GetExts()
        {
            return _exts.ToArray();
        }

        /// <summary>
        /// 指定された拡張子を持つファイルが添付できるかを取得する。添付できる場合は true、添付できない場合は false。
        /// </summary>
        /// <param name="ext"></param>
        /// <returns></returns>
        public bool IsValidExtension(string ext)
        {
            if (string.IsNullOrEmpty(ext)) return false;

            // Only one leading dot is removed, so ".pdf" and "pdf" both become "pdf". A configured
            // entry "PDF" then matches, because the comparison ignores case.
            if (ext.StartsWith("."))
                ext = ext.Substring(1);

            foreach (string s in _exts)
            {
                if (s.Equals(ext, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        protected override IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx)
        {
            PkgCheckItemResultBase result = new PkgCheckItemResultBase(this.TagName);
            result.ResultStatus = PkgCheckItemResultStatus.Success;
            if (!this.CheckOn)
            {
                result.ResultStatus = PkgCheckItemResultStatus.NoCheck;
                return result;
            }

            //パッケージに不適切な添付ファイルが含まれていたら、チェックエラー
            foreach (var item in ctx.SubmitItems)
            {
                // Offline-document attachments are skipped, so only files placed directly under
                // the attachment folder are judged by extension. A file with no extension yields
                // an empty string and fails.
                if (item.IsAttachment && item.Shubetsu != SdsSubmitItemShubetsu.AttachmentOffdoc)
                {
                    //添付フォルダ配下のファイル（直接添付）を拡張子で検証する。
                    string ext = System.IO.Path.GetExtension(item.RelPath);
                    if (!this.IsValidExtension(ext))
                    {
                        result.ResultStatus = PkgCheckItemResultStatus.Fail;
                        try
                        {
                            result.Message = string.Format("利用できない添付ファイル拡張子（{0}）を含んでいます", ext);
                        }//no care
                        catch
                        {
                        }
                        break;
                    }
                }
            }
            return result;
        }
    }
}
