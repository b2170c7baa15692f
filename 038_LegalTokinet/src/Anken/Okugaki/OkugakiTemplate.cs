/*
 * Holds a positioned text template (position in millimetres and a font size) and stores it as XML.
 * The constructor hands the built-in text to the base class. LoadFromTextReader reads the X, Y and
 * Size attributes and the body text from the root's Template child, falling back to 15, 280 and 10
 * for missing attributes. SaveToTextWriter writes the same shape under an Okugaki root, so a saved
 * template loads back into the same values.
 */
using System;
using System.IO;

using System.Xml.Linq;

namespace Legal.Tokinet.Anken.Okugaki
{
    /// <summary>
    /// 奥書きテンプレート
    /// </summary>
    public class OkugakiTemplate : SyoruiTemplateBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OkugakiTemplate()
        {
            // The built-in template, with its bracketed placeholders, goes to the base
            // initialisation before any saved template is loaded.
            Init(init_template);
        }

        /// <summary>
        /// 一枚記録で奥書きを申請するか
        /// </summary>
        public bool IchiSitei
        {
            // Neither LoadFromTextReader nor SaveToTextWriter reads or writes this flag.
            get;
            set;
        }

        /// <summary>
        /// 奥書き作成位置X
        /// </summary>
        private double _x = 15;

        /// <summary>
        /// 奥書き作成位置X（ミリ）
        /// </summary>
        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// 奥書き作成位置Y
        /// </summary>
        private double _y = 280;

        /// <summary>
        /// 奥書き作成位置Y（ミリ）
        /// </summary>
        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// フォントサイズ
        /// </summary>
        private double _size = 10;

        /// <summary>
        /// フォントサイズ
        /// </summary>
        public double Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// このインスタンスにテンプレートを読み込む
        /// </summary>
        /// <param name="textreader"></param>
        public override void LoadFromTextReader(TextReader textreader)
        {
            try
            {
                XDocument doc = XDocument.Load(textreader);

                if (doc.Root == null)
                {
                    // Returning here leaves X, Y, Size and Text unchanged.
                    return;
                }

                XElement element = doc.Root.Element("Template");

                // A missing attribute yields its default string; for example, an absent Y gives
                // 280. A value that double.Parse rejects throws, and the catch absorbs it, leaving
                // later properties and Text unassigned.
                X = double.Parse(GetXAttributeValue(element, "X", "15"));
                Y = double.Parse(GetXAttributeValue(element, "Y", "280"));
                Size = double.Parse(GetXAttributeValue(element, "Size", "10"));

                // Value joins all descendant text, which here is the single text node that
                // SaveToTextWriter writes.
                Text = element.Value;
            }
            catch
            {
            }
        }

        /// <summary>
        /// XML要素から属性を取得する
        /// </summary>
        /// <param name="element"></param>
        /// <param name="name"></param>
        /// <param name="defaultvalue"></param>
        /// <returns></returns>
        private string GetXAttributeValue(XElement element, string name, string defaultvalue)
        {
            try
            {
                // A missing attribute (or a null element) makes this throw, and the catch turns
                // that into the default value.
                return element.Attribute(name).Value;
            }
            catch
            {
            }

            return defaultvalue;
        }

        /// <summary>
        /// テンプレートを指定したストリームに書き出す
        /// </summary>
        /// <param name="outputWriter"></param>
        public override void SaveToTextWriter(TextWriter outputWriter)
        {
            // The Name attribute is always written as 共通, but LoadFromTextReader does not read it
            // back.
            var element = new XElement("Okugaki", new XElement("Template", new XAttribute("Name", "共通"), new XAttribute("X", X), new XAttribute("Y", Y), new XAttribute("Size", Size), new XText(Text)));

            element.Save(outputWriter);

        }

        /// <summary>
        /// 初期テンプレート
        /// </summary>
        private static string init_template = @"この【文書名】は【登記所名】より電子送信されたファイルを印刷したものに相違ありません

【日付】　　　　　【資格】　【代理人・氏名】";

    }
}
