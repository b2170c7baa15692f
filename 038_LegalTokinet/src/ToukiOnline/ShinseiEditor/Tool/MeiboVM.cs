/*
 * Plain data row for one company in the list; name and address stay as XML elements, the other
 * fields are strings, and nothing is checked.
 */
using System;
using System.Xml.Linq;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool
{
    // 名簿一覧に表示する会社（商業）のViewModel
    public class MeiboVM
    {
        public XElement Name { get; set; }
        public XElement Juusho { get; set; }
        public string KaishaBango { get; set; }
        public string KaishaKubun { get; set; }
        public string ToukishoMei { get; set; }
        public string ToukishoCode { get; set; }
        public string Informer { get; set; }
        public string CreateDate { get; set; }
    }
}
