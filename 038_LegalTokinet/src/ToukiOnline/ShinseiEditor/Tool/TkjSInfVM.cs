using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool
{
    /// <summary>
    /// ゥ｡<para>
    /// 云參わ銀寞ちの
    /// ViewModel
    /// </para>
    /// </summary>
    /// 
    public class TkjSInfVM
    {
        private ShougyouInformer si = null;
        /// <summary>
        /// ゥ｡<para>
        /// 云參わ銀寞ちの
        /// ViewModel
        /// </para>
        /// </summary>
        /// 
        /// <param name="si">
        /// ゥ｡<para>
        /// ShougyouInformer
        /// </para>
        /// <para>
        /// 内容忰廛 null
        /// </para>
        /// </param>
        /// 
        public TkjSInfVM(ShougyouInformer si)
        {
            this.si = si;
        }

        /// <summary>
        /// ゥ｡<para>
        /// ShougyouInformer 議函函(忰
        /// </para>
        /// </summary>
        public ShougyouInformer GetShougyouInformer()
        {
            return si;
        }

        /// <summary>
        /// ゥ｡<para>
        /// 云念
        /// </para>
        /// </summary>
        public string Name
        {
            get { return ToLGaijiStr(si.Shougou); }
        }

        /// <summary>
        /// ゥ｡<para>
        /// 悶恷
        /// </para>
        /// </summary>
        public string Addr
        {
            get { return ToLGaijiStr(si.Shozai); }
        }

        /// <summary>
        /// ゥ｡<para>
        /// 芯
        /// </para>
        /// </summary>
        public string Toukisho
        {
            // Reads the name through the Toukisho object; an unset object gives an empty name.
            get { return si.Toukisho == null ? string.Empty : si.Toukisho.ToukisyoName; }
        }

        /// <summary>
        /// ゥ｡<para>
        /// 煤羨埖催
        /// </para>
        /// </summary>
        public string KaishaNo
        {
            get { return si.Order; }
        }

        /// <summary>
        /// ゥ｡<para>
        /// 云參わ銀
        /// </para>
        /// </summary>
        public string Shubetsu
        {
            get { return si.KaishaType; }
        }

        /// <summary>
        /// 云參わ銀晒俊塀貧議字優ǎツ字
        /// </summary>
        private string ToLGaijiStr(string value)
        {
            // Builds the display text from company fields, where each outer markup span becomes
            // one placeholder mark.
            string str = string.Empty;
            // Depth counter shared by both span styles: '&' and '<' add one, while ';' and '>'
            // take one away.
            int mode = 0;
            foreach (char c in value ?? string.Empty)
            {
                if (c == ';')
                {
                    mode--;
                    // A mark is added only when the depth returns to zero, so "X&y;Z" gives "X■Z"
                    // and nested "<p<q>>" gives one ■.
                    if (mode == 0)
                    {
                        str += "■";
                    }
                }
                else if (c == '&')
                {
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
                    // Only text at depth zero is copied; everything inside a span, including the
                    // span's text, is dropped.
                    str += c;
                }
            }

            return str;
        }
    }

    /// <summary>
    /// ゥ｡<para>
    /// 云參わ銀僉Ж∈コ寞ちの孔瑚倦
    /// ViewModel
    /// </para>
    /// </summary>
    /// 
    public class TkjSInfCollectionVM : ObservableCollection<TkjSInfVM>
    {
        /// <summary>
        /// ゥ｡<para>
        /// 云參わ銀僉Ж∈コ晒俶勣嶄昴佩
        /// </para>
        /// </summary>
        /// 
        public TkjSInfCollectionVM()
        {
            // Starts visible; nothing in this class hides it.
            SingleLoadWarningVisibility = Visibility.Visible;
        }

        /// <summary>
        /// ゥ｡<para>
        /// 云參わ銑棋議寞ち幹峠倖 (ReadOnly)
        /// </para>
        /// </summary>
        public ReadOnlyObservableCollection<TkjSInfVM> BukkenList
        {
            // Creates a fresh read-only view over this collection on each get; items added later
            // still show through it.
            get { return new ReadOnlyObservableCollection<TkjSInfVM>(this); }
        }

        /// <summary>
        /// ゥ｡<para>
        /// ShougyouInformerCollection 議強梓    (TkjSInfVM 議強梓魁
        /// </para>
        /// </summary>
        /// 
        /// <param name="sic">
        /// ゥ｡<para>
        /// ShougyouInformerCollection
        /// </para>
        /// <para>
        /// 内容忰廛 null
        /// </para>
        /// </param>
        /// 
        public void Load(ShougyouInformerCollection sic)
        {
            // Appends one wrapper per informer in enumeration order without clearing existing
            // items first.
            foreach (ShougyouInformer si in sic)
            {
                TkjSInfVM tkjsvm = new TkjSInfVM(si);
                this.Add(tkjsvm);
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
        public TkjSInfVM SelectedItem { get; set; }

        /// <summary>
        /// ゥ｡<para>
        /// 娘禰譜崔警頭貧悶Ы
        /// </para>
        /// </summary>
        public Visibility SingleLoadWarningVisibility { get; set; }
    }
}
