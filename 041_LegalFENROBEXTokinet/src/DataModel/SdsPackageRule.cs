/*
 * Builds the package check rule set for an application form from a pkg_rule.xml file and runs it.
 * Open loads the file, maps each known child element name to a rule class, lets that rule read its
 * own element, and refuses a second rule with the same tag name. Typed properties and
 * GetRuleByTagName look rules up by tag name. Check runs every loaded rule against one context and
 * collects one result per rule, in file order.
 */
using System;
using System.Collections.Generic;
using Legal.FENROBEX.Tokinet.DataModel.Rule;
using System.Xml.Linq;
using JalsaLia.Util.Logging;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// SdsPackageRule クラスは、様式ルールをパッケージ用チェックルールに変換する。
    /// </summary>
    public class SdsPackageRule : ISdsPackageRule
    {
        #region 静的メンバ

        static ILog Log = Logger.GetLog(typeof(SdsPackageRule));

        /// <summary>
        /// 指定されたパスのファイルを読み込み、SdsPackageRule オブジェクトを取得する。
        /// </summary>
        /// <param name="fpath"></param>
        /// <returns></returns>
        public static SdsPackageRule Open(string fpath)
        {
            SdsPackageRule instance = new SdsPackageRule();
            instance.Load(fpath);
            return instance;
        }
        #endregion

        /// <summary>
        /// Rules in the order their elements appear in the file. AddPkgRule keeps their tag names
        /// unique, ignoring case.
        /// </summary>
        List<PkgRuleItemBase> _ruleItems = new List<PkgRuleItemBase>();

        /// <summary>
        /// Private, so instances come only from Open, which always runs Load first.
        /// </summary>
        private SdsPackageRule()
        {
        }

        /// <summary>
        /// 指定されたパスのファイルから Tokinet 申請パッケージ用ルール定義(pkg_rule.xml) を読み込む。
        /// </summary>
        /// <param name="fpath"></param>
        private void Load(string fpath)
        {
            XElement topel = XElement.Load(fpath);

            // Only direct children of the root are read. Each element name chooses the rule class
            // and is matched exactly, including case.
            foreach (var el in topel.Elements())
            {
                PkgRuleItemBase item = null;
                switch (el.Name.LocalName)
                {
                    case "SizeCheck":
                        item = new PkgRuleSizeCheck();
                        break;
                    case "AnnexCheck":
                        item = new PkgRuleAnnexCheck();
                        break;
                    case "AnnexMarkCheck":
                        item = new PkgRuleAnnexMarkCheck();
                        break;
                    case "SignatureCheck":
                        item = new PkgRuleSignatureCheck();
                        break;
                    case "CharCheck":
                        item = new PkgRuleCharCheck();
                        break;
                    case "SiteCheck":
                        item = new PkgRuleSiteCheck();
                        break;
                    case "PaymentFlag":
                        item = new PkgRulePaymentFlag();
                        break;
                    case "PackageChain":
                        item = new PkgRulePackageChain();
                        break;
                    case "Correct":
                        item = new PkgRuleCorrect();
                        break;
                    case "Withdraw":
                        item = new PkgRuleWithdraw();
                        break;
                    case "Acquire":
                        item = new PkgRuleAcquire();
                        break;
                    case "Represent":
                        item = new PkgRuleRepresent();
                        break;
                    case "WebMene":
                        item = new PkgRuleWebMene();
                        break;
                    case "DownloadYoshiki":
                        item = new PkgRuleDownloadYoshiki();
                        break;
                }

                //ルールを実際に読み込む
                if (item != null)
                {
                    // The item reads its element before AddPkgRule, so the duplicate test sees the
                    // tag name as it stands after reading.
                    item.SetXElementValues(el);
                    this.AddPkgRule(item);
                }
                else
                {
                    // An unknown element is logged as Fatal but does not stop loading. The
                    // remaining elements are still read, and the rule set simply has no entry for
                    // that tag.
                    string ms = string.Format("未サポートのチェックルールタグ({0})を検出しました", el.Name.LocalName);
                    Log.Write(LogSeverity.Fatal, ms);
                }
            }
        }

        /// <summary>
        /// 指定されたチェックルールを、チェックルール一覧に追加する。
        /// </summary>
        /// <param name="rule"></param>
        private void AddPkgRule(PkgRuleItemBase rule)
        {
            PkgRuleItemBase s = this.FindRuleByTagName(rule.TagName);
            if (s != null)
            {
                // A duplicate stops Load with an exception, so Open fails as a whole and no partly
                // loaded rule set is returned.
                throw new Exception(rule.TagName + "が重複しています");
            }
            this._ruleItems.Add(rule);
        }

        /// <summary>
        /// 指定されたタグ名を持つ、パッケージチェックルールを取得する。存在しない場合は null 。
        /// </summary>
        /// <param name="tagName"></param>
        /// <returns></returns>
        private PkgRuleItemBase FindRuleByTagName(string tagName)
        {
            foreach (PkgRuleItemBase item in this._ruleItems)
            {
                // Case-insensitive, so a lookup for "sizecheck" finds the SizeCheck rule. With no
                // match the result is null.
                if (item.TagName.Equals(tagName, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The properties that cast with as return null both when the tag was not loaded and when
        /// the rule found does not implement the requested interface.
        /// </summary>
        public IPkgRuleSizeCheck SizeCheck
        {
            get
            {
                return this.FindRuleByTagName("SizeCheck") as IPkgRuleSizeCheck;
            }
        }

        public IPkgRulePaymentFlag PaymentFlag
        {
            get
            {
                return this.FindRuleByTagName("PaymentFlag") as IPkgRulePaymentFlag;
            }
        }

        public IPkgRuleItem Correct
        {
            get
            {
                return this.FindRuleByTagName("Correct");
            }
        }

        public IPkgRuleWithdraw Withdraw
        {
            get
            {
                return this.FindRuleByTagName("Withdraw") as IPkgRuleWithdraw;
            }
        }

        public IPkgRulePackageChain PackageChain
        {
            get
            {
                return this.FindRuleByTagName("PackageChain") as IPkgRulePackageChain;
            }
        }

        /// <summary>
        /// 指定されたタグ名を持つパッケージチェックルールを取得する。存在しない場合は null。
        /// </summary>
        /// <param name="tagName"></param>
        /// <returns></returns>
        public IPkgRuleItem GetRuleByTagName(string tagName)
        {
            return this.FindRuleByTagName(tagName);
        }

        /// <summary>
        /// パッケージ作成チェックを実行する。
        /// </summary>
        /// <param name="ctx"></param>
        public void Check(IPkgCheckCtx ctx)
        {
            // A null context is refused before any rule runs.
            if (ctx == null) throw new ArgumentNullException("ctx");

            //内部ルールすべてに対してチェックをかける
            foreach (var r in _ruleItems)
            {
                try
                {
                    // An exception from one rule becomes a PkgCheckFault result under that rule's
                    // tag, so the remaining rules still run. With no rules loaded, nothing is
                    // added to ctx.
                    ctx.AddItemResult(r.CheckItem(ctx));
                }
                catch (Exception e)
                {
                    ctx.AddItemResult(new PkgCheckFault(r.TagName, e));
                }
            }
        }
    }
}
