using System;
using System.Collections.Generic;
using System.Text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.fonts.cmaps;
using System.IO;

namespace Legal.Util.iText
{
    /// <summary>
    /// Static helpers that reach a page's font resources through iTextSharp. They read only the
    /// page's own Resources/Font dictionary.
    /// </summary>
    public class iTextFontUti
    {

        /// <summary>
        /// 指定ページから、指定オブジェクト名のフォントの参照ポインターを得る
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="pageNum"></param>
        /// <param name="fontObjName"></param>
        /// <returns></returns>
        public static PrIndirectReference GetDocumentFontRefFromName(PdfReader reader, int pageNum, string fontObjName)
        {
            //指定されたページのフォントの辞書を取得
            // PDFXref -> root -> Pages -> PageRef[n] -> 
            //  ResourceDic["Resources"] -> ResourceFontDic["Font"] -> FontSetDic[fontObjName] -> Ref
            PdfDictionary fontCollection = GetFontCollectionDic(reader, pageNum);

            //指定されたフォント名をもとに、フォントの参照ポインタを取得
            PdfName onKey = new PdfName(fontObjName);
            PrIndirectReference fontRef = (PrIndirectReference)fontCollection.GetAsIndirectObject(onKey);

            return fontRef;
        }

        /// <summary>
        /// 指定ページで使われているフォント名称を得る
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="pageNum"></param>
        /// <returns></returns>
        public static string[] GetPageFontNames( PdfReader reader, int pageNum)
        {
            List<string> lstFontNames = new List<string>();
            //指定されたページのフォントの辞書を取得
            PdfDictionary fontCollection = GetFontCollectionDic(reader, pageNum);
            foreach (PdfName key in fontCollection.Keys)
            {
                lstFontNames.Add(key.ToString());
            }
            return lstFontNames.ToArray();
        }

        /// <summary>
        /// 指定されたフォントの参照ポインターから、CMapオブジェクトを得る
        /// </summary>
        /// <param name="fontRef"></param>
        /// <returns></returns>
        public static CMap GetCMapFromFontRef(PrIndirectReference fontRef)
        {
            //読み込まれたCMAP
            //
            //   Font["Type"]       = Font
            //   Font["Subtype"]    = Type0
            //   Font["BaseFont"]   = KJPLWO+&#x3775;&#x30A4;&#x30BF;&#x30EA;&#x30C3;&#x30AF;&#x4F53;
            //   Font["Encoding"]   = Identity-H
            //   Font["DescendantFonts"][0]
            //    DescendantFonts[0]["Type"] = Font
            //    DescendantFonts[0]["Subtype"] = CIDFontType2
            //    DescendantFonts[0]["BaseFont"] = KJPLWO+&#x3775;&#x30A4;&#x30BF;&#x30EA;&#x30C3;&#x30AF;&#x4F53;
            //    DescendantFonts[0]["DW"] = 1000
            //    DescendantFonts[0]["CIDSystemInfo"]
            //         ["Registry"] = Adobe
            //         ["Ordering"] = Identity
            //         ["Supplement"] = 0
            //    DescendantFonts[0]["FontDescriptor"]
            //         ["Type"] =  FontDescriptor
            // --> 以下の参照部分を元にCMAPハッシュを作成 
            //     ["ToUnicode"] 
            //          /Length 601 0 R/Filter[/FlateDecode]
            //          > stream --
            //          /CIDInit /ProcSet findresource begin
            //          12 dict begin
            //          begincmap
            //          /CIDSystemInfo<</Registry (Adobe) /Ordering (UCS) /Supplement 0>> def
            //          /CMapName/Adobe-Identity-UCS def
            //          /CMapType 2 def
            //          1 begincodespacerange
            //          <0000> <ffff>
            //          endcodespacerange
            //          94 beginbfchar
            //          <0080><4E3C>
            //          ...(略)
            //          <6b65><00BC>
            //          endbfchar
            //          endcmap
            //          CMapName currentdict /CMap defineresource pop
            //          end
            //          end-- 
            PdfDictionary cmapDic = (PdfDictionary)PdfReader.GetPdfObject(fontRef);
            // ToUnicode sits on the Type0 font itself, not on its descendant font.
            PdfStream refStream = cmapDic.GetAsStream(PdfName.Tounicode);
            // A font without ToUnicode (a simple font such as standard Helvetica) has no CMap.
            if (refStream == null)
            {
                return null;
            }

            //CMAPをハッシュテーブル化
            byte[] fontData = PdfReader.GetStreamBytes((PrStream)refStream);
            CMapParser cmparser = new CMapParser();
            CMap cmap = cmparser.Parse(new MemoryStream(fontData));

            return cmap;
        }

        /// <summary>
        /// 指定ページから、指定オブジェクト名のフォントのフォントファイルのバイナリーを得る
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="pageNum"></param>
        /// <param name="fontObjName"></param>
        /// <returns></returns>
        public static byte[] GetFontBytesFromName(PdfReader reader, int pageNum, string fontObjName)
        {
            //指定されたページのフォントの辞書を取得
            // PDFXref -> root -> Pages -> PageRef[n] -> 
            //  ResourceDic["Resources"] -> ResourceFontDic["Font"] -> FontSetDic[fontObjName] ->
            //      Ref["Type"]= Font
            //      Ref["Subtype"] = Type1 or Type0
            //      /* --- Type0 only --- */
            //      Ref["DescendantFonts"][0]
            PdfDictionary fontCollection = GetFontCollectionDic(reader, pageNum);

            PdfName pdfFontName = new PdfName(fontObjName);
            // フォントの辞書を得る
            PdfDictionary fontDic = fontCollection.GetAsDict(pdfFontName);

            // DescendantFonts の下にある FontDescriptor を得る
            PdfDictionary fontDescDic = GetFontDescriptor(fontDic);
            // A standard Type1 font has no FontDescriptor, and so no font file.
            PrStream fontStream = fontDescDic != null ? GetFontFileStream(fontDescDic) : null;

            if (fontStream != null)
            {
                byte[] fontBin = PdfReader.GetStreamBytes(fontStream);
                return fontBin;

            }
            return null;
        }
        /// <summary>
        ///  指定ページから、指定オブジェクト名のフォントのフォント名を得る
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="pageNum"></param>
        /// <param name="fontObjName"></param>
        /// <returns></returns>
        public static string GetFontFileNameFromName(PdfReader reader, int pageNum, string fontObjName)
        {
            //指定されたページのフォントの辞書を取得

            // PDFXref -> root -> Pages -> PageRef[n] -> 
            //  ResourceDic["Resources"] -> ResourceFontDic["Font"] -> FontSetDic[fontObjName] ->
            PdfDictionary fontCollection = GetFontCollectionDic(reader, pageNum);
            PdfName pdfFontName = new PdfName(fontObjName);
            PdfDictionary fontDic = fontCollection.GetAsDict(pdfFontName);

            // FontDescriptor を見つける
            PdfDictionary fontDescDic = GetFontDescriptor(fontDic);

            // FontName               = ZIMONI+MS-Mincho
            // CCharSet               = "/space/exclam/uni2026/quotedbl/numbersign/dollar/percent/ampersand/ho
            // Flags                  = 4
            // FontBBox               = [0 -205 982 898]
            // FontFamily             = $B5FE/$B1D8
            // FontName               = ZIMONI+MS-Mincho
            // FontFile2              = 563 0 R   length1            = 74588

            PdfObject obj;
            obj = fontDescDic != null ? fontDescDic.Get(new PdfName("FontName")) : null;
            if (obj != null)
            {
                return obj.ToString();
            }
            return "";

        }

        /// <summary>
        /// 引数として渡した辞書が FontDescriptor を持っていればそれを返却
        /// DescendantFonts を持っていれば 下層掘っていって再帰処理をする
        /// </summary>
        /// <param name="fontDic">PdfDictionary（順次下層に掘るので、なんでもいい）</param>
        /// <returns>戻した参照の、Type1かType0の下にある「FontDescriptor」があるプロパティディレクトリ</returns>
        private static PdfDictionary GetFontDescriptor(PdfDictionary fontDic)
        {
            if (fontDic.Contains(PdfName.Descendantfonts))
            {
                // Font されたPdfDictionaryなら DescendantsFontを検索し descendantFontsArray にダウンキャスト
                // GetPdfObject()にオブジェクトを通すとかならずDictionaryがかえってくる プロパティを読み取るのに便利

                PdfArray descendantFontsArray = fontDic.GetAsArray(PdfName.Descendantfonts);
                foreach (PdfObject descendantFontsPDFObj in descendantFontsArray.ArrayList)
                {
                    // GetPdfObject resolves an indirect reference to the descendant's dictionary.
                    PdfDictionary descendantFontsDic = (PdfDictionary)PdfReader.GetPdfObject(descendantFontsPDFObj);
                    PdfDictionary fontDescriptor = GetFontDescriptor(descendantFontsDic);
                    return fontDescriptor;
                }
                // Descendants以下何もない場合 FontDescriptorはDescendants以下にしかないのでnullをかえす
                return null;

            }
            else if (fontDic.Contains(PdfName.Fontdescriptor))
            {
                PdfDictionary fontDescriptor = fontDic.GetAsDict(PdfName.Fontdescriptor);
                return fontDescriptor;
            }
            else
            {
                // Font/Descendants/DescriptorがどれもなければDescendants下の参照先にDescriptorを求めるのは間違い。
                return null;
            }
        }

        /// <summary>
        /// 特定のページの FontCollection へ到達
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="pageNum"></param>
        /// <returns></returns>
        private static PdfDictionary GetFontCollectionDic(PdfReader reader, int pageNum)
        {
            //!!参考文献!!
            // PDFリファレンス v1.7 フォーム列挙 321p  日本語・英語対応
            // http://partners.adobe.com/public/developer/en/pdf/PDFReference17_J.pdf
            // PDFリファレンス v1.7 パスベースの読み込み 568p  日本語・英語対応
            // http://partners.adobe.com/public/developer/en/pdf/PDFReference17_J.pdf

            //  PDFROOTからページだけを取り出す

            // ひとつのページ情報は次のような構造をしています。
            //   Pages
            //    Kids
            //      Kids0
            //        Type = Pages
            //        MediaBox = [0 0 596 842]
            //        Contents = [4 0 R]
            //        Parent = 2 0 R
            //        ProcSet = [/PDF /Text /ImageB /ImageC /ImageI]
            //        Type = Page
            //        #Font
            //          Font0?
            //            /Type = Font
            //            /Subtype = TrueType or /Subtype = Type1
            //            /BaseFont = MS-Mincho
            //            /FirstChar = 32
            //            /LastChar = 65508
            //            /Encoding = ANSI
            //            /FontDescriptor = *Font.Font0.FontDescriptor
            //          Font0.FontDescriptor?
            //            Type = FontDescriptor
            //        #Content
            //      Kids1
            //      Kids2
            //  PDFのページデータを取り出す
            PdfDictionary page = reader.GetPageN(pageNum);
            //ページデータから、FontResourceを取り出す
            PdfDictionary fontResource = page.GetAsDict(PdfName.Resources);
            //FontResourceからFontCollectionを取り出す。
            PdfDictionary fontCollection = fontResource.GetAsDict(PdfName.Font);
            return fontCollection;
        }

        /// <summary>
        /// FontDescriptor からフォントファイルのストリームを探す
        /// </summary>
        /// <param name="fontDescDic">FontDescriptor が Dictionary に格納された状態で使用</param>
        /// <returns></returns>
        private static PrStream GetFontFileStream(PdfDictionary fontDescDic)
        {
            // Ref["FontDescriptor"]["FontFile"]    <-  Type1 font program (PFB)
            //                ["FontFile2"]   <-  TrueType font program
            //                ["FontFile3"]   <-  other font program (/Subtype が必要)
            // 参考: http://www.adobe.com/devnet/acrobat/pdfs/PDF32000_2008.pdf

            if (fontDescDic.Contains(PdfName.Fontfile))
            {
                PrStream fontStream = (PrStream)fontDescDic.GetAsStream(PdfName.Fontfile);
                return fontStream;
            }
            else if (fontDescDic.Contains(PdfName.Fontfile2))
            {
                PrStream fontStream = (PrStream)fontDescDic.GetAsStream(PdfName.Fontfile2);
                return fontStream;
            }
            else if (fontDescDic.Contains(PdfName.Fontfile3))
            {
                PrStream fontStream = (PrStream)fontDescDic.GetAsStream(PdfName.Fontfile3);
                return fontStream;
            }
            else
            {
                return null;
            }
        }


    }
}
