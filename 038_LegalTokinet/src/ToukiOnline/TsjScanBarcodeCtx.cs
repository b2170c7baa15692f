/*
 * Scans QR codes with DiscriminfoUtil and passes the outcome to TsjScanBarcodeSesstion, which
 * writes it to the file named by SessionFileName, so that property must be set before Run. Run
 * takes the multi-code scan when runType is "multi" in any letter case, and the single scan
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Legal.Tokinet.ToukiOnline;
using Legal.Fenrobex.Tokinet.TokiShikibetsuJoho;

namespace Legal.Tokinet.ToukiOnline
{
    public class TsjScanBarcodeCtx
    {
        public TsjScanBarcodeCtx()
        {
            // ExitCode starts at -1; Run itself does not change it.
            this.ExitCode = -1;
        }
        /// <summary>
        /// 悶恷
        /// </summary>
        /// <returns>
        /// CTXからセッションファイルの指定
        /// </returns>
        public string SessionFileName { get; set; }
        /// <summary>
        /// 悶恷
        /// </summary>
        public int ExitCode { get; set; }
        public void Run(string runType)
        {
            TsjScanBarcodeSesstion tsjSesstion = new TsjScanBarcodeSesstion();
            tsjSesstion.SessionFileName = this.SessionFileName;
            if (runType.Equals("multi", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    AnalyzedDiscriminfo[] results = DiscriminfoUtil.ScanQRList((Window)null);
                    if (results != null && results.Count() > 0)
                    {
                        // A non-empty result is saved with status 0, and the return skips the
                        // failure write below.
                        tsjSesstion.SaveSessionFile(0, results);
                        return;
                    }
                }
                catch { }

            }
            else
            {
                try
                {
                    List<AnalyzedDiscriminfo> infos = new List<AnalyzedDiscriminfo>();
                    AnalyzedDiscriminfo info = DiscriminfoUtil.ScanQRCode((Window)null);
                    if (info != null)
                    {
                        infos.Add(info);
                        tsjSesstion.SaveSessionFile(0, infos.ToArray());
                        return;
                    }
                }
                catch { }
            }

            // Reached when the scan returns nothing or throws: writes status -1 with an empty
            // collection.
            tsjSesstion.SaveSessionFile(-1/*status*/, new List<AnalyzedDiscriminfo>().ToArray());
        }
    }
}
