using JalsaLia.UI.Core.Util;
using System;

namespace Legal.XDsigValidator
{
    /// <summary>
    /// ファイルチェックの設定を受けるDTO
    /// </summary>
    public class ValidateRequest : VMBase
    {
        private string _footer;
        /// <summary>
        /// The bottom margin is kept in inches as text. The default 0.39370 in is 9.99998 mm, which
        /// MarginBottomMM rounds up to 10.
        /// </summary>
        public string _marginBottom = "0.39370";
        public string _fontName = "ＭＳ 明朝";
        public double _fontSize = 12;

        /// <summary>
        /// 案件ID
        /// </summary>
        public string AnkenID { get; set; }

        /// <summary>
        /// 案件ファイルのディレクトリへのフルパス
        /// </summary>
        public string AnkenFolder { get; set; }

        /// <summary>
        /// 案件名を設定します。
        /// </summary>
        public string AnkenMei { get; set; }

        /// <summary>
        /// 手続名を設定します。
        /// </summary>
        public string TetsudukiMei { get; set; }

        /// <summary>
        /// 権利者名を設定します。
        /// </summary>
        public string Kenrisya { get; set; }

        /// <summary>
        /// 義務者名を設定します。
        /// </summary>
        public string Gimusya { get; set; }

        /// <summary>
        /// 登記所名を設定します。
        /// </summary>
        public string Toukisyo { get; set; }

        /// <summary>
        /// 申請の表題を設定します。
        /// </summary>
        public string BoxMidasi { get; set; }

        /// <summary>
        /// 申請のボックス番号名を設定します。
        /// </summary>
        public string BoxBangou { get; set; }

        /// <summary>
        /// 受付整理番号を設定します。
        /// </summary>
        public string JikenBangou { get; set; }

        /// <summary>
        /// 代理人名を設定します。
        /// </summary>
        public string Dairinin { get; set; }

        /// <summary>
        /// 代理人の住所を設定します。
        /// </summary>
        public string DairininAdd { get; set; }

        /// <summary>
        /// 代理人の郵便番号を設定します。
        /// </summary>
        public string DairininZip { get; set; }

        /// <summary>
        /// 代理人の電話番号を設定します。
        /// </summary>
        public string DairininTel { get; set; }

        /// <summary>
        /// 代理人の和名を設定します。
        /// </summary>
        public string DairininJName { get; set; }

        /// <summary>
        /// 代理人の和名の肩書きを設定します。
        /// </summary>
        public string DairininJKatagaki { get; set; }

        /// <summary>
        /// 代理人のかな名を設定します。
        /// </summary>
        public string DairininJNameH { get; set; }

        /// <summary>
        /// 代理人のかな名の肩書きを設定します。
        /// </summary>
        public string DairininJKatagakiH { get; set; }

        /// <summary>
        /// 登記申請区分を設定します。
        /// </summary>
        public string ToukiKubun { get; set; }

        public string GenerateCategory { get; set; }

        /// <summary>
        /// カテゴリIDを設定します。
        /// </summary>
        public string CategoryID { get; set; }

        /// <summary>
        /// The header is always empty and has no setter.
        /// </summary>
        public string Header { get { return string.Empty; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ValidateRequest()
        {
        }
        /// <summary>
        /// フッダを取得、設定します。
        /// </summary>
        public string Footer
        {
            get
            {
                // When PrintFooter is false the result is empty, even if a footer was set.
                if(this.PrintFooter)
                {
                    // A footer that was set explicitly wins. Setting it back to null returns to
                    // the built value, which is never stored.
                    if(this._footer==null)
                    {
                        string buf=this.BoxBangou;
                        // The hyphen goes in only when both numbers are present. BoxBangou "A",
                        // JikenBangou "12" and BoxMidasi "T" give "A-12 T". With no JikenBangou
                        // they give "A T".
                        if(!string.IsNullOrEmpty(this.JikenBangou) && !string.IsNullOrEmpty(buf))
                        {
                            buf+="-";
                        }
                        buf=buf+this.JikenBangou+" "+this.BoxMidasi;
                        return buf;
                    }
                    else
                       return this._footer;
                }
                else
                    return string.Empty;
            }
            set
            {
                this._footer=value;
                OnPropertyChanged("Footer");
            }
        }

        /// <summary>
        /// フッダを印刷するかを取得、設定します。
        /// </summary>
        public bool PrintFooter { get; set; }

        /// <summary>
        /// 左マージンを取得します。
        /// </summary>
        public string MarginLeft { get { return "0.70866"; } }

        /// <summary>
        /// 上マージンを取得します。
        /// </summary>
        public string MarginTop { get { return "1.18110"; } }

        /// <summary>
        /// 右マージンを取得します。
        /// </summary>
        public string MarginRight { get { return "0.70866"; } }

        /// <summary>
        /// 下マージンを取得します。
        /// </summary>
        public string MarginBottom { get { return this._marginBottom; } }

        /// <summary>
        /// 下マージンをmm単位で設定、取得します。Getは切り上げする。
        /// </summary>
        public int MarginBottomMM
        {
            get
            {
                try
                {
                    decimal dec=decimal.Parse(this._marginBottom);
                    // The stored inch value is rounded up to whole millimetres.
                    return (int)Math.Ceiling(dec *(decimal)(25.4)); // to mm
                }
                catch
                {
                    // Text that does not parse, including null, reads as 10 mm.
                    return 10;
                }
            }
            set
            {
                decimal dec;
                // Millimetres are stored as inches cut to five places. For example 10 mm becomes
                // 0.3937, and the getter rounds that back up to 10.
                dec=Math.Floor(value/(decimal)(25.4)*100000)/100000; // to インチ
                this._marginBottom=dec.ToString();
                OnPropertyChanged("MarginBottom");
            }
        }

        /// <summary>
        /// フォント名を設定、取得します。
        /// </summary>
        public string FontName
        {
            get
            {
                return this._fontName;
            }
            set
            {
                this._fontName=value;
            }
        }

        /// <summary>
        /// フォントサイズを設定、取得します。
        /// </summary>
        public double FontSize
        {
            get
            {
                return this._fontSize;
            }
            set
            {
                // Zero, negative and unchanged sizes are ignored, but the change notification is
                // raised in every case.
                if(this._fontSize!=value && value>0)
                {
                    this._fontSize=value;
                }
                OnPropertyChanged("FontSize");
            }
        }
    }
}
