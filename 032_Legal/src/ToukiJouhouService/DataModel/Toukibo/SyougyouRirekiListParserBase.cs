using System.Text.RegularExpressions;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    // 商号又は名称及び本店に関する事項
    // 役員に関する事項
    // 目的に関する事項
    // 支配人の氏名に関する事項
    // 株 式 会 社 の 発 行 す る 株 式 の 総 数 
    // 発行済株式の総数 並びに種類及び数に関する事項
    // 資 本 金 の 額
    // 支配人の選任及び解任に関する事項
    // 登記記録に関する事項
    // 株式の譲渡制限に関する規定
    // 監査役の監査の範囲を会計に関するものに限定する旨の規定
    // 株主名簿管理人に関する事項
    // 組織変更に関する事項
    // 取締役会設置会社に関する事項
    // 監査役設置会社に関する事項　
    // 会計監査人設置会社に関する事項
    // 取締役の氏名
    // 代表取締役
    // 取締役の職務の執行に関する事項
    // 監査役の氏名
    // 監査役の職務の執行に関する事項
    // 後見人の氏名
    // 後見監督人の氏名
    // 会計監査人の氏名
    // 記録日

    // merging
    // 資本金の額 or 出資の総口数
    // 登記記録に関する事項 or 登記記録
    // 役員に関する事項 or 役員となる方 or 職務の執行に関する事項
    // 株主名簿管理人に関する事項 or 株主名簿管理人又は投票管理者に関する事項

    // 合併，資本減少などの解消事項
    /// <summary>
    /// 商号又は名称及び本店に関する事項、役員に関する事項の解析。
    /// </summary>
    internal class SyougyouRirekiListParserBase : TkbRegionParser
    {
        /// <summary>
        /// A content row is one ruled line whose item cell and content cell are separated by a
        /// single vertical bar, for example a line of the form ┃name│text┃.
        /// </summary>
        private const string content_ptn = @"┃(?<item>[^│]+)│(?<content>.+)┃";
        /// <summary>
        /// A delimiter row carries the item cell followed by a horizontal rule; it closes the entry
        /// above it.
        /// </summary>
        private const string delim_ptn_touki = @"┃(?<item>[^│]+)├─.*┨";
        protected TkbSyougyouToukibo Toukibo { get; set; }
        public string ItemName { get; set; }

        public SyougyouRirekiListParserBase(AnalyzerBase analyzer, TkbSyougyouToukibo toukibo, string itemName)
            : base(analyzer)
        {
            Toukibo = toukibo;
            ItemName = itemName;
        }

        /// <summary>
        /// Consumes consecutive content and delimiter rows and stops at the first line that matches
        /// neither. That line is left as the current line for the caller to parse.
        /// </summary>
        public override void Parse()
        {
            bool running = true;
            while (running)
            {
                running = true;

                // 連続する行では、商号又は名称及び本店
                Match mc = Reader.CurrentLine.RegexMatch(content_ptn);
                // matching itemName part and content part
                if (mc.Success)
                {
                    OnMatchContent(mc.Groups["item"], mc.Groups["content"]);
                }
                else
                {
                    // matching the delimeter line
                    mc = Reader.CurrentLine.RegexMatch(delim_ptn_touki);
                    if (mc.Success)
                    {
                        OnDelimTouki(mc.Groups["item"]);
                    }
                    else
                    {
                        running = false;
                    }
                }

                // The reader only advances after a recognised line, so the stopping line is never
                // skipped.
                if (running)
                {
                    if (Reader.HasMoreLines())
                    {
                        Reader.MoveNextLine();
                    }
                    else
                    {
                        running = false;
                    }
                }
            }

            // OnFinish runs exactly once, after the loop, so subclasses can flush an entry that
            // had no closing delimiter.
            OnFinish();
        }

        protected virtual void OnMatchContent(Group item, Group content)
        {
        }

        protected virtual void OnDelimTouki(Group item)
        {
        }

        protected virtual void OnFinish()
        {
        }
    }
}
