/*
 * Draws a fixed identification stamp, a twelve-character code and paginated body text onto PDF
 * pages through an iTextSharp PdfContentByte. Positions kept in millimetres go through
 * ScaleConverter.mm2point and are flipped as page.Height minus y, because PDF measures y upward
 * from the bottom edge. Two layouts, the original and V2, each have their own frame, code and
 * label methods, and both share the same line and box helpers. For body text, MakeNewInput wraps
 * lines by Shift_JIS byte count, LineCount and SeparatedInput cut the result into one string per
 * page, and AddNewPage opens each page and passes its string to Draw_String.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Text;
using iTextSharp.text.pdf;
using iTextSharp.text;
using Legal.Properties;
using Legal.Util.Font;

namespace Legal.Util.PDF {
    internal class PDFWriter {
        
        /// <summary>
        /// Shift_JIS byte counts serve as the width measure throughout this class: a character of
        /// one byte is treated as half-width and one of two bytes as full-width.
        /// </summary>
        private static Encoding sjisEnc = System.Text.Encoding.GetEncoding("Shift_JIS");

        //rect_xを変えたときは、input_idなども変える必要があるかも。
        //QRコードの座標を調べて、入れないといけないかも。

        //printmargin.gifを見て、調整
        //rect_width:計算してくれる関数 = rect_height
        //実は0.35の違い。
        //だから、33に近いほうが私は好みだけど、ずれそう
        //8だったら、56*2.835 = 158.76
        //横の罫線の間が、a4の巾21cmのｘの大きさが158.76、長さ18
        private const float rect_width = 18;//もともと18
        /// <summary>
        /// rect_width and rect_height are added straight to point coordinates in Draw_Rectangle and
        /// the frame loop, so they are points, while rect_X and rect_Y are millimetres that pass
        /// through mm2point first; rect_Y 238, for example, becomes 674.73 points.
        /// </summary>
        private const float rect_height = 18;//もともと18
        //印鑑の四角の一番左下のグレーの四角のｘ
        private const float rect_X = 56;//もともと56
        //下の罫線が、10mmのとき、y=224
        //1㎜引くと、１０ポイント減る
        //枠線の左下の座標です。
        private const float rect_Y = 238;//もともと238
        //罫線の間隔
        //SikiNum＿Y＿pointにいれる定数。
        //四角で囲まれた配列の左下にはいる数字
        private const float SikiNum_X = 58;//もともと58
        //ｙは、上のrect＿Xから、ゴムマークの分、下げたところ（ちょっとずれる）
        private const float SikiNum_Y = 243;//もともとは243
        //stringsizeの変更では、rect_widthの真ん中の＋－を変更しない。
        //stringsizeとSikiNum_X，SikiNum_Yに対応している。
        //数字の大きさ+-で調整が良いかも。
        private const float stringsize = 11;//もともと11
        //横の罫線の間隔
        //Ki_X,Ki_Yに対応している。
        //「記」の座標
        private const float Ki_X = 104;//もともと104
        private const float Ki_Y = 218;//もともと218
        //横の罫線の間隔
        //Siki_point_X,Siki_point_Yにも対応している。
        //４マスおきの空白
        //以下判明変数
        //登記識別情報 横の座標
        private const float Siki_Point_X = 86;//もともと86
        //y = 218 - 5 - 4＊5 = 193
        //10ポイント文字を入れるなら、この数値　（11の文字で9？）
        //四角の左下から-5
        //書くときは、plusに6される
        //キリがいいかも
        private const float Siki_Point_Y = 231;//もともと231

        //sikikukakuはrect_width+4.5
        //空白は4.5 + 4.5
        private const float sikikuhaku = 20f;
        //横の罫線の間隔
        private const float gyoukan = 15;//もともと15

        //V2用の枠線の大きさと座標
        private const float rectV2_width = 20;
        /// <summary>
        /// As in the original layout, rectV2_width and rectV2_height are points while rectV2_X and
        /// rectV2_Y are millimetres; the V2 box is 20 points wide and 25 tall.
        /// </summary>
        private const float rectV2_height = 25;
        private const float rectV2_X = 53;
        private const float rectV2_Y = 210;
        //V2用の識別コードの座標
        private const float SikiNumV2_X = 55;
        private const float SikiNumV2_Y = 216;
        /// <summary>
        /// stringsizeV2 sizes only the 記 character in WritingFixedStringV2, while stringsize_codeV2
        /// sizes the twelve code characters in Draw_SikibetuV2.
        /// </summary>
        private const float stringsizeV2 = 10;
        private const float stringsize_codeV2 = 12;
        //V2用の「記」の座標
        private const float KiV2_X = 103;
        private const float KiV2_Y = 201;
        //V2用の登記識別情報 の座標
        private const float SikiV2_Point_X = 85;
        private const float SikiV2_Point_Y = 206;
        private const float sikikuhakuV2 = 20;
        private const float gyoukanV2 = 15;
        //QRコードの座標
        private const float QR_X = 426;
        /// <summary>
        /// QR_X and QR_Y go straight to SetAbsolutePosition, so unlike the other coordinates they
        /// are points measured from the bottom-left corner, not millimetres flipped against
        /// page.Height.
        /// </summary>
        private const float QR_Y = 217;
        
        /// <summary>
        /// Opens the file with the password encoded as UTF-8 bytes, since ASCIIEncoding.UTF8 is the
        /// inherited static Encoding.UTF8. Every failure yields null: a missing file or a null path
        /// silently, anything else after its message is shown in a message box, so callers must
        /// test the result for null.
        /// </summary>
        public iTextSharp.text.pdf.PdfReader PDFReading(string FilePath, string Password) {
            //Initialize PdfReader for PDFRender
            try {
                byte[] password = System.Text.ASCIIEncoding.UTF8.GetBytes(Password);
                iTextSharp.text.pdf.PdfReader reader = new PdfReader(FilePath, password);

                //Return PdfReader, if PdfReader is success in initializing.
                return reader;
            }
            catch (System.IO.FileNotFoundException) {
                //エラー：ファイルが見つからなかった。
                return null;
            }
            catch (System.ArgumentNullException) {
                //エラー：ファイルディレクトリがnullです。
                return null;
            }
            catch (Exception e) {
                System.Windows.MessageBox.Show(e.Message);
                return null;
            }
        }
        
        /// <summary>
        /// メインの文字書きに使われているメソッド
        /// </summary>
        public void Draw_String(string input, Point mmPos, iTextSharp.text.pdf.PdfContentByte cb, string fontname, float size) {
            //input string
            System.IO.StringReader sr = new System.IO.StringReader(input);
            // Draws the text one character at a time, each centred on a running x, so every glyph
            // can get its own advance. mmPos is a System.Windows.Point, a value type, so lowering
            // mmPos.Y per line changes only this call's copy; startpoint carries the x and mmPos
            // the y of the current line.
            int count = 0;

            //文字を含めた１行の文字列
            string oneline = String.Empty;
            //出力文字位置の定義、文字の列ごとに進む。
            Point startpoint = new Point();
            //一文字ずつ書き込んでいく。
            startpoint.X = mmPos.X;
            startpoint.Y = mmPos.Y;
            gaijiUtil gutil = new gaijiUtil();

            //出力する一文字が外字だったとき
            string tmpstring = String.Empty;
            string tmpstring2 = String.Empty;

            //各文字のバイト数を求めて代入しましょう
            int bytecounter = 0;
            //一行の配列までの中身を最初から調べていきましょう。
            while (sr.Peek() > -1) {
                count = 0;
                // ReadLine splits on \r\n, \n or \r, so the line it returns never contains a break
                // character.
                oneline = sr.ReadLine();

                //一行読んで、countを見る。
                count = oneline.Length;
                char[] chkchr = new char[0];

                chkchr = oneline.ToCharArray();
                for (int i = 0; i < count; i++) {
                    //現在の行の一文字のバイト数を調べる
                    bytecounter = sjisEnc.GetByteCount(chkchr[i].ToString());
                    // A half-width character is pulled left by a quarter of the size before it is
                    // drawn and then advances three quarters. With size 12 it is drawn 3 points
                    // left of the cursor and the next character starts 6 points after the old
                    // cursor, while a full-width character is drawn at the cursor and moves it 12.
                    if (bytecounter == 1) {
                        //半角の時
                        //ずらして書きたい。
                        startpoint.X -= size / 4;
                    }
                    //外字調査
                    if (chkchr[i] >= 0xE000 && chkchr[i] <= 0xF8FF) {
                        tmpstring = gutil.GetEUDCfile();
                        if (tmpstring == String.Empty)
                            tmpstring = fontname;
                        cb.BeginText();
                        //pdfcontentbyteにfontfileを入れる。
                        iTextSharp.text.pdf.BaseFont bfgaiji = iTextSharp.text.pdf.BaseFont.CreateFont(tmpstring, "Identity-H", true);
                        cb.SetFontAndSize(bfgaiji, size);
                        cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, chkchr[i].ToString(), (float)(startpoint.X), (float)(mmPos.Y), 0);
                        cb.EndText();
                    }
                    else {

                        cb.BeginText();
                        //pdfcontentbyteにfontfileを入れる。
                        iTextSharp.text.pdf.BaseFont bf = iTextSharp.text.pdf.BaseFont.CreateFont(fontname, "Identity-H", true);
                        cb.SetFontAndSize(bf, size);
                        //前景色→横位置→縦→角度[略可]
                        cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, chkchr[i].ToString(), (float)(startpoint.X), (float)(mmPos.Y), 0);
                        cb.EndText();
                    }

                    // Any byte count other than 2, including 1, takes the three-quarter advance.
                    if (bytecounter == 2) {
                        startpoint.X += size;
                    }
                    else {
                        startpoint.X += (size * 3d) / 4d;
                    }
                }

                //y改行とx0に戻す。
                startpoint.X = mmPos.X;
                // Line spacing equals the font size: each new line starts again at mmPos.X, size
                // points lower.
                mmPos.Y -= (size);
            }
        }

        /// <summary>
        /// Strokes a closed outline whose top-left corner is mmPos, which is in points despite its
        /// name, reaching rect_width to the right and rect_height down. Any exception from the
        /// content byte is swallowed, so nothing is drawn and no error is raised.
        /// </summary>
        public void Draw_Rectangle(PdfContentByte cb, Point mmPos) {
            
            try {
                cb.MoveTo(((float)mmPos.X), ((float)mmPos.Y));
                cb.LineTo(((float)(mmPos.X + rect_width)), ((float)mmPos.Y));
                cb.LineTo(((float)(mmPos.X + rect_width)), ((float)(mmPos.Y - rect_height)));
                cb.LineTo(((float)mmPos.X), ((float)(mmPos.Y - rect_height)));
                cb.LineTo(((float)mmPos.X), ((float)mmPos.Y));

                cb.Stroke();
            }
            catch (Exception) {

            }
        }

        /// <summary>
        /// Same outline as Draw_Rectangle, sized by rectV2_width and rectV2_height instead.
        /// </summary>
        public void Draw_RectangleV2(PdfContentByte cb, Point mmPos) {

            try {
                cb.MoveTo(((float)mmPos.X), ((float)mmPos.Y));
                cb.LineTo(((float)(mmPos.X + rectV2_width)), ((float)mmPos.Y));
                cb.LineTo(((float)(mmPos.X + rectV2_width)), ((float)(mmPos.Y - rectV2_height)));
                cb.LineTo(((float)mmPos.X), ((float)(mmPos.Y - rectV2_height)));
                cb.LineTo(((float)mmPos.X), ((float)mmPos.Y));

                cb.Stroke();
            }
            catch (Exception) {

            }
        }


        /// <summary>
        /// Strokes one straight segment between two positions in point space; exceptions are
        /// swallowed.
        /// </summary>
        public void Draw_Line(PdfContentByte cb, Point mmPos1, Point mmPos2) {
            try {
                cb.MoveTo(((float)mmPos1.X), ((float)mmPos1.Y));
                cb.LineTo(((float)mmPos2.X), ((float)mmPos2.Y));
                
                cb.Stroke();
            }
            catch (Exception) {

            }
        }

        /// <summary>
        /// Loads the image from imageFile through a Uri, so the path must form a valid absolute
        /// Uri, and pins it at QR_X, QR_Y scaled to 36 by 36 points. Any failure, such as a missing
        /// file, skips the image without an error.
        /// </summary>
        public void Draw_QRcodeV2(PdfContentByte cb, PdfImportedPage page, string imageFile) {
            try {

                var image = iTextSharp.text.Image.GetInstance(new Uri(imageFile));
                image.SetAbsolutePosition(QR_X,QR_Y);

                float pagewidth;
                //pagewidthをとる。
                pagewidth = page.Width;
                image.ScaleAbsolute(36,36);

                cb.AddImage(image);
                cb.Stroke();
            }
            catch (Exception) {

            }
        }

        /// <summary>
        /// Draws the original frame: twelve boxes in four groups of three, with a 9-point dash
        /// inside an 18-point gap between groups. With rect_X 56 the first box starts at 158.76
        /// points; the first y is the box top, and the dash y is 9 points lower, half of
        /// rect_height 18.
        /// </summary>
        public void Draw_Sikibetu_Waku(PdfContentByte cb, PdfImportedPage page) {
            //左下座標を取得（横書きなので、左下が0,0
            Point gomuTempPoint = ScaleConverter.mm2point(rect_X, rect_Y);
            //y座標を逆さに。
            gomuTempPoint.Y = page.Height - gomuTempPoint.Y;

            //左下座標を取得（+-の＋座標を取得。
            Point sikiMojiTempPoint = ScaleConverter.mm2point(rect_X, rect_Y);
            sikiMojiTempPoint.Y += 9;
            sikiMojiTempPoint.Y = page.Height - sikiMojiTempPoint.Y;

            Point plusPoint = ScaleConverter.mm2point(rect_X, rect_Y);
            plusPoint.Y += 9;
            plusPoint.Y = page.Height - plusPoint.Y;

            // At i = 3, 6 and 9 the cursor moves 4.5, a 9-point dash is drawn, the cursor moves
            // another 4.5 and then the box is drawn. The fourth box therefore starts at 158.76 +
            // 3*18 + 18 = 230.76, and the whole frame spans 12*18 + 3*18 = 270 points.
            for (int i = 0; i < 12; i++) {
                if (i >= 1 && i % 3 == 0) {
                    gomuTempPoint.X += 4.5;
                    sikiMojiTempPoint.X = gomuTempPoint.X;
                    plusPoint.X = gomuTempPoint.X + 9;
                    Draw_Line(cb, sikiMojiTempPoint, plusPoint);
                    gomuTempPoint.X += 9;
                    gomuTempPoint.X += 4.5;
                    Draw_Rectangle(cb, gomuTempPoint);
                    gomuTempPoint.X += rect_width;
                }
                else {
                    Draw_Rectangle(cb, gomuTempPoint);
                    gomuTempPoint.X += rect_width;
                }
            }
        }

        /// <summary>
        /// Draws the V2 frame: twelve 20-by-25 boxes in groups of three, with the dash 12.5 points
        /// below the top, at half the box height.
        /// </summary>
        public void Draw_Sikibetu_WakuV2(PdfContentByte cb, PdfImportedPage page) {
            //左下座標を取得（横書きなので、左下が0,0
            Point gomuTempPoint = ScaleConverter.mm2point(rectV2_X, rectV2_Y);
            //y座標を逆さに。
            gomuTempPoint.Y = page.Height - gomuTempPoint.Y;

            //左下座標を取得（+-の＋座標を取得。
            Point sikiMojiTempPoint = ScaleConverter.mm2point(rectV2_X,rectV2_Y);
            sikiMojiTempPoint.Y += 12.5;
            sikiMojiTempPoint.Y = page.Height - sikiMojiTempPoint.Y;

            Point plusPoint = ScaleConverter.mm2point(rectV2_X, rectV2_Y);
            plusPoint.Y += 12.5;
            plusPoint.Y = page.Height - plusPoint.Y;

            for (int i = 0; i < 12; i++) {
                // At a group boundary the dash starts on the previous box's right edge and runs 9
                // points, and the next box begins where the dash ends, so the dash fills the whole
                // gap. The frame spans 12*20 + 3*9 = 267 points.
                if (i >= 1 && i % 3 == 0) {
                    sikiMojiTempPoint.X = gomuTempPoint.X;
                    plusPoint.X = gomuTempPoint.X + 10 - 1;
                    Draw_Line(cb, sikiMojiTempPoint, plusPoint);
                    gomuTempPoint.X += 10;
                    gomuTempPoint.X -= 1;
                    Draw_RectangleV2(cb, gomuTempPoint);
                    gomuTempPoint.X += rectV2_width;
                }
                else {
                    Draw_RectangleV2(cb, gomuTempPoint);
                    gomuTempPoint.X += rectV2_width;
                }
            }
        }

        /// <summary>
        /// Draws InputChrs[0] to InputChrs[11] centred over the original frame, so the array needs
        /// at least twelve characters; a shorter one throws IndexOutOfRangeException, which is not
        /// caught here.
        /// </summary>
        public void Draw_Sikibetu(PdfContentByte cb, PdfImportedPage page, char[] InputChrs, string fontname) {
            //左下座標を取得（横書きなので、左下が0,0
            Point gomiKinPoint = ScaleConverter.mm2point(SikiNum_X, SikiNum_Y);
            //y座標を逆さに。
            gomiKinPoint.Y = page.Height - gomiKinPoint.Y;
            // Inside a group each character sits 2.75 past the cursor, and the cursor then moves
            // 15.25, an 18-point pitch that matches rect_width; at a group boundary the offset
            // before drawing is 20.25 instead. With SikiNum_X 58 (164.43 points) the first
            // character lands at 167.18 and the fourth at 238.68, against boxes that start at
            // 158.76 and 230.76.
            for (int t = 0; t < 12; t++) {
                if (t >= 1 && t % 3 == 0) {
                    gomiKinPoint.X += 2.25;
                    gomiKinPoint.X += 9;
                    gomiKinPoint.X += 9;
                    //キリを表示
                    cb.BeginText();
                    //pdfcontentbyteにfontfileを入れる。
                    iTextSharp.text.pdf.BaseFont bfStamp5 = iTextSharp.text.pdf.BaseFont.CreateFont(fontname, "Identity-H", true);
                    cb.SetFontAndSize(bfStamp5, stringsize);
                    cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, InputChrs[t].ToString(), (float)gomiKinPoint.X, (float)gomiKinPoint.Y, 0);
                    cb.EndText();
                    gomiKinPoint.X += gyoukan;
                    gomiKinPoint.X += 0.25;
                }
                else {
                    gomiKinPoint.X += 2.75;
                    //キリを表示
                    cb.BeginText();
                    //pdfcontentbyteにfontfileを入れる。
                    iTextSharp.text.pdf.BaseFont bfStamp5 = iTextSharp.text.pdf.BaseFont.CreateFont(fontname, "Identity-H", true);
                    cb.SetFontAndSize(bfStamp5, stringsize);
                    cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, InputChrs[t].ToString(), (float)gomiKinPoint.X, (float)gomiKinPoint.Y, 0);
                    cb.EndText();
                    gomiKinPoint.X += gyoukan;
                    gomiKinPoint.X += 0.25;
                }
            }
        }
        
        /// <summary>
        /// V2 form of Draw_Sikibetu with the same twelve-character precondition, using the
        /// SikiNumV2 position and stringsize_codeV2.
        /// </summary>
        public void Draw_SikibetuV2(PdfContentByte cb, PdfImportedPage page, char[] InputChrs, string fontname) {
            //左下座標を取得（横書きなので、左下が0,0
            Point gomiKinPoint = ScaleConverter.mm2point(SikiNumV2_X, SikiNumV2_Y);
            //y座標を逆さに。
            gomiKinPoint.Y = page.Height - gomiKinPoint.Y;
            // Inside a group the offset is 3 and the step 17, a 20-point pitch that matches
            // rectV2_width; at a group boundary the offset is 12.5. With SikiNumV2_X 55 (155.925
            // points) the first character lands at 158.925 and the fourth at 228.425, against box
            // starts of 150.255 and 219.255.
            for (int t = 0; t < 12; t++) {
                if (t >= 1 && t % 3 == 0) {
                    gomiKinPoint.X += 2.5;
                    gomiKinPoint.X += 10;
                    //キリを表示
                    cb.BeginText();
                    //pdfcontentbyteにfontfileを入れる。
                    iTextSharp.text.pdf.BaseFont bfStamp5 = iTextSharp.text.pdf.BaseFont.CreateFont(fontname, "Identity-H", true);
                    cb.SetFontAndSize(bfStamp5, stringsize_codeV2);
                    cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, InputChrs[t].ToString(), (float)gomiKinPoint.X, (float)gomiKinPoint.Y, 0);
                    cb.EndText();
                    gomiKinPoint.X += gyoukanV2 + 2;
                }
                else {
                    gomiKinPoint.X += 3;
                    //キリを表示
                    cb.BeginText();
                    //pdfcontentbyteにfontfileを入れる。
                    iTextSharp.text.pdf.BaseFont bfStamp5 = iTextSharp.text.pdf.BaseFont.CreateFont(fontname, "Identity-H", true);
                    cb.SetFontAndSize(bfStamp5, stringsize_codeV2);
                    cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, InputChrs[t].ToString(), (float)gomiKinPoint.X, (float)gomiKinPoint.Y, 0);
                    cb.EndText();
                    gomiKinPoint.X += gyoukanV2 + 2;
                }
            }
        }

        //ひとつの動作にかかわる部分を関数として書き出して、整理します。
        public void WritingFixedString(PdfContentByte cb, PdfImportedPage page, string fontname) {
            //スタンプを出力するときのx座標を取得する。
            try {
                // Draws 記 at Ki_X, Ki_Y, then the six label characters from Siki_Point_X,
                // Siki_Point_Y, each centred sikikuhaku (20 points) right of the one before. One
                // BaseFont is built and reused for all seven glyphs. Any exception, for example
                // from font creation, is swallowed, and drawing stops at that point.
                Point kiMojiTempPoint = ScaleConverter.mm2point(Ki_X, Ki_Y);
                Point pointTempPoint = ScaleConverter.mm2point(Siki_Point_X, Siki_Point_Y);
                //y座標を逆さに。反転
                kiMojiTempPoint.Y = page.Height - kiMojiTempPoint.Y;
                //登記識別情報の座標^^;
                pointTempPoint.Y = page.Height - pointTempPoint.Y;
                string tmpString = "登記識別情報";
                char[] chrKisanko = tmpString.ToCharArray();
                //キリを表示
                cb.BeginText();
                //pdfcontentbyteにfontfileを入れる。
                iTextSharp.text.pdf.BaseFont bfStamp2 = iTextSharp.text.pdf.BaseFont.CreateFont(fontname, "Identity-H", true);
                cb.SetFontAndSize(bfStamp2, stringsize);
                cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, "記", (float)kiMojiTempPoint.X, (float)kiMojiTempPoint.Y, 0);
                cb.EndText();

                for (int iLoop = 0; iLoop < chrKisanko.Length; iLoop++) {
                    //スタンプ部（登記識別情報）を出力
                    cb.BeginText();
                    cb.SetFontAndSize(bfStamp2, stringsize);
                    //前景色→横位置→縦→角度[略可]
                    cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, chrKisanko[iLoop].ToString(), (float)pointTempPoint.X, (float)pointTempPoint.Y, 0);
                    cb.EndText();
                    pointTempPoint.X += sikikuhaku;
                }
            }
            catch (Exception) {

            }
        }

        /// <summary>
        /// 「記」と「登記識別情報」の描画
        /// </summary>
        public void WritingFixedStringV2(PdfContentByte cb, PdfImportedPage page, string fontname) {
            //スタンプを出力するときのx座標を取得する。
            try {
                // Same steps as WritingFixedString at the V2 positions. Only 記 uses stringsizeV2;
                // the label characters keep stringsize and the sikikuhaku spacing of the original
                // layout.
                Point kiMojiTempPoint = ScaleConverter.mm2point(KiV2_X, KiV2_Y);
                Point pointTempPoint = ScaleConverter.mm2point(SikiV2_Point_X, SikiV2_Point_Y);
                //y座標を逆さに。反転
                kiMojiTempPoint.Y = page.Height - kiMojiTempPoint.Y;
                //登記識別情報の座標^^;
                pointTempPoint.Y = page.Height - pointTempPoint.Y;
                string tmpString = "登記識別情報";
                char[] chrKisanko = tmpString.ToCharArray();
                //キリを表示
                cb.BeginText();
                //pdfcontentbyteにfontfileを入れる。
                iTextSharp.text.pdf.BaseFont bfStamp2 = iTextSharp.text.pdf.BaseFont.CreateFont(fontname, "Identity-H", true);
                cb.SetFontAndSize(bfStamp2, stringsizeV2);
                cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, "記", (float)kiMojiTempPoint.X, (float)kiMojiTempPoint.Y, 0);
                cb.EndText();

                for (int iLoop = 0; iLoop < chrKisanko.Length; iLoop++) {
                    //スタンプ部（登記識別情報）を出力
                    cb.BeginText();
                    cb.SetFontAndSize(bfStamp2, stringsize);
                    //前景色→横位置→縦→角度[略可]
                    cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, chrKisanko[iLoop].ToString(), (float)pointTempPoint.X, (float)pointTempPoint.Y, 0);
                    cb.EndText();
                    pointTempPoint.X += sikikuhaku;
                }
            }
            catch (Exception) {

            }

        }



        /// <summary>
        /// Opens pagecount new pages and writes inputarray[i] on page i, so inputarray needs at
        /// least pagecount entries. The font path comes from getTTFfile and has ",0" appended, a
        /// face index in iTextSharp's font-name syntax.
        /// </summary>
        public void AddNewPage(Document doc, PdfContentByte cb, iTextSharp.text.pdf.PdfImportedPage page, int pagecount,
            string[] inputarray, Point startpoint, double size, string tytle, double tytlesize, double space) {
            Legal.Util.Font.getTTFfile getfiles = new Legal.Util.Font.getTTFfile();
            string fontname = getfiles.GetTTFfile();

            char[] tmp = new char[0];
            int hankakunum = 0;
            tmp = tytle.ToCharArray();
            for (int i = 0; i < tytle.Length; i++) {
                hankakunum += sjisEnc.GetByteCount(tmp[i].ToString());
            }
            //文字数、tytlesize分の行の長さをはじいている。
            double count = ((page.Width * 2) - (hankakunum * tytlesize)) / 4;

            for (int i = 0; i < pagecount; i++) {
                doc.NewPage();

                //表題が何か入っていたら、
                if (tytlesize != 0) {
                    if (i == 0) {
                        cb.BeginText();
                        //pdfcontentbyteにfontfileを入れる。
                        iTextSharp.text.pdf.BaseFont bfStamp2; bfStamp2 = iTextSharp.text.pdf.BaseFont.CreateFont(fontname + ",0", "Identity-H", true);
                        cb.SetFontAndSize(bfStamp2, (float)tytlesize);
                        cb.ShowTextAligned(PdfContentByte.ALIGN_LEFT, tytle, (float)count, (float)(startpoint.Y), 0);

                        cb.EndText();
                        startpoint.Y -= tytlesize + space;
                    }
                    else if (i == 1) {
                        startpoint.Y += tytlesize + space;
                    }
                }
                //ページに文字列を書き込む
                Draw_String(inputarray[i], startpoint, cb, fontname + ",0", (float)size);

            }
        }

        /// <summary>
        /// 行数を数えます。
        /// </summary>
        public int LineCount(System.IO.StringReader rs) {
            // Reads the reader to its end and returns how many lines ReadLine yields. An empty
            // string gives 0, and a trailing break adds no extra line, so "a\r\nb\r\n" counts 2.
            // The reader is left at its end.
            string tmp = string.Empty;
            int Line = 0;
            while (rs.Peek() > -1) {
                //改行コードを読み飛ばす。
                tmp = rs.ReadLine();
                Line++;
            }
            return Line;
        }
        

        /// <summary>
        /// 一行のバイト数がmaxletternumを超えたら改行を入れた文字列を作ります。
        /// </summary>
        public string MakeNewInput(string input, int maxletternum) {
            // Rebuilds input line by line, breaking any line whose Shift_JIS byte total passes
            // maxletternum, and joins the results with \r\n. Source breaks are expected to be
            // \r\n, since two characters are stripped after each source line. An empty input
            // returns null, because the final two-character trim fails when nothing was built; any
            // other exception also returns null.
            string tmp = string.Empty;
            string sendString = string.Empty;
            int count = 0;
            int kosu = 0;
            //半角全角両用の１バイト文字数
            int bytecount = 0;
            try {
                while (input.Length > 0) {
                    System.IO.StringReader sr = new System.IO.StringReader(input);
                    //一行を調べる
                    tmp = sr.ReadLine();

                    //一文字ずつ分析して、一行の領域の長さを長くしていく。
                    char[] chkchr = new char[0];
                    chkchr = tmp.ToCharArray();
                    //半角全角関係なく、バイト数を足していき、maxletternumを超えたら、次の行にいく。
                    count = 0;
                    kosu = 0;
                    // The limit is checked before a character is added, so a line keeps taking
                    // characters until its count already exceeds maxletternum. With maxletternum
                    // 10 and full-width text, six characters (12 bytes) stay on the line and the
                    // seventh starts the next one.
                    for (; kosu < tmp.Length; kosu++) {
                        bytecount = sjisEnc.GetByteCount(chkchr[kosu].ToString());
                        if (count > maxletternum)
                            break;
                        //現在の行の文字を一時保存
                        sendString += chkchr[kosu].ToString();
                        count += bytecount;
                    }
                    sendString += "\r\n";
                    // kosu characters are cut from the front of input. When the whole line fitted,
                    // the remainder starts with that line's \r\n, which is removed; when the line
                    // was split, the rest stays and becomes the next output line. An empty source
                    // line has nothing to cut, so its two break characters are removed directly.
                    if (tmp != string.Empty) {
                        input = input.Substring(kosu, input.Length - kosu);
                        if (input != string.Empty && input.Length > 1 && input.Substring(0, 2) == "\r\n") {
                            input = input.Substring(2, input.Length - 2);
                        }
                    }
                    else {
                        //空白行だった場合
                        input = input.Substring(2, input.Length - 2);
                    }
                }
                // Drops the \r\n that was added after the last line.
                sendString = sendString.Substring(0, sendString.Length - 2);
                return sendString;
            }
            catch (Exception) {
                return null;
            }
        }
        
        //上の範囲を超えるページ数になるなら改ページする

        /// <summary>
        /// 一行当たりの横幅　縦幅が求められた状態でおこなわれるべき。
        /// </summary>
        public string[] SeparatedInput(string input, int linecount, int pagelinemax,int pagecount, double tytlesize, double size) {
            // Splits input into pagecount strings of whole lines, each without a trailing \r\n.
            // linecount is the total number of lines, as LineCount returns it, and pagelinemax is
            // how many lines one page holds. Any exception returns null, including the one raised
            // when a page is reached with no lines left.
            try {
                System.IO.StringReader sr = new System.IO.StringReader(input);
                string[] tmpinput = new string[pagecount];
                int count = 0;
                int space;
                //表題の行で印刷できる数もpagelinemaxからのマイナス調整
                if (tytlesize != 0) {
                    if ((int)Math.Ceiling(size) >= 20) {
                        space = 2;
                        count = pagelinemax - space;
                    }
                    else if ((int)Math.Ceiling(size) > 10 && (int)Math.Ceiling(size) < 20) {
                        space = 4;
                        count = pagelinemax - space;
                    }
                    else {
                        space = 5;
                        count = pagelinemax - space;
                    }
                }
                else {
                    count = pagelinemax;
                }

                // linecount drops only when a page is filled, so the first page whose remaining
                // count fits takes all the rest. With 90 lines, pagelinemax 40 and a 36-line first
                // page, the pages hold 36, 40 and 14 lines, so pagecount must be 3.
                for (int i = 0; i < pagecount; i++) {
                    string one = string.Empty;
                    int j = 0;
                    if (i == 0) {
                        if (linecount > count) {
                            for (; count != j; j++) {
                                //strを後ろへ足す。
                                one = one + sr.ReadLine() + "\r\n";
                            }
                            //改行を削減
                            one = one.Substring(0, one.Length - 2);
                            linecount = linecount - count;
                        }
                        else {
                            while (linecount != j) {
                                one = one + sr.ReadLine() + "\r\n";
                                j++;
                            }
                            one = one.Substring(0, one.Length - 2);
                        }
                        tmpinput[i] = one;
                    }
                    else {
                        if (linecount > pagelinemax) {
                            for (; pagelinemax != j; j++) {
                                //strを後ろへ足す。
                                one = one + sr.ReadLine() + "\r\n";
                            }
                            //改行を削減
                            one = one.Substring(0, one.Length - 2);
                            linecount = linecount - pagelinemax;
                        }
                        else {
                            while (linecount != j) {
                                one = one + sr.ReadLine() + "\r\n";
                                j++;
                            }
                            one = one.Substring(0, one.Length - 2);
                        }
                        tmpinput[i] = one;
                    }
                }
                return tmpinput;
            }
            catch (Exception) {
                return null;
            }
        }
    }
}
