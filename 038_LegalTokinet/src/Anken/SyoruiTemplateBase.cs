/*
 * Base for editable document templates whose text holds 【name】 placeholders. Init sets the current
 * and initial text, and Text raises change notification for binding. GetText fills placeholders
 * from a dictionary and turns line endings into CRLF, and ResetCmd restores the initial text after
 * a Yes. Load and Save only open the file and hand the reader or writer to virtual methods that
 * derived classes override.
 */
using System;
using System.Collections.Generic;
using System.IO;

using JalsaLia.Util.IO;

using Legal.G2Bridge.G2ENV;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using System.Windows;

namespace Legal.Tokinet.Anken
{
    /// <summary>
    /// 書類テンプレート基底クラス
    /// </summary>
    public abstract class SyoruiTemplateBase : JalsaLia.UI.Core.Util.VMBase
    {
        #region フィールド

        /// <summary>初期テキスト</summary>
        protected string _initText;
        /// <summary>テキスト</summary>
        private string _text;

        #endregion フィールド
        /// <summary>
        /// 初期化します
        /// </summary>
        /// <param name="initText">初期テキスト</param>
        protected void Init(string initText)
        {
            // GetText needs a non-null Text, so Init or the setter must supply it first.
            _initText = initText;
            _text = initText;
        }

        /// <summary>
        /// テキストを取得または設定します
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    OnPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// テキストを取得します
        /// </summary>
        /// <param name="hensuulist">変数値リスト</param>
        public string GetText( Dictionary<string, string> hensuulist)
        {
            string line = this.Text;

            // An inserted value is searched again once, so its own 【name】s are filled, but what
            // those insert is not expanded again.
            int posh = line.IndexOf('【');
            // End of the most recently inserted value. A 【 found before this position lies inside
            // inserted text, and whatever it inserts is not searched again.
            int nestEnd = -1;
            while (posh >= 0)
            {
                int posm = line.IndexOf('】', posh);
                if (posm < 0)
                {
                    // An unmatched 【 ends the scan, leaving it and the rest of the text as is.
                    break;
                }
                string henk = string.Empty;
                try
                {
                    // A name missing from the dictionary, or a null dictionary, makes the lookup
                    // throw. The placeholder is then replaced by an empty string.
                    henk = hensuulist[line.Substring(posh + 1, posm - posh - 1)];
                }
                catch
                {
                    //処理しない
                }
                // For example, "A【x】B" with x = "1" gives posh 1 and posm 3, and the line becomes
                // "A1B".
                line = line.Substring(0, posh) + henk + line.Substring(posm + 1);

                if (posh < nestEnd)
                {
                    // Inside inserted text: nestEnd is shifted by the length change and the search
                    // continues after the new value. For example, with a = "【b】" and b = "z",
                    // "【a】" first becomes "【b】" with nestEnd 3. Then 0 < 3 gives "z", nestEnd 1
                    // and a search from 1.
                    nestEnd += henk.Length - (posm + 1 - posh);
                    posh = line.IndexOf('【', posh + henk.Length);
                }
                else
                {
                    nestEnd = posh + henk.Length;
                    // Outside inserted text: the search restarts at posh, so the inserted value
                    // itself is scanned once, and nestEnd marks its end.
                    posh = line.IndexOf('【', posh);
                }
            }

            // Turning CRLF into LF first keeps existing pairs from becoming CR CR LF in the next
            // step. The result uses CRLF throughout, and a lone CR is left alone.
            line = line.Replace("\r\n", "\n");
            line = line.Replace("\n", "\r\n");

            return line;
        }

        ////////////////////////////////////////////////////////////////////////////////
        // 初期化
        //
        private ICommand _resetCmd;
        public ICommand ResetCmd
        {
            get
            {
                if (_resetCmd == null)
                {
                    _resetCmd = new RelayCommand(OnReset);
                }
                return _resetCmd;
            }
        }

        /// <summary>
        /// 初期化コマンドを実行
        /// </summary>
        public void OnReset(object parameter)
        {
            try
            {
                // Only Yes resets; any exception from the message box or the Text setter is
                // swallowed.
                if (MessageBox.Show("初期化します。よろしいですか？", "データ初期化", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    this.Text = _initText;
                }
            }
            catch
            {
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        // 読込・保存
        //
        /// <summary>
        /// ファイルからロードします
        /// </summary>
        public void Load(string file)
        {
            // A missing file leaves the current text unchanged instead of throwing.
            if (System.IO.File.Exists(file) == false)
            {
                return;
            }
 	        using (StreamReader sr = new StreamReader(file))
            {
                LoadFromTextReader(sr);
            }
        }
        /// <summary>
        /// ファイルに保存します
        /// </summary>
        public void Save(string file)
        {
            // The stream from IOUtils.GetOutputStream is closed together with the writer when the
            // using block ends.
            using (TextWriter textwriter = new StreamWriter(IOUtils.GetOutputStream(file)))
            {
                SaveToTextWriter(textwriter);
            }
        }

        /// <summary>
        /// Empty by default, so Load and Save do nothing with file contents unless a derived class
        /// overrides these.
        /// </summary>
        public virtual void LoadFromTextReader(TextReader textreader)
        {
        }
        public virtual void SaveToTextWriter(TextWriter outputWriter)
        {
        }
    }

    
}
