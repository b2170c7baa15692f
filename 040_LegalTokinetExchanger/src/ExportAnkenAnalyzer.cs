/*
 * Asks the user for an exported application file, imports it through ImportRequestCtx, and turns
 * each imported item into an ExportAnken collected in an AnalyzedResult.
 */
using Legal.Tokinet.Exchanger.DataModel;
using Legal.Tokinet.Exchanger.DataModel.Exchange;

namespace Legal.Tokinet.Exchanger
{
    public class ExportAnkenAnalyzer
    {
        /// <summary>
        /// 外部申請インポートファイルを解析
        /// </summary>
        /// <returns></returns>
        public static AnalyzedResult Analyze(string workDir)
        {
            ImportRequestCtx imp = new ImportRequestCtx();
            imp.WorkDir = workDir;
            imp.Run("出力された申請情報を指定して下さい");
            // A null importer means the file dialog was cancelled, so no result is built.
            if (imp.Importer == null)
            {
                return null;
            }

            AnalyzedResult rst = new AnalyzedResult();
            foreach (var itm in imp.Importer.Ctx.GetImportAnkenItems())
            {
                ExportAnken anken = new ExportAnken();
                anken.ShinseiFolder = itm.ShinseiFolderPath;
                anken.AnkenMei = itm.Kemmei;
                int shomei;
                // A count that cannot be parsed becomes 0; for example "3" gives 3, while "" or
                // "x" give 0.
                if (!int.TryParse(itm.ShomeiSuu, out shomei))
                {
                    shomei = 0;
                }
                anken.ShomeiSuu = shomei;
                rst.AnkenList.Add(anken);
            }
            return rst;
        }
    }
}
