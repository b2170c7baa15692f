/*
 * Wraps an archive folder that has already been expanded. Static helpers save the downloaded ZIP
 * bytes and expand them. Open checks the folder and lists its immediate subfolders as data sets,
 * once. VerifySignature scans every XML file beneath the folder, records one result per signed
 * file and gathers the signer certificates. Because the data set list is taken when the archive is
 * opened, folders added later do not appear in KobunshoInformations.
 */
using System;
using System.IO;
using System.Xml;
using JalsaLia.Util.Zip;
using Legal.Security.Crypto;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// 展開済みの公文書(Kobunsho.zip)。展開フォルダ直下のフォルダ1つが公文書データセット1件。
    /// </summary>
    public class KobunshoArchive
    {
        private string _expandDir;

        private KobunshoArchive(string expandDir)
        {
            _expandDir = expandDir;
            this.KobunshoInformations = GetKobunshoDataSetCollection(expandDir);
        }

        /// <summary>
        /// 公文書の展開フォルダ
        /// </summary>
        public string ExpandDirectory
        {
            get { return _expandDir; }
        }

        /// <summary>
        /// 公文書データセットの一覧
        /// </summary>
        public KobunshoDataSetInfoCollection KobunshoInformations { get; private set; }

        /// <summary>
        /// 展開済みの公文書フォルダを開く。フォルダが無ければ DirectoryNotFoundException。
        /// </summary>
        public static KobunshoArchive Open(string expandDir)
        {
            // A null or empty path and a missing folder both throw, so an instance always refers
            // to a folder that existed when it was opened.
            if (string.IsNullOrEmpty(expandDir) || !Directory.Exists(expandDir))
            {
                throw new DirectoryNotFoundException(expandDir);
            }
            return new KobunshoArchive(expandDir);
        }

        /// <summary>
        /// 公文書ZIPのデータを保存する。
        /// </summary>
        public static void SaveKobunshoZip(string zipFullPath, byte[] zipData)
        {
            string dir = Path.GetDirectoryName(zipFullPath);
            // A bare file name has no directory part, so nothing is created and the file is
            // written relative to the current directory; an existing file is overwritten.
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(zipFullPath, zipData);
        }

        /// <summary>
        /// 公文書ZIP(エントリ名はCP932)を指定フォルダに展開する。
        /// </summary>
        public static void ExpandKobunshoZip(string zipFullPath, string expandDir)
        {
            ZipUtil.ExtractZipAll(zipFullPath, expandDir);
        }

        /// <summary>
        /// 展開フォルダ直下のフォルダをデータセットとして名前順に返す。展開フォルダが無ければ空。
        /// </summary>
        public static KobunshoDataSetInfoCollection GetKobunshoDataSetCollection(string expandDir)
        {
            KobunshoDataSetInfoCollection result = new KobunshoDataSetInfoCollection();
            if (string.IsNullOrEmpty(expandDir) || !Directory.Exists(expandDir))
            {
                return result;
            }
            string[] dirs = Directory.GetDirectories(expandDir);
            // An ordinal sort keeps the order independent of culture and of the order the file
            // system returns folders in.
            Array.Sort(dirs, StringComparer.Ordinal);
            foreach (string d in dirs)
            {
                result.Add(KobunshoDataSetInfo.CreateFromDirectory(d));
            }
            return result;
        }

        /// <summary>
        /// 展開フォルダ内の XML 署名を持つ XML ファイルすべての署名を検証し、署名者の証明書を集める。
        /// </summary>
        public VerifySignatureResult VerifySignature()
        {
            VerifySignatureResult result = new VerifySignatureResult();
            // Searches all subfolders; the ordinal sort makes the results come out in a stable
            // order.
            string[] files = Directory.GetFiles(_expandDir, "*.xml", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
            {
                LXDSigDocument doc = new LXDSigDocument();
                try
                {
                    doc.Load(f);
                }
                catch (XmlException)
                {
                    // Files that are not well-formed XML are skipped and get no result entry.
                    continue;
                }
                LXDSigElementValidator[] sigs = doc.GetSignatures();
                // Unsigned XML files are skipped too, which guarantees that sigs[0] exists below.
                if (sigs.Length < 1) continue;

                KobunshoSignatureVerifyResult r = new KobunshoSignatureVerifyResult();
                // Makes the path relative: with _expandDir C:\k and file C:\k\A\x.xml, the
                // substring is \A\x.xml and trimming gives A\x.xml.
                r.FileName = f.Substring(_expandDir.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                LXDSigSignatureVerifyResult vr = doc.VerifyAll();
                r.VerifyAllSignature = vr.VerifyAllSignatureOnly();
                r.SignatureCount = sigs.Length;
                r.FirstSignatureMethod = sigs[0].SignatureMethod;
                result.VerifySignatureResults.Add(r);

                foreach (LXDSigElementValidator v in sigs)
                {
                    var cert = v.GetSignerCert();
                    if (cert != null)
                    {
                        // The set is created only when the first certificate is found, so it stays
                        // null when no signer certificate is available.
                        if (result.SignerCerts == null) result.SignerCerts = new LX509CertSet();
                        result.SignerCerts.AddCert(cert);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 署名検証の結果。署名者証明書が1つも無ければ SignerCerts は null。
        /// </summary>
        public class VerifySignatureResult
        {
            public VerifySignatureResult()
            {
                this.VerifySignatureResults = new KobunshoSignatureVerifyResultCollection();
            }

            public KobunshoSignatureVerifyResultCollection VerifySignatureResults { get; private set; }

            public LX509CertSet SignerCerts { get; internal set; }
        }
    }
}
