/*
 * Decides which register layout a text uses by testing its first lines against header patterns,
 * then runs the analyzer for that layout and returns what it built. Analyze calls GetFormat first,
 * so text that matches no pattern raises an exception before any analyzer exists. The chosen
 * AnalyzerBase subclass receives the TkbFormat in its constructor, and its result is read only
 * after its Analyze call has returned.
 */
using System;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    public class TkbAnalyzer
    {
        public TkbAnalyzer()
        {
        }

        public TkbToukibo Analyze (ToukiJouhouData tjData)
        {
            if (tjData == null) {
                throw new ArgumentNullException("toukiJouhouData");
            }

            TkbFormat format = this.GetFormat(tjData);
            AnalyzerBase analyzer = null;

            // Each analyzer class serves two format IDs, old and new layout, and learns which one
            // it handles from the format object it receives; all three commercial IDs share
            // SyougyouAnalyzer.
            switch (format.FormatID) {
                case TkbFormatID.TochiF1:
                case TkbFormatID.TochiF2:
                    analyzer = new TochiAnalyzer(format);
                    break;
                case TkbFormatID.TatemonoF1:
                case TkbFormatID.TatemonoF2:
                    analyzer = new TatemonoAnalyzer(format);
                    break;
                case TkbFormatID.KubunF1:
                case TkbFormatID.KubunF2:
                    analyzer = new KubunAnalyzer (format);
                    break;
                case TkbFormatID.Kaisya:
                case TkbFormatID.Houjin:
                case TkbFormatID.Kumiai:
                    analyzer = new SyougyouAnalyzer (format);
                    break;
                default:
                    throw new Exception("フォーマットに対応するアナライザがありません");
            }

            analyzer.Analyze(tjData);
            return analyzer.GetToukibo();
        }

        public TkbFormat GetFormat (ToukiJouhouData tjData)
        {
            if(tjData == null) {
                throw new ArgumentNullException("tjData");
            }

            TkbTextReader reader = new TkbTextReader(tjData.Text);
            int i = 0;

            // Only the first 18 lines are examined. The tests run in a fixed order, so a line that
            // matches several patterns is assigned the format tested first, with land headers
            // checked before building, unit and commercial ones.
            while(i < 18 && reader.HasMoreLines()) {
                // 土地1
                if (reader.CurrentLine.IsRegexMatch (TochiAnalyzer.TOCHI_F1_MPTN)) {
                    return TkbFormat.TochiF1;
                }

                // 土地2
                if (reader.CurrentLine.IsRegexMatch (TochiAnalyzer.TOCHI_F2_MPTN)) {
                    return TkbFormat.TochiF2;
                }

                // 建物1
                if(reader.CurrentLine.IsRegexMatch ("┃(?<title>.*表.*題.*部.*.*主.*建.*物.*表.*示.*)│調製(?<chousei>.*)│所在図番号│(?<chizu>.*)┃")) {
                    return TkbFormat.TatemonoF1;
                }

                // 建物2
                if (reader.CurrentLine.IsRegexMatch ("┃(?<title>.*表.*題.*部.*主.*建.*物.*表.*示.*)│調製│(?<chousei>.*)│不動産番号│(?<fbangou>.*)┃")) {
                    return TkbFormat.TatemonoF2;
                }

                // 区分1、2
                if (reader.CurrentLine.IsRegexMatch ("┃.*専有部分.*家屋番号.*│(?<kaoku>.*)┃")) {
                    // The header line's length separates the two unit layouts: an 80-character
                    // line gives KubunF1, a 60-character line KubunF2. The length counts UTF-16
                    // characters, box-drawing ones included.
                    if(reader.CurrentLine.Length > 70) {
                        return TkbFormat.KubunF1;
                    }
                    else {
                        return TkbFormat.KubunF2;
                    }
                }

                // 商業
                if (reader.CurrentLine.IsRegexMatch ("┃\\s*商\\s*号\\s*│.*┃")) {
                    return TkbFormat.Kaisya;
                }
                if (reader.CurrentLine.IsRegexMatch ("┃\\s*名\\s*称\\s*│.*┃")) {
                    return TkbFormat.Houjin;
                }
                if (reader.CurrentLine.IsRegexMatch ("┃\\s*組\\s*合\\s*の\\s*名\\s*称\\s*│.*┃")) {
                    return TkbFormat.Kumiai;
                }

                // The counter and the reader advance together, so i equals the number of lines
                // already rejected.
                ++i;
                reader.MoveNextLine();
            }

            // Reached when 18 lines have been rejected or the text ends first.
            throw new Exception("登記簿の形式を判定できませんでした");
        }
    }
}
