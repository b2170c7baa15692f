/*
 * Keeps one property's data in a box folder. The property record is read from Bukken.xml on first
 * use and cached; a sectional property also reads Ittou.xml. After the base class saves TJBox.xml,
 * the record is written to BukkenWriteIn.xml. An imported full-record register is parsed from
 * HTML, analyzed, and merged into the cached record, unless another full-record material is dated
 * on a later day.
 */
using System;

using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.DataModel.Toukibo;

using Legal.ToukiJouhouBox.Bukken.TJSImport;

using System.IO;
using JalsaLia.Util;

namespace Legal.ToukiJouhouBox.Bukken
{
    /// <summary>不動産物件の処理クラス</summary>
    public class BukkenBox : ToukiJouhouBox
    {
        /// <summary>物件ファイル名</summary>
        private const String FN_BukkenXml = "Bukken.xml";
        /// <summary>一括登記細目ファイル名</summary>
        private const String FN_IttouXml = "Ittou.xml";
        /// <summary>物件情報ファイル名</summary>
        private const String FN_BukkenWriteInXml = "BukkenWriteIn.xml";

        public override ToukiJouhouBoxType BoxType
        {
            get { return ToukiJouhouBoxType.BukkenBox; }
        }

        /// <summary>
        /// Cache behind BukkenData. It stays null until the first read, and SaveBukkenData writes
        /// nothing while it is null.
        /// </summary>
        private TkrBukkenData _bknData;
        public TkrBukkenData BukkenData
        {
            get
            {
                // The cache is set only after every load step succeeds, so a missing file throws
                // on each read rather than leaving a half-loaded record.
                if (_bknData == null)
                {
                    // とりあえず物件ファイルは必要（基本物件情報を参照できません）
                    String bukkenFP = Path.Combine(this.RootDirectry, FN_BukkenXml);
                    if (!File.Exists(bukkenFP))
                    {
                        throw new FileNotFoundException(String.Format("{0}が存在しません", bukkenFP));
                    }

                    TkrBukkenData bknData = new TkrBukkenData();
                    bknData.LoadBukkenXml(bukkenFP);
                    // Only a sectional (Kubun) property needs Ittou.xml; every other type loads
                    // from Bukken.xml alone.
                    if (bknData.BukkenTypeId == TkrBukkenTypeId.Kubun)
                    {
                        // 区分物件の場合は細目ファイルをロードする
                        String ittouFP = Path.Combine(this.RootDirectry, FN_IttouXml);
                        if (!File.Exists(ittouFP))
                        {
                            throw new FileNotFoundException(String.Format("{0}が存在しません", ittouFP));
                        }
                        bknData.LoadIttouXml(ittouFP);
                    }
                    _bknData = bknData;
                }
                return _bknData;
            }
        }

        protected override void OnSaved()
        {
            SaveBukkenData();
        }

        public void SaveBukkenData()
        {
            if (_bknData != null)
            {
                // Output goes to BukkenWriteIn.xml, not back to Bukken.xml, so the loaded source
                // file is left as it was read.
                String bukkenFP = Path.Combine(this.RootDirectry, FN_BukkenWriteInXml);
                _bknData.SaveWriteInFile(bukkenFP);

            }
        }

        protected override void OnImportedTJSDataAction(ToukiJouhouMaterial tjsMaterial)
        {
            ToukiJouhouData tjsData = new ToukiJouhouData();
            tjsData.ParseHtmlDocument(tjsMaterial.GetMainAttachment().GetFullPath());

            TkbAnalyzer analyzer = new TkbAnalyzer();
            TkbToukibo tkb = analyzer.Analyze(tjsData);

            // A register that is not a real-estate register throws here. The base
            // ImportTJSDataAction catches that exception and removes the material it just
            // imported.
            TkbFudousanToukibo fdTkb = tkb as TkbFudousanToukibo;
            if (fdTkb == null)
            {
                throw new Exception("不動産登記簿データではありません");
            }

            if (!String.IsNullOrEmpty(tjsData.CurrentYMDHMS))
            {
                // The document's own timestamp replaces the material's Created time. An empty or
                // unparsable timestamp skips the whole date check, and the import goes ahead.
                DateTime? tjsDateTime = DateTimeUtility.GetDateTimeFromSimpleDateTimeString(tjsData.CurrentYMDHMS);
                if (tjsDateTime.HasValue)
                {
                    tjsMaterial.Created = tjsDateTime.Value;

                    // Converting to a date-only string and back drops the time of day, so the
                    // comparison below is by calendar day.
                    DateTime? nDateTime = DateTimeUtility.GetDateTimeFromSimpleDateString(DateTimeUtility.GetSimpleDateString(tjsMaterial.Created));

                    if (nDateTime.HasValue)
                    {
                        foreach (ToukiJouhouMaterial mc in Materials)
                        {
                            if (mc.ContentType == "TJS/Zenbujikou")
                            {
                                DateTime? cnDateTime = DateTimeUtility.GetDateTimeFromSimpleDateString(DateTimeUtility.GetSimpleDateString(mc.Created));
                                // Only strictly later days stop the import. Data issued on day D
                                // is skipped if any full-record material is dated D+1, but
                                // imported when the latest is also D. This early return leaves the
                                // material in the collection, because only a thrown exception
                                // makes the base class remove it.
                                if (cnDateTime.HasValue && cnDateTime.Value > nDateTime.Value)
                                {
                                    //納品した取込んだ日以降に取込まれている全部事項がある場合は取込まない。
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            //登記簿を物件情報へ取込み
            TkrBukkenData bukkenData = this.BukkenData;

            // Reading BukkenData above loads the record from disk if needed, so a missing
            // Bukken.xml aborts before the importer runs. The importer merges the register into
            // that cached record, which is written out on the next Save.
            TkrBukkenTJSImporter importer = new TkrBukkenTJSImporter();
            importer.BukkenData = bukkenData;
            importer.Toukibo = fdTkb;
            importer.DoImport();
        }
    }
}
