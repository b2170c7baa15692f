using System.Xml;

namespace JalsaLia.Util.Xml
{
    /// <summary>
    /// XmlNode との相互変換
    /// </summary>
    public interface IXmlConvert
    {
        /// <summary>
        /// 自身の内容を nd の子として書き出す
        /// </summary>
        void ToXml(XmlNode nd);

        /// <summary>
        /// nd の子から自身の内容を読み込む
        /// </summary>
        void FromXml(XmlNode nd);
    }
}
