/*
 * Represents one dataset of a case's official documents and exposes its name, type and PDF files.
 * It verifies the documents' signatures online and stores the result in the case trace. It also
 * builds the merge data and HTML page that report that result. Verify needs the trace to record
 * retrieved documents, and GetKenshouDataSet reads whatever result the trace holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.WSClient;
using Legal.FENROBEX.Tokinet.WSClient.Extension;
using Legal.Tokinet.Anken.Kobunsho.Kenshou;

namespace Legal.Tokinet.Anken.Kobunsho
{
    /// <summary>
    /// 公文書1件（案件の公文書展開フォルダ直下のデータセット1つ）
    /// </summary>
    public class KobunshoVM : VMBase
    {
        private KobunshoDataSetDirectory _directory;
        private ShinseiAnkenTrace _trace;
        private List<KobunshoFileVM> _files;

        public KobunshoVM(AnkenRequest request, KobunshoDataSetDirectory directory, ShinseiAnkenTrace trace)
        {
            this.Anken = request;
            this._directory = directory;
            this._trace = trace;
            // The PDF list is fixed when the object is built; files added to the folder later are
            // not shown.
            this._files = directory.PdfFiles.Select(f => new KobunshoFileVM(f)).ToList();
        }

        public AnkenRequest Anken { get; private set; }

        /// <summary>
        /// 公文書選択画面で表示するか（印刷欄を出さない）
        /// </summary>
        public bool IsSentakuView { get; set; }

        /// <summary>
        /// 公文書の名前（例：閉鎖登記簿謄本）
        /// </summary>
        public string Name
        {
            get { return _directory.Name; }
        }

        /// <summary>
        /// 公文書の種別（例：HeisaTorokubo）
        /// </summary>
        public string TypeString
        {
            get { return _directory.Type; }
        }

        /// <summary>
        /// データセットのフォルダ名
        /// </summary>
        public string DirectoryName
        {
            get { return _directory.DirectoryName; }
        }

        /// <summary>
        /// 公文書PDF
        /// </summary>
        public List<KobunshoFileVM> Files
        {
            get { return _files; }
        }

        /// <summary>
        /// 公文書を取得した記録があり、電子署名の検証結果がまだ無いか
        /// </summary>
        public bool NeedsVerify
        {
            // False when the trace has no record of retrieved documents, so Verify, which writes
            // into that record, is only asked for when the record exists.
            get { return _trace.Kobunsho != null && _trace.Kobunsho.VerifyResult == null; }
        }

        /// <summary>
        /// 案件の公文書の電子署名と署名者証明書を検証し、結果を申請案件トレースに保存する。
        /// </summary>
        public void Verify(string password)
        {
            // A server type with no matching endpoint falls back to FenrobexHonbanSite.
            WsTokinetEndPoint endPoint = WsTokinetEndPoint.FindByServerType(this.Anken.ServerType) ?? WsTokinetEndPoint.FenrobexHonbanSite;
            using (TokinetSession session = TokinetSession.Create(endPoint, this.Anken.UserID, password))
            {
                // The whole expanded archive of the case is verified, not only this dataset. The
                // session is disposed before the trace is saved, and a thrown error skips the
                // save.
                _trace.Kobunsho.VerifyResult = new KobunshoTokinetVerifier().VerifyKobunsho(session, KobunshoArchive.Open(_trace.KobunshoExpandDirFullPath));
            }
            _trace.Save();
        }

        /// <summary>
        /// 電子署名検証結果の差し込みデータ：奥書の差し込みデータに、受付・公文書・検証結果を加えたもの。
        /// </summary>
        public Dictionary<string, string> GetKenshouDataSet(KenshouTemplate template)
        {
            // The data set returned by OkugakiDataSet gets the entries below written into it and
            // is what this method returns.
            Dictionary<string, string> data = this.Anken.OkugakiDataSet;
            data["文書名"] = this.Name;
            data["公文書の種類"] = this.Name;
            data["登記の目的"] = this.Anken.AnkenMei;
            ShinseiAnkenShoriJokyoShokai jokyo = _trace.GetLastJokyo();
            data["受付年月日"] = StringUtility.HankakuToZenkaku(DateTimeUtility.GetWarekiDateString(jokyo == null ? null : jokyo.UketsukeNengappi));
            data["受付番号"] = (_trace.JuryoJoho == null) ? string.Empty : string.Join("、", _trace.JuryoJoho.GetUketsukeBangosString());
            data["検証者"] = template.Kensyosya;

            KobunshoVerifyResult result = (_trace.Kobunsho == null) ? null : _trace.Kobunsho.VerifyResult;
            // Result entries are set to empty first, so their template placeholders resolve to
            // empty text when no verification was stored.
            data["署名検証日時"] = string.Empty;
            data["署名検証結果"] = string.Empty;
            data["証明書検証結果"] = string.Empty;
            if (result != null)
            {
                // このデータセットのXMLの結果（ファイル名は展開フォルダからの相対パス）
                List<KobunshoSignatureVerifyResult> signs = (result.SignatureVerifyResults ?? new KobunshoSignatureVerifyResultCollection())
                    .Where(r => r.FileName != null && r.FileName.Split('\\', '/')[0] == this.DirectoryName).ToList();
                // A result counts for this dataset only when the first segment of its relative
                // file name is this folder; for example Data01\sig.xml belongs to Data01. Valid
                // needs at least one such result with every signature verified, so having none
                // gives invalid.
                data["署名検証結果"] = (signs.Count > 0 && signs.All(r => r.VerifyAllSignature == true)) ? "有効" : "無効";

                DateTime? verifyDate = _trace.Kobunsho.ActionDate;
                string certs = string.Empty;
                foreach (TokinetCertVerifyResult cert in result.CertVerifyResults ?? new TokinetCertVerifyResultCollection())
                {
                    // The date starts as the trace's action date and each certificate with a
                    // verify date replaces it, so the last dated certificate wins.
                    verifyDate = cert.VerifyDate ?? verifyDate;
                    // Each certificate adds a three-line block plus a blank line; the pre-wrap
                    // block in GetKenshouHtml keeps these breaks.
                    certs += "電子証明書　" + cert.SubjectAltName + "\r\n"
                        + "検証日時　" + DateTimeUtility.GetWarekiDateTimeString(cert.VerifyDate) + "\r\n"
                        + "検証結果　" + WsCertVerifyResultCode.GetJpString(cert.VerifyResult) + "\r\n\r\n";
                }
                data["署名検証日時"] = DateTimeUtility.GetWarekiDateTimeString(verifyDate);
                data["証明書検証結果"] = certs;
            }
            return data;
        }

        /// <summary>
        /// 印刷する電子署名検証結果のHTML（表題と、差し込み済みの本文）
        /// </summary>
        public string GetKenshouHtml(KenshouTemplate template)
        {
            string text = template.GetText(GetKenshouDataSet(template));
            // Title and merged text are HTML-encoded so template text prints as written; pre with
            // pre-wrap keeps line breaks while wrapping long lines.
            return "<html><body>"
                + "<h1 style=\"text-align: center; font-size:" + template.TitleSize.ToString() + "pt; font-family:'" + this.Anken.FontName + "';\">" + WebUtility.HtmlEncode(template.Title) + "</h1>"
                + "<pre style=\"white-space: pre-wrap; font-size:" + template.ContentSize.ToString() + "pt; font-family:'" + this.Anken.FontName + "';\">" + WebUtility.HtmlEncode(text) + "</pre>"
                + "</body></html>";
        }
    }
}
