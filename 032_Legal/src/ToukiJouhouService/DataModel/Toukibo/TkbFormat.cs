/*
 * Describes each register layout the analyzers know as one of nine fixed instances, each combining
 * a format ID, a service category, a certificate kind, a property or commercial subtype and an
 * old/new style. The constructors are private, so the static fields are the only instances.
 * Equality and hashing look only at the format ID. FormatString assembles a readable label from
 * the stored parts, and ToString returns it.
 */
using System;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    public class TkbFormat : IEquatable<TkbFormat>
    {
        /// <summary>
        /// Has a single member, so every instance stores ZenbuJikou; no property exposes it.
        /// </summary>
        private enum Syoumeisyo
        {
            ZenbuJikou,
        }

        public static readonly TkbFormat TochiF1 = new TkbFormat(TkbFormatID.TochiF1,
            TJSServiceKubun.Fudousan, Syoumeisyo.ZenbuJikou, TkbBukkenType.Tochi,
            TkbToukiboKeisiki.Old);

        public static readonly TkbFormat TochiF2 = new TkbFormat(TkbFormatID.TochiF2,
            TJSServiceKubun.Fudousan, Syoumeisyo.ZenbuJikou, TkbBukkenType.Tochi,
            TkbToukiboKeisiki.New);

        public static readonly TkbFormat TatemonoF1 = new TkbFormat(TkbFormatID.TatemonoF1,
            TJSServiceKubun.Fudousan, Syoumeisyo.ZenbuJikou, TkbBukkenType.Tatemono,
            TkbToukiboKeisiki.Old);

        public static readonly TkbFormat TatemonoF2 = new TkbFormat(TkbFormatID.TatemonoF2,
            TJSServiceKubun.Fudousan, Syoumeisyo.ZenbuJikou, TkbBukkenType.Tatemono,
            TkbToukiboKeisiki.New);

        public static readonly TkbFormat KubunF1 = new TkbFormat(TkbFormatID.KubunF1,
            TJSServiceKubun.Fudousan, Syoumeisyo.ZenbuJikou, TkbBukkenType.Kubun,
             TkbToukiboKeisiki.Old);

        public static readonly TkbFormat KubunF2 = new TkbFormat(TkbFormatID.KubunF2,
            TJSServiceKubun.Fudousan, Syoumeisyo.ZenbuJikou, TkbBukkenType.Kubun,
            TkbToukiboKeisiki.New);

        /// <summary>
        /// Commercial formats use the second constructor, so BukkenType keeps its initializer value
        /// None, and Keisiki None makes IsNewFormat false.
        /// </summary>
        public static readonly TkbFormat Kaisya = new TkbFormat(TkbFormatID.Kaisya,
            TJSServiceKubun.Syougyou, Syoumeisyo.ZenbuJikou, TkbSyougyouType.Kaisya,
            TkbToukiboKeisiki.None);

        public static readonly TkbFormat Houjin = new TkbFormat(TkbFormatID.Houjin,
            TJSServiceKubun.Syougyou, Syoumeisyo.ZenbuJikou, TkbSyougyouType.Houjin,
            TkbToukiboKeisiki.None);

        /// <summary>
        /// Kumiai is created with the Houjin subtype, so its label differs from Houjin's only in
        /// the ID part, while Equals still tells the two apart by ID.
        /// </summary>
        public static readonly TkbFormat Kumiai = new TkbFormat(TkbFormatID.Kumiai,
            TJSServiceKubun.Syougyou, Syoumeisyo.ZenbuJikou, TkbSyougyouType.Houjin,
            TkbToukiboKeisiki.None);
        private TkbFormatID _fmtId;
        private TJSServiceKubun _skubun;
        private Syoumeisyo _syoumei;
        /// <summary>
        /// Field initializers run before the constructor body, so whichever of the two subtype
        /// fields a constructor does not set stays None.
        /// </summary>
        private TkbBukkenType _bukkenType = TkbBukkenType.None;
        private TkbSyougyouType _sygType = TkbSyougyouType.None;
        private TkbToukiboKeisiki _keisiki;
        /// <summary>
        /// Used for the real-property formats; it leaves _sygType at None.
        /// </summary>
        private TkbFormat(TkbFormatID fid, TJSServiceKubun skubun, Syoumeisyo syoumei, TkbBukkenType bknTyp, TkbToukiboKeisiki keisiki)
        {
            _fmtId = fid;
            _skubun = skubun;
            _syoumei = syoumei;
            _bukkenType = bknTyp;
            _keisiki = keisiki;
        }

        private TkbFormat(TkbFormatID fid, TJSServiceKubun skubun, Syoumeisyo syoumei, TkbSyougyouType sygTyp, TkbToukiboKeisiki keisiki)
        {
            _fmtId = fid;
            _skubun = skubun;
            _syoumei = syoumei;
            _sygType = sygTyp;
            _keisiki = keisiki;
        }

        public override string ToString()
        {
            return this.FormatString;
        }

        /// <summary>
        /// Built as ID name, then category, then subtype. TochiF2 gives "TochiF2/不動産/", then the
        /// property-type text from TkbUtil, then "/新". Kaisya gives "Kaisya/商業/" followed by the
        /// subtype text, with no old/new part.
        /// </summary>
        public string FormatString {
            get {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(this.FormatID.ToString());
                sb.Append("/");

                switch (this.ServiceKubun) {
                    case TJSServiceKubun.Fudousan:
                        sb.Append("不動産/");
                        sb.Append(this.BukkenTypeString);
                        sb.Append("/");

                        switch (this.Keisiki) {
                            case TkbToukiboKeisiki.New:
                                sb.Append("新");
                                break;
                            case TkbToukiboKeisiki.Old:
                                sb.Append("旧");
                                break;
                            default:
                                sb.Append("");
                                break;
                        }
                        break;
                    case TJSServiceKubun.Syougyou:
                        sb.Append("商業/");
                        sb.Append(this.SyougyouTypeString);
                        break;
                    default:
                        break;
                }

                return sb.ToString();
            }
        }

        public TkbFormatID FormatID {
            get {
                return _fmtId;
            }
        }

        public TJSServiceKubun ServiceKubun {
            get {
                return _skubun;
            }
        }

        public TkbBukkenType BukkenType {
            get {
                return _bukkenType;
            }
        }

        public string BukkenTypeString {
            get {
                return TkbUtil.ToBukkenTypeString(this.BukkenType);
            }
        }

        public TkbSyougyouType SyougyouType {
            get {
                return _sygType;
            }
        }

        public string SyougyouTypeString {
            get {
                return TkbUtil.ToSyougyouTypeString (this.SyougyouType);
            }
        }

        public TkbToukiboKeisiki Keisiki {
            get {
                return _keisiki;
            }
        }

        /// <summary>
        /// True only for New; both Old and None give false.
        /// </summary>
        public bool IsNewFormat {
            get {
                if(_keisiki == TkbToukiboKeisiki.New) {
                    return true;
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Compares format IDs alone; the other fields are not consulted.
        /// </summary>
        public bool Equals(TkbFormat other)
        {
            // The class does not overload ==, so this is a reference check and does not call back
            // into Equals.
            if(other == null) {
                return false;
            }

            return _fmtId.Equals(other._fmtId);
        }

        public override bool Equals(object obj)
        {
            // The as cast yields null for any object that is not a TkbFormat, which makes the
            // result false.
            TkbFormat other = obj as TkbFormat;
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// Hashes the same field Equals compares, so equal instances always share a hash code and
        /// work as dictionary keys.
        /// </summary>
        public override int GetHashCode()
        {
            return _fmtId.GetHashCode();
        }
    }
}
