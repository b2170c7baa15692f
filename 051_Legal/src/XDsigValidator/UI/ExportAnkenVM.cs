/*
 * Wraps one received case for the list and opens its validation window. ShowValidResult builds the
 * validator from the case's index.rdf on first use and keeps it, so later calls show the same
 * results. VetifyResult and ValidResult report 未検証 until then and are re-announced after each
 * window closes so the list refreshes.
 */
using System;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using JalsaLia.UI.Core.Util;
using Legal.Tokinet.Exchanger;
using System.Windows;

namespace Legal.XDsigValidator.UI
{
    internal class ExportAnkenVM : VMBase
    {
        private ValidatorVM _validator;

        public ExportAnkenVM(ExportAnken anken)
        {
            this.Anken = anken;
        }

        public ExportAnken Anken { get; private set; }

        public string VetifyResult
        {
            get
            {
                if (this._validator == null)
                    return "未検証";

                var sb = new StringBuilder(this._validator.ResultAll);
                return sb.ToString();
            }
        }

        public string ValidResult
        {
            get
            {
                if (this._validator == null)
                    return "未検証";

                // Items are checked only when they are visible; otherwise the case counts as 有効.
                if (this._validator.ItemsVisibility == Visibility.Visible)
                {
                    foreach (var item in this._validator.Items)
                    {
                        // The first deciding item wins: 未検証 returns 未検証, and any text other than
                        // 有効 returns the invalid message, so item order matters when both occur.
                        var validcd = item.ValidityCheckResult;
                        if ("未検証".Equals(validcd))
                            return "未検証";
                        if (!"有効".Equals(validcd))
                            return "有効ではない証明書が存在します";
                    }
                }
                return "有効";
            }
        }

        public void ShowValidResult(Window owner, string userId, string password)
        {
            if (this._validator == null)
            {
                var valCtx = new ValidatorCtx(userId, password);
                valCtx.PrintFooter = true;
                // The case name is printed as the footer.
                valCtx.Footer = this.Anken.AnkenMei;
                valCtx.Owner = owner;

                // The validator is kept in the field, so a second opening shows the same results
                // without validating again.
                this._validator = valCtx.CreateValidator(System.IO.Path.Combine(this.Anken.ShinseiFolder, "index.rdf"), null);
            }

            var window = new XDSigValidatorMainWindow();
            window.DataContext = this._validator;
            window.Owner = owner;

            window.ShowDialog();

            // プロパティ変更のみ通知
            OnPropertyChanged(nameof(VetifyResult));
            OnPropertyChanged(nameof(ValidResult));
        }
    }
}
