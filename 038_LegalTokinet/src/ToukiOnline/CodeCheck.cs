/*
 * Finds the characters of a string that have a matching <code>_o.bmp image in JpegFolder, but only
 * when no JIS2004 font is installed, and shows them in a modal dialog. Check returns CodeCheckItem
 * letter/code pairs, and CodeCheckCollection ties such items to an XPath. ShowCodeCheck wraps an
 * array of collections in CodeCheckGroupVM and CodeCheckCollectionVM objects and binds them as the
 * dialog's DataContext. CopyCodeBMP separately copies a prepared Jis90\<code>_n.bmp to a
 * destination folder as <code>.bmp.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;

using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.Tokinet.DataModel;

namespace Legal.Tokinet.ToukiOnline
{
    /// <summary>
    /// 文字チェック
    /// </summary>
    class CheckCode
    {
        /// <summary>
        /// JIS2004環境ならtrue
        /// </summary>
        public bool IsJis2004 { get { return Jis2004FontChecker.IsInstalled2004(); } }

        /// <summary>
        /// JIS90環境ならtrue
        /// </summary>
        public bool IsJis90 { get { return !IsJis2004; } }

        /// <summary>
        /// 文字をJIS90で出力できるかどうか確認する
        /// </summary>
        /// <param name="s">確認する文字列</param>
        /// <returns></returns>
        public CodeCheckItem[] Check(string s)
        {
            // In a JIS2004 environment nothing is checked and null is returned rather than an
            // empty array, so callers must test for null. Under JIS90 an array is always returned,
            // and it is empty when no character has an image.
            if (IsJis90)
            {
                List<CodeCheckItem> items = new List<CodeCheckItem>();
                // Each UTF-16 code unit is converted on its own, so a character outside the basic
                // plane is looked up as two separate halves.
                foreach (char c in s)
                {
                    string code = AnkenUtility.Instance.ConvMojiToCode(c.ToString());
                    string path = Path.Combine(AnkenUtility.Instance.JpegFolder,code + "_o.bmp");
                    // The presence of the _o image is the only test; a letter occurring twice in s
                    // produces two items with the same code.
                    if(File.Exists(path))
                    {
                        CodeCheckItem item = new CodeCheckItem(c.ToString(), code);
                        items.Add(item);
                    }
                }

                return items.ToArray();
            }

            return null;
        }

        /// <summary>
        /// 画像のコピー
        /// 利用時はJIS90環境でのみ利用する
        /// </summary>
        /// <param name="code"></param>
        /// <param name="dst"></param>
        public void CopyCodeBMP(string code, string dst)
        {
            // Source is JpegFolder\Jis90\<code>_n.bmp and the target is dst\<code>.bmp, the same
            // name form ConvertExfont writes.
            string src = Path.Combine(Path.Combine(AnkenUtility.Instance.JpegFolder, "Jis90"), code + "_n.bmp");
            if(File.Exists(src))
            {
                try
                {
                    // File.Copy without overwrite throws when the target already exists; that and
                    // any other failure are swallowed, so an existing file is kept and the caller
                    // gets no signal.
                    File.Copy(src, Path.Combine(dst, code + ".bmp"));
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// JIS90で出力できない文字チェック、表示
        /// </summary>
        /// <param name="group">チェック項目</param>
        /// <returns>true=気にせず続行、false=中断</returns>
        public bool? ShowCodeCheck(CodeCheckCollection[] group)
        {
            CodeCheckDialog dlg = new CodeCheckDialog();
            CodeCheckGroupVM vm = new CodeCheckGroupVM(group);
            // The main window owns the dialog only when it exists and is not itself a
            // CodeCheckDialog; otherwise the dialog opens centred on the screen.
            if (Application.Current.MainWindow != null && Application.Current.MainWindow.GetType()!=dlg.GetType())
            {
                dlg.Owner = Application.Current.MainWindow;
            }
            else
            {
                dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            dlg.DataContext = vm;

            // Blocks until the dialog closes and passes its nullable result through unchanged;
            // null is possible besides true and false.
            return dlg.ShowDialog();
        }
    }

    /// <summary>
    /// Binding用で使うグループ、VM
    /// </summary>
    public class CodeCheckGroupVM
    {
        /// <summary>
        /// group must not be null; each collection becomes one CodeCheckCollectionVM, kept in the
        /// same order.
        /// </summary>
        public CodeCheckGroupVM(CodeCheckCollection[] group)
        {
            List<CodeCheckCollectionVM> vmItems = new List<CodeCheckCollectionVM>();
            foreach (CodeCheckCollection cl in group)
            {
                CodeCheckCollectionVM clVm = new CodeCheckCollectionVM(cl);
                vmItems.Add(clVm);
            }
            Items = vmItems;
        }

        /// <summary>
        /// 文字チェック
        /// </summary>
        public List<CodeCheckCollectionVM> Items { get; private set; }
    }

    /// <summary>
    /// 文字位置とそこにあるチェック項目
    /// </summary>
    public class CodeCheckCollectionVM
    {
        CodeCheckCollection collection;
        public CodeCheckCollectionVM(CodeCheckCollection collection)
        {
            // Items is built once here, so later replacement of collection.Codes through its
            // public setter is not reflected, while NodeName always reads the wrapped collection's
            // current XPath.
            List<CodeCheckItemVM> items = new List<CodeCheckItemVM>();
            foreach(CodeCheckItem c in collection.Codes)
            {
                CodeCheckItemVM cVm = new CodeCheckItemVM(c);
                items.Add(cVm);
            }
            this.collection = collection;
            Items = items;
        }

        /// <summary>
        /// 文書コードのXPath
        /// </summary>
        public string NodeName{ get { return collection.XPath; } }

        /// <summary>
        /// 文字チェック
        /// </summary>
        public List<CodeCheckItemVM> Items { get; private set; }
    }

    /// <summary>
    /// 文字コードをXPathに関連付ける
    /// </summary>
    public class CodeCheckCollection
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="xpath">文書コードのXPath</param>
        /// <param name="codes">文字チェック</param>
        public CodeCheckCollection(string xpath, CodeCheckItem[] codes)
        {
            XPath = xpath;
            Codes = codes;
        }

        /// <summary>
        /// 文書コードのXPath
        /// </summary>
        public string XPath { get; private set; }

        /// <summary>
        /// 文字チェック
        /// </summary>
        public CodeCheckItem[] Codes { get; set; }
    }

    /// <summary>
    /// 文字コード
    /// </summary>
    public class CodeCheckItem
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="letter">文字</param>
        /// <param name="code">コード</param>
        public CodeCheckItem(string letter, string code)
        {
            Letter = letter;
            Code = code;
        }
        /// <summary>
        /// 文字
        /// </summary>
        public string Letter { get; private set; }

        /// <summary>
        /// 文書コード
        /// </summary>
        public string Code { get; private set; }
    }
}
