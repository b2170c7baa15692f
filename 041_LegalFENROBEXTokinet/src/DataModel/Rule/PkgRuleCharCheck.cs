/*
 * Fails the package when the application XML text or any attachment file name contains characters
 * that CharCheckUtil rejects, and names the offending characters in the message.
 */
namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    /// <summary>
    /// 利用できない文字情報を保持するクラス。
    /// </summary>
    public class PkgRuleCharCheck : PkgRuleItemBase
    {
        protected override IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx)
        {
            var result = new PkgCheckItemResultBase(this.TagName);
            result.ResultStatus = PkgCheckItemResultStatus.Success;
            // With the check switched off, the rule reports NoCheck and reads neither the
            // procedure info nor any file.
            if (!this.CheckOn)
            {
                result.ResultStatus = PkgCheckItemResultStatus.NoCheck;
                return result;
            }
            
            //登記の場合は、文字制限を緩くするため
            var tet = DaihyoTetsuzukiInfo.Get(ctx.ShinseiFolder.TetsuzukiID);
            // Registration procedures (ShinseiGyomuKubun.Fudosan) get a looser character rule, so the same
            // text can pass for one procedure and fail for another.
            bool isTokyo = (tet.GyomuKubun == ShinseiGyomuKubun.Fudosan);

            // The whole text content of the application document element is checked in one call,
            // before any file name. A failure here returns at once without looking at attachments.
            CharCheckResult cr = CharCheckUtil.CheckShinseishoXml(ctx.ShinseiFolder.Shinseisho.Document.DocumentElement.InnerText,isTokyo);
            if (!cr.IsOk)
            {
                //申請書ＸＭＬの文字が適切でない場合は、これ以上チェックしない。
                result.ResultStatus = PkgCheckItemResultStatus.Fail;
                try
                {
                    result.Message = string.Format("利用できない文字（{0}）を含んでいます", cr.GetErrorCharsString());
                }
                catch { }
                return result; //この時点でエラーが返される
            }

            foreach (var item in ctx.SubmitItems)
            {
                // Unlike the extension rule, this loop does not skip offline-document attachments.
                // Each attachment's relative path is checked, and the loop stops at the first
                // rejected name.
                if (item.IsAttachment)
                {
                    //添付ファイルである場合
                    cr = CharCheckUtil.CheckTempuFileName(item.RelPath, isTokyo);
                    if (!cr.IsOk)
                    {
                        result.ResultStatus = PkgCheckItemResultStatus.Fail;
                        try
                        {
                            result.Message = string.Format("添付ファイル名に利用できない文字（{0}）を含んでいます", cr.GetErrorCharsString());
                        }
                        catch { }
                        break;
                    }
                }
            }
            return result;
        }
    }
}
