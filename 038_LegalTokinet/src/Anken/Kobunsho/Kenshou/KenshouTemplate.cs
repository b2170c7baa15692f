/*
 * Holds an editable signature-verification report template made of a title, a body text and a
 * verifier block, plus font sizes for the title and body. The constructor hands the default body
 * to the base Init and sets the sizes to 18 and 12. A reset command restores the three texts after
 * a Yes answer. Saving writes a KenshouTemplate root holding Title and Content elements with Size
 * attributes, followed by a Kensyosya element. Loading reads that same shape back and falls back
 * to defaults for missing sizes or verifier text.
 */
using System;
using System.IO;
using HtmlAgilityPack;
using Legal.UI.Util.Print.Html;
using System.Xml.Linq;
using JalsaLia.Util.Xml;
using JalsaLia.UI.Core.Util;
using System.Windows.Input;

namespace Legal.Tokinet.Anken.Kobunsho.Kenshou
{
    public class KenshouTemplate : SyoruiTemplateBase
    {
        /// <summary>
        /// Defaults are static so that field initialisers, the reset command and loading all
        /// restore the same text.
        /// </summary>
        static string init_title = "電子公文書電子署名検証結果";

        static string init_kensyosya = "検証者\r\n〒【代理人・郵便番号】　【代理人・住所】\r\n　　【資格】　【代理人・氏名】\r\n　　電話番号　【代理人・電話番号】";
        /// <summary>
        /// Default body passed to the base Init and restored by reset; this class writes its 【】
        /// tokens as they stand and does not replace them.
        /// </summary>
        static string init_template = "【受付年月日】受付【受付番号】【登記の目的】の【公文書の種類】に付与された電子署名の検証結果は以下の通りです。\r\n\r\n\r\n"
            + "　　　　　　　　　　　　　　　　　記\r\n\r\n\r\n"
            + "検証日時　【署名検証日時】\r\n"
            + "検証結果　【署名検証結果】\r\n\r\n"
            + "［検証結果について］\r\n"
            + "　電子署名の検証は書面公文書交付者の押印確認に相当します。「有効」と表示されている場合は、電子公文書が交付されて以降、改ざんされていません。「無効」と表示されている場合は、電子公文書交付後、電子文書の変更が行われている可能性があります。\r\n\r\n"
            + "【検証者】\r\n\r\n"
            + " ----------------------------------------------------------------------\r\n\r\n"
            + "【証明書検証結果】";


        #region // プロパティ // --------------------

        public double TitleSize { get; set; }

        public double ContentSize { get; set; }

        /// <summary>
        /// Starts at the default, so a new instance shows the verifier block without any load.
        /// </summary>
        private string _kensyosya = init_kensyosya;
        public string Kensyosya
        {
            set
            {
                _kensyosya = value;
                // The name string must match the property name, or bound views will not refresh.
                OnPropertyChanged("Kensyosya");
            }
            get
            {
                return _kensyosya;
            }
        }
        private string _title = init_title;
        public string Title
        {
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
            get
            {
                return _title;
            }
        }
        #endregion

        #region // コンストラクタ // --------------------
        /// <summary>
        /// Init runs first so the base body is set before the sizes; Title and Kensyosya already
        /// hold defaults from their field initialisers.
        /// </summary>
        public KenshouTemplate()
        {
            // 基底クラスの初期化
            Init(init_template);
            TitleSize = 18;
            ContentSize = 12;
        }
        #endregion

        #region // 初期化コマンド処理 // --------------------
        ICommand _resetAllCmd = null;
        public ICommand ResetAllCmd
        {
            get
            {
                // Created on first read only, so every binding gets the same command instance.
                if (_resetAllCmd == null)
                {
                    _resetAllCmd = new RelayCommand(OnResetAll);
                }
                return _resetAllCmd;
            }
        }
        public void OnResetAll(object parameter)
        {
            try
            {
                // Only a Yes answer restores the texts; TitleSize and ContentSize keep their
                // current values.
                if (System.Windows.MessageBox.Show("初期化します。よろしいですか？", "データ初期化", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                {
                    Text = init_template;
                    Kensyosya = init_kensyosya;
                    Title = init_title;
                }
            }
            catch { }
        }
        #endregion

        #region // テンプレートの保存・読み込み // --------------------
        public override void LoadFromTextReader(TextReader textreader)
        {
            try
            {
                XDocument document = XDocument.Load(textreader);
                // A document without a root leaves every value unchanged.
                if (document.Root == null) { return; }
                XElement el = document.Root.Element("Title");
                if (el != null)
                {
                    // A missing Size gives "18", but a non-numeric one makes double.Parse throw,
                    // and the outer catch then ends the load with Title, Content and Kensyosya
                    // left as they were.
                    TitleSize = double.Parse(GetXAttributeValue(el, "Size", "18"));
                    Title = el.Value;
                }
                el = document.Root.Element("Content");
                if (el != null)
                {
                    ContentSize = double.Parse(GetXAttributeValue(el, "Size", "12"));
                    Text = el.Value;
                }
                Kensyosya = document.Root.GetStringValue("Kensyosya", init_kensyosya);
            }
            catch { }
        }

        /// <summary>
        /// Any exception, including the null Attribute result for a missing attribute, yields
        /// defaultvalue.
        /// </summary>
        private string GetXAttributeValue(XElement element, string name, string defaultvalue)
        {
            try
            {
                return element.Attribute(name).Value;
            }
            catch { }
            return defaultvalue;
        }

        public override void SaveToTextWriter(TextWriter outputWriter)
        {
            // Element order and names here are the shape LoadFromTextReader reads back; sizes are
            // written as attributes and the texts as element content.
            XElement element = new XElement("KenshouTemplate"
                , new XElement("Title", new XAttribute("Size", TitleSize), new XText(Title))
                , new XElement("Content", new XAttribute("Size", ContentSize), new XText(Text))
                , new XElement("Kensyosya", Kensyosya));
            element.Save(outputWriter);
        }
        #endregion

    }
}
