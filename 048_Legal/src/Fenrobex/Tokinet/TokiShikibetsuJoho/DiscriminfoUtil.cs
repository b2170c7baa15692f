/*
 * Gets analyzed barcode data either from a scan dialog or from an image file, using a view model
 * for each task. Each method builds a fresh view model, so no state is kept between calls.
 */
using System.Windows;
using Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.Scan;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    /// <summary>
    /// 登記識別情報に関するメソッド群
    /// </summary>
    public static class DiscriminfoUtil
    {
        /// <summary>
        /// QRコードをスキャンして、解析結果を返す
        /// </summary>
        /// <param name="owner">キャンセル時下層への操作ガード対象にするWindow</param>
        /// <returns>キャンセル時はNULL。成功時は解析結果オブジェクト</returns>
        public static AnalyzedDiscriminfo ScanQRCode(Window owner)
        {
            var vm = new QRCodeScanVM();
            var dialog = vm.CreateQRCodeScanDialog();
            // The dialog gets an owner only when one is passed.
            if (owner != null)
            {
                dialog.Owner = owner;
            }
            var dr = dialog.ShowDialog();
            // ShowDialog returns a nullable bool. Only true returns data, while false or null
            // returns null.
            if (dr != null && dr == true)
            {
                return vm.AnalyzedData;
            }
            return null;
        }

        /// <summary>
        /// QRコードをスキャンして、解析結果を返す
        /// </summary>
        /// <param name="owner">キャンセル時下層への操作ガード対象にするWindow</param>
        /// <returns>キャンセル時はNULL。成功時は解析結果オブジェクト（表示順に並んでいます）</returns>
        public static AnalyzedDiscriminfo[] ScanQRList(Window owner)
        {
            var vm = new QRListScanVM();
            var dialog = vm.CreateQRListScanDialog();
            if (owner != null)
            {
                dialog.Owner = owner;
            }
            var dr = dialog.ShowDialog();
            if (dr != null && dr == true)
            {
                return vm.GetAnalyzedList();
            }
            return null;

        }

        /// <summary>
        /// イメージよりQRコードを解析して取得する
        /// </summary>
        /// <param name="imageFile">取り込むイメージファイルのパス（PDF可）</param>
        /// <returns>解析データ。失敗時はnull</returns>
        public static AnalyzedDiscriminfo ScanQRCodeFormImage(string imageFile)
        {
            var vm = new QRCodeScanVM();
            // The scan command runs with the file path, and then the barcode it left in
            // ScanedBarcode is analyzed.
            vm.ScanImageCmd.Execute(imageFile);
            return vm.AnalyzeBarcode(vm.ScanedBarcode, false);
        }
    }
}
