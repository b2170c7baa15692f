/*
 * Stores three last-confirmed timestamps (processing status, important news, Legal news) in a
 * small XML file at a fixed local cache path. Load fills the properties from that file when it
 * exists, and Save rewrites the file from the current values. The layout is a MiharibanCache root
 * holding a Confirm element with Syorijokyo, FenrobexNews and LegalNews children.
 */
using System;
using System.IO;
using System.Xml.Linq;
using JalsaLia.Util.IO;

namespace Legal.Tokinet.Model.Mihariban
{
    /// <summary>
    /// データ用モデル：見張り番キャッシュ
    /// </summary>
    public class MiharibanCache
    {
        #region プロパティ
        /// <summary>
        /// 処理状況の最終確認日
        /// </summary>
        public DateTime SyorijokyoKakuninbi { get; set; }
        /// <summary>
        /// 重要お知らせの最終確認日
        /// </summary>
        public DateTime FenrobexNewsKakuninbi { get; set; }
        /// <summary>
        /// Legalニュースの最終確認日
        /// </summary>
        public DateTime LegalNewsKakuninbi { get; set; }
        #endregion

        #region キャッシュ読込・書込
        /// <summary>
        /// キャッシュから前回の読込情報を展開する。
        /// </summary>
        public void Load()
        {
            string filepath = Legal.G2Bridge.G2ENV.G2ConnectionPath.MiharibanLocalCacheFilePath;
            // Without a file every property keeps default(DateTime), that is DateTime.MinValue, so
            // any later source date counts as unconfirmed.
            if (File.Exists(filepath))
            {
                using (StreamReader sr = new StreamReader(filepath))
                {
                    LoadFromTextReader(sr);
                }
            }
        }
        /// <summary>
        /// キャッシュに情報を書き込む
        /// </summary>
        public void Save()
        {
            string filepath = Legal.G2Bridge.G2ENV.G2ConnectionPath.MiharibanLocalCacheFilePath;
            using (TextWriter output = new StreamWriter(IOUtils.GetOutputStream(filepath)))
            {
                SaveToTextWriter(output);
            }
        }
        /// <summary>
        /// 前回情報の読込
        /// </summary>
        /// <param name="textreader">ストリームリーダー</param>
        private void LoadFromTextReader(TextReader textreader)
        {
            try
            {
                XDocument loadedata = XDocument.Load(textreader);
                if (loadedata.Root == null)
                    return;
                XElement confirmElement = loadedata.Root.Element("Confirm");
                // Values are parsed in order and any exception is swallowed, so a bad FenrobexNews
                // value leaves Syorijokyo already assigned and the other two unchanged; a missing
                // Confirm element fails on the first line and changes nothing.
                this.SyorijokyoKakuninbi = DateTime.Parse(confirmElement.Element("Syorijokyo").Value);
                this.FenrobexNewsKakuninbi = DateTime.Parse(confirmElement.Element("FenrobexNews").Value);
                this.LegalNewsKakuninbi = DateTime.Parse(confirmElement.Element("LegalNews").Value);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 今回情報の書込
        /// </summary>
        /// <param name="outputWriter">ストリームライター</param>
        private void SaveToTextWriter(TextWriter outputWriter)
        {
            // LinqToXml writes a DateTime in xsd:dateTime round-trip form, which DateTime.Parse in
            // LoadFromTextReader reads back.
            XElement root = new XElement("MiharibanCache",
                new XElement("Confirm",
                    new XElement("Syorijokyo", this.SyorijokyoKakuninbi),
                    new XElement("FenrobexNews", this.FenrobexNewsKakuninbi),
                    new XElement("LegalNews", this.LegalNewsKakuninbi)));
            root.Save(outputWriter);
        }
        #endregion


    }
}
