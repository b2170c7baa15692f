using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool
{
    /// <summary>
    /// ゥ｡<para>
    /// 庁離寄銜肢後ちの
    /// ViewModel
    /// </para>
    /// </summary>
    /// 
    public class TkjFInfVM
    {
        private FudousanInformer fi = null;
        /// <summary>
        /// ゥ｡<para>
        /// 庁離寄銜肢後ちの
        /// ViewModel
        /// </para>
        /// </summary>
        /// 
        /// <param name="fi">
        /// ゥ｡<para>
        /// FudousanInformer
        /// </para>
        /// <para>
        /// 内容忰廛 null
        /// </para>
        /// </param>
        /// 
        public TkjFInfVM(FudousanInformer fi)
        {
            this.fi = fi;
        }

        /// <summary>
        /// ゥ｡<para>
        /// FudousanInformer 議函函(忰
        /// </para>
        /// </summary>
        public FudousanInformer GetFudousanInformer()
        {
            return fi;
        }

        /// <summary>
        /// ゥ｡<para>
        /// 庁離寄
        /// </para>
        /// </summary>
        public string Type
        {
            get { return fi.BukkenKind; }
        }

        /// <summary>
        /// ゥ｡<para>
        /// 単惚
        /// </para>
        /// </summary>
        public string Syozai
        {
            get { return ToLGaijiStr(fi.Shozai); }
        }

        /// <summary>
        /// ゥ｡<para>
        /// 寄腎念
        /// </para>
        /// </summary>
        public string Chiban
        {
            get { return ToLGaijiStr(fi.Chiban); }
        }

        /// <summary>
        /// 寄腎念晒俊塀貧議字優ǎツ字
        /// </summary>
        private string ToLGaijiStr(string value)
        {
            // Builds the display text with outer markup spans replaced by a single placeholder
            // mark; text outside any span is kept as it is.
            string str = string.Empty;
            // Nesting depth: '&' and '<' open a span, ';' and '>' close one, and only characters
            // at depth zero are copied.
            int mode = 0;
            foreach (char c in value ?? string.Empty)
            {
                if (c == ';')
                {
                    mode--;
                    // A mark is added only when the outermost span closes, so "A&x;B" becomes
                    // "A■B" and "<a<b>>" yields one ■, not two.
                    if (mode == 0)
                    {
                        str += "■";
                    }
                }
                else if (c == '&')
                {
                    // '&' and '<' share one counter, so a span opened by '&' can be closed by '>'
                    // and the reverse.
                    mode++;
                }
                else if (c == '>')
                {
                    mode--;
                    if (mode == 0)
                    {
                        str += "■";
                    }
                }
                else if (c == '<')
                {
                    mode++;
                }
                else if (mode == 0)
                {
                    // Characters inside an open span, including the span's own text, are never
                    // copied to the output.
                    str += c;
                }
            }

            return str;
        }
    }

    /// <summary>
    /// ゥ｡<para>
    /// 庁離寄銜肢後ちの孔瑚倦
    /// ViewModel
    /// </para>
    /// </summary>
    /// 
    public class TkjFInfCollectionVM : ObservableCollection<TkjFInfVM>
    {
        /// <summary>
        /// ゥ｡<para>
        /// 庁離寄銜肢貧議娘禰議僉Ж∈コ晒俶勣嶄昴佩
        /// </para>
        /// </summary>
        /// 
        public TkjFInfCollectionVM()
        {
            // The warning starts out visible; the shown code never changes it.
            SingleLoadWarningVisibility = Visibility.Visible;
        }

        /// <summary>
        /// ゥ｡<para>
        /// 庁離寄銑棋議肢後ち幹峠倖 (ReadOnly)
        /// </para>
        /// </summary>
        public ReadOnlyObservableCollection<TkjFInfVM> BukkenList
        {
            // A new read-only wrapper is made on every get, but it views this same collection, so
            // later Add calls show through it.
            get { return new ReadOnlyObservableCollection<TkjFInfVM>(this); }
        }

        /// <summary>
        /// ゥ｡<para>
        /// FudousanInformerCollection 議強梓    (TkjFInfVM 議強梓魁
        /// </para>
        /// </summary>
        /// 
        /// <param name="fic">
        /// ゥ｡<para>
        /// FudousanInformerCollection
        /// </para>
        /// <para>
        /// 内容忰廛 null
        /// </para>
        /// </param>
        /// 
        public void Load(FudousanInformerCollection fic)
        {
            // Each record gets one wrapper in the order the collection enumerates; the list is not
            // cleared first, so loading twice keeps the old entries.
            foreach (FudousanInformer fi in fic)
            {
                TkjFInfVM tkjfvm = new TkjFInfVM(fi);
                this.Add(tkjfvm);
            }
        }

        /// <summary>
        /// ゥ｡<para>
        /// 製壙依議喟旋
        /// </para>
        /// </summary>
        public IList SelectedItems { get; set; }

        /// <summary>
        /// ゥ｡<para>
        /// 製壙依議喟旋
        /// </para>
        /// </summary>
        public TkjFInfVM SelectedItem { get; set; }

        /// <summary>
        /// ゥ｡<para>
        /// 娘禰譜崔警頭貧悶Ы
        /// </para>
        /// </summary>
        public Visibility SingleLoadWarningVisibility { get; set; }
    }
}
