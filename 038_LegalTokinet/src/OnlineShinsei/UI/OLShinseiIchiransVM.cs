/*
 * Holds the three list view models, one each for Otsugou, Kyoutaku and SKouken, each built with a
 * reference back to this object and its list type, together with the context and the owning
 * window. The constructor restores each list's MisoushinOnly filter from the user profile.
 * DoOpeningAction passes a pending startup action to the matching list's CallHoseiTorisageEdit and
 * reports which list type it targets.
 */
using System;
using System.Windows;
using System.Xml.Linq;
using Legal.Tokinet.OnlineShinsei.Shinsei;

namespace Legal.Tokinet.OnlineShinsei.UI
{
    /// <summary>
    /// オンライン申請一覧画面の各一覧データを保持するデータソース
    /// </summary>
    public class OLShinseiIchiransVM
    {
        public OLShinseiIchiransVM(OLShinseiIchiranCtx ctx, Window window)
        {
            this.Ctx = ctx;
            this.Window = window;
            this.OtsugouData = new OLShinseiIchiranVM(this, OLShinseiType.Otsugou);
            this.KyoutakuData = new OLShinseiIchiranVM(this, OLShinseiType.Kyoutaku);
            this.SKoukenData = new OLShinseiIchiranVM(this, OLShinseiType.SKouken);
            // A missing profile element throws and ends the whole block, so the lists after it in
            // this order are not restored.
            try
            {
                XDocument xdoc = ctx.GetUserProf();

                //申請一覧「表示設定」
                bool visible;
                // A value that does not parse as a bool restores true.
                this.OtsugouData.MisoushinOnly = bool.TryParse(xdoc.Root.Element("OtsugouInfo").Element("Filter").Attribute("MisoushinOnly").Value, out visible) ? visible : true;
                this.KyoutakuData.MisoushinOnly = bool.TryParse(xdoc.Root.Element("KyoutakuInfo").Element("Filter").Attribute("MisoushinOnly").Value, out visible) ? visible : true;
                this.SKoukenData.MisoushinOnly = bool.TryParse(xdoc.Root.Element("SKoukenInfo").Element("Filter").Attribute("MisoushinOnly").Value, out visible) ? visible : true;
            }
            catch 
            {
            }
        }

        public OLShinseiIchiranCtx Ctx { get; private set; }

        // Windowオブジェクト参照
        public Window Window { get; private set; }

        /// <summary>
        /// 乙号一覧 Grid用データ
        /// </summary>
        public OLShinseiIchiranVM OtsugouData { get; private set; }

        /// <summary>
        /// 供託一覧 Grid用データ
        /// </summary>
        public OLShinseiIchiranVM KyoutakuData { get; private set; }

        /// <summary>
        /// SKouken一覧 Grid用データ
        /// </summary>
        public OLShinseiIchiranVM SKoukenData { get; private set; }

        /// <summary>
        /// Returns Unknown once the action is already marked done; otherwise returns ExecType, even
        /// when missing fields mean nothing was dispatched.
        /// </summary>
        public OLShinseiType DoOpeningAction()
        {
            if (!this.Ctx.OAction.Done)
            {
                this.Ctx.OAction.CheckDoneFlag();
                // Dispatch needs ActionType, ID and a ToutokuBi other than DateTime.MinValue.
                if (!string.IsNullOrEmpty(this.Ctx.OAction.ActionType)
                    && !string.IsNullOrEmpty(this.Ctx.OAction.ID)
                    && this.Ctx.OAction.ToutokuBi != DateTime.MinValue
                    )
                {
                    switch (this.Ctx.OAction.ExecType)
                    {
                        case OLShinseiType.Otsugou:
                            this.OtsugouData.CallHoseiTorisageEdit(this.Ctx.OAction);
                            break;
                        case OLShinseiType.Kyoutaku:
                            this.KyoutakuData.CallHoseiTorisageEdit(this.Ctx.OAction);
                            break;
                        case OLShinseiType.SKouken:
                            this.SKoukenData.CallHoseiTorisageEdit(this.Ctx.OAction);
                            break;
                        default:
                            break;
                    }
                }
                return this.Ctx.OAction.ExecType;
            }
            return OLShinseiType.Unknown;
        }
    }
}
