/*
 * Holds one online application entry: its metadata, processing status and display strings, saved
 * as an "OLShinseiUnit" XML element and derived from the case folder under the shared context's
 * data root. The folder path is built from ShinseiType, the month of TourokuBi and the ID, and is
 * cached on first use, so those three values must be final before anything touches AnkenFolder.
 * Status moves from Sakuseichu to Sakuseizumi to Misousin as the case context, the PackageRule.xml
 * signature rule and the signature count allow, and becomes Sousinzumi once index.rdf carries an
 * application number. Data from index.rdf and PackageRule.xml is loaded lazily, at most once per
 * instance, with failures swallowed. Dialog-driven operations create, copy or edit case folders,
 * and when one fails the new folder is renamed aside with a "_" prefix.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

using JalsaLia.Util;
using Legal.Security.Crypto;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.Tokinet.ToukiOnline;
using Legal.Tokinet.ToukiOnline.ShinseiEditor;
using Legal.Tokinet.ToukiOnline.YoshikiSelect;

namespace Legal.Tokinet.OnlineShinsei.Shinsei
{
	public class OLShinseiUnit
	{
		/// <summary>
		/// 手続IDの先頭4文字から手続区分を取得します
		/// </summary>
		/// <param name="tetsuzukiID">手続ID</param>
		/// <returns>手続区分</returns>
		public static TetsudukiKubun GetTetsudukiKubun(string tetsuzukiID)
		{
			// Null or shorter IDs give Unknown; otherwise the first four characters are
			// upper-cased, so "hm05..." also maps to Fudosan.
			if (tetsuzukiID != null && tetsuzukiID.Length >= 4)
			{
				switch (tetsuzukiID.Substring(0, 4).ToUpper())
				{
					case "HM05": return TetsudukiKubun.Fudosan;
					case "HM06": return TetsudukiKubun.ShougyoHojin;
					case "HM07": return TetsudukiKubun.SKouken;
					case "HM08": return TetsudukiKubun.Saiken;
					case "HM09": return TetsudukiKubun.Kyoutaku;
					case "HM10": return TetsudukiKubun.DKousho;
					case "HM12": return TetsudukiKubun.Dousan;
					case "信託目録": return TetsudukiKubun.Mokuroku;
				}
			}
			return TetsudukiKubun.Unknown;
		}

		/// <summary>
		/// 申請オブジェクトの参照するオンライン申請Ctxの指定と、新規作成と、既存(XMLロード)処理
		/// </summary>
		private string _AnkenFolder = string.Empty;


		/// <summary>
		/// 申請オブジェクトの参照するオンライン申請Ctxの指定と新規作成のコンストラクタ
		/// </summary>
		/// <param name="shinseiType">申請書式の指定を行います(通常は、ロックオブジェクトのフォルダ名より)</param>
		public OLShinseiUnit(OLShinseiType shinseiType)
		{
			// A new entry gets a fresh GUID and the current time for both dates; nothing is read
			// from disk.
			Ctx = OLShinseiIchiranUtility.Instance.Ctx;
			ID = System.Guid.NewGuid();
			ShinseiType = shinseiType;
			TourokuBi = DateTime.Now;
			KoushinBi = TourokuBi;
		}
		/// <summary>
		/// 申請オブジェクトの参照するオンライン申請Ctxの指定と既存(XMLロード)のコンストラクタ
		/// </summary>
		/// <param name="guid">申請Id</param>
		public OLShinseiUnit(Guid guid, OLShinseiType shinseiType, DateTime toutokuBi)
		{
			// ID, ShinseiType and TourokuBi must be assigned before SyncRead, because SyncRead
			// reads AnkenFolder, which caches a path built from them.
			Ctx = OLShinseiIchiranUtility.Instance.Ctx;
			ID = guid;
			ShinseiType = shinseiType;
			TourokuBi = toutokuBi;
			KoushinBi = TourokuBi;
			bool existXML;
			// existXML stays false when the folder is missing or OLShinseiUnit.xml cannot be
			// loaded, and only then are properties rebuilt from the case info XML.
			SyncRead(out existXML);
			if (!existXML)
			{
				AnkenCtx ankenCtx = AnkenCtxManager.Instance.LoadAnkenInfoXml(AnkenFolder);
				if (ankenCtx != null)
					UpdateShinseiUnitProp(ankenCtx);
			}
			// Any status other than Sousinzumi is rechecked against index.rdf, and a non-empty
			// ShinseiBangou promotes it to Sousinzumi.
			if (SyoriStatus != OLShinseiSyoriStatus.Sousinzumi)
			{
				GetShinseiBangoAndShokaiShinseiBango();
				if (!string.IsNullOrEmpty(ShinseiBangou))
					SyoriStatus = OLShinseiSyoriStatus.Sousinzumi;
			}
		}
		/// <summary>
		/// 申請オブジェクトの参照するオンライン申請Ctxの指定と既存(XMLロード)のコンストラクタ
		/// </summary>
		/// <param name="ele">OLShinseiUnitのXElement</param>
		public OLShinseiUnit(XElement ele)
		{
			Ctx = OLShinseiIchiranUtility.Instance.Ctx;
			// ID is replaced only if the element has an "id" attribute; absent attributes leave
			// defaults such as null strings, zero counts and DateTime.MinValue.
			ID = System.Guid.Empty;
			SyncXElement(ele);
		}

		/// <summary>
		/// XElementをプロパティに反映させます。
		/// </summary>
		/// <remarks>
		/// プロパティの内容を渡されたXElementの値で上書きします。
		/// </remarks>
		/// <param name="ele"></param>
		private void SyncXElement(XElement ele)
		{
			int i;
			bool b;
			// Attributes are applied in document order; unknown names are ignored and only present
			// attributes overwrite properties.
			foreach (XAttribute att in ele.Attributes())
			{
				switch (att.Name.LocalName)
				{
					// A malformed GUID string makes the Guid constructor throw, and nothing in
					// this method catches it.
					case "id": ID = new Guid(att.Value); break;
					case "shinseitype":
						try
						{
							ShinseiType = (OLShinseiType)Enum.Parse(typeof(OLShinseiType), att.Value);
						}
						catch
						{
							// When Enum.Parse fails, the value "Otusgou" (in any case) still maps
							// to Otsugou; any other unparsable value becomes Unknown.
							if (string.Equals(att.Value, "Otusgou", StringComparison.OrdinalIgnoreCase))
							{ ShinseiType = OLShinseiType.Otsugou; }
							else
							{ ShinseiType = OLShinseiType.Unknown; }
						}
						break;
					case "syoristatus":
						try
						{
							SyoriStatus = (OLShinseiSyoriStatus)Enum.Parse(typeof(OLShinseiSyoriStatus), att.Value);
						}
						catch
						{
							SyoriStatus = OLShinseiSyoriStatus.Unknown;
						}
						break;
					case "kenmei": Kenmei = string.IsNullOrEmpty(att.Value) ? string.Empty : att.Value; break;
					case "memo": Memo = string.IsNullOrEmpty(att.Value) ? string.Empty : att.Value; break;
					case "toukisyo": Toukisyo = string.IsNullOrEmpty(att.Value) ? string.Empty : att.Value; break;
					case "toukisyocode": ToukisyoCode = string.IsNullOrEmpty(att.Value) ? string.Empty : att.Value; break;
					case "tetsudukiid": TetsudukiId = string.IsNullOrEmpty(att.Value) ? string.Empty : att.Value; break;
					case "tetsudukimei": Tetsudukimei = string.IsNullOrEmpty(att.Value) ? string.Empty : att.Value; break;
					case "youshikimei": Youshikimei = string.IsNullOrEmpty(att.Value) ? string.Empty : att.Value; break;
					case "tetsudukiShurui": TetsudukiShurui = string.IsNullOrEmpty(att.Value) ? string.Empty : att.Value; break;
					case "honnin": Honnin = string.IsNullOrEmpty(att.Value) ? string.Empty : att.Value; break;
					case "kyoutakusha": Kyoutakusha = string.IsNullOrEmpty(att.Value) ? string.Empty : att.Value; break;
					case "shinseinin": Shinseinin = string.IsNullOrEmpty(att.Value) ? string.Empty : att.Value; break;
					case "tourokubi":
						// An unparsable date falls back to DateTime.Now, which also changes the
						// month segment used in AnkenFolder.
						DateTime? dt1 = DateTimeUtility.GetDateTimeFromSimpleDateTimeString(att.Value);
						TourokuBi = dt1.HasValue ? dt1.GetValueOrDefault() : DateTime.Now;
						break;
					case "koushinbi":
						DateTime? dt2 = DateTimeUtility.GetDateTimeFromSimpleDateTimeString(att.Value);
						KoushinBi = dt2.HasValue ? dt2.GetValueOrDefault() : DateTime.Now;
						break;
					// Non-numeric counts become 0.
					case "signcount": SignCount = int.TryParse(att.Value, out i) ? i : 0; break;
					case "tempuCount": TempuCount = int.TryParse(att.Value, out i) ? i : 0; break;
					case "shinseiBangou": ShinseiBangou = string.IsNullOrEmpty(att.Value) ? string.Empty : att.Value; break;
					case "shokaiShinseiBangou": ShokaiShinseiBangou = string.IsNullOrEmpty(att.Value) ? string.Empty : att.Value; break;
					// bool.TryParse accepts "True"/"False" in any case, matching what
					// Boolean.ToString writes in ToXElement.
					case "export": Export = bool.TryParse(att.Value, out b) ? b : false; break;
					case "signatureCheck": SignatureCheck = bool.TryParse(att.Value, out b) ? b : false; break;
					default: break;
				}
			}
		}
		/// <summary>
		/// プロパティの値をXElementで返します。
		/// </summary>
		/// <returns><see cref="XElement"/> プロパティの内容をXElement化したもの</returns>
		public XElement ToXElement()
		{
			// Attribute names match the cases in SyncXElement; null strings are written as empty,
			// so a null Memo comes back as an empty string after a round trip, and dates are
			// written as yyyyMMddHHmmss.
			return new XElement("OLShinseiUnit",
				new XAttribute("id", GetIDString()),
				new XAttribute("shinseitype", ShinseiType.ToString()),
				new XAttribute("syoristatus", SyoriStatus.ToString()),
				new XAttribute("kenmei", Kenmei??string.Empty),
				new XAttribute("memo", Memo??string.Empty),
				new XAttribute("toukisyo", Toukisyo??string.Empty),
				new XAttribute("toukisyocode", ToukisyoCode??string.Empty),
				new XAttribute("tetsudukiid", TetsudukiId??string.Empty),
				new XAttribute("tetsudukimei", Tetsudukimei??string.Empty),
				new XAttribute("youshikimei", Youshikimei??string.Empty),
				new XAttribute("tetsudukiShurui", TetsudukiShurui??string.Empty),
				new XAttribute("honnin", Honnin??string.Empty),
				new XAttribute("kyoutakusha", Kyoutakusha??string.Empty),
				new XAttribute("shinseinin", Shinseinin??string.Empty),
				new XAttribute("signcount", SignCount.ToString()),
				new XAttribute("tempuCount", TempuCount.ToString()),
				new XAttribute("shinseiBangou", ShinseiBangou??string.Empty),
				new XAttribute("shokaiShinseiBangou", ShokaiShinseiBangou??string.Empty),
				new XAttribute("tourokubi", TourokuBi.ToString("yyyyMMddHHmmss")),
				new XAttribute("koushinbi", KoushinBi.ToString("yyyyMMddHHmmss")),
				new XAttribute("export", Export.ToString()),
				new XAttribute("signatureCheck", SignatureCheck.ToString())
			);
		}

		/// <summary>
		/// OLShinseiUnit.xmlファイルをプロパティへ反映させます。
		/// </summary>
		/// <param name="lObj">オンライン申請ロックオブジェクト</param>
		public bool SyncRead(OLShinseiLock lObj)
		{
			// Without a held lock this returns false and leaves every property untouched.
			if ((lObj != null) && (lObj.IsLocked))
			{
				bool bExistXML; 
				// flg is true whenever the folder exists, even if the XML failed to load.
				bool flg = SyncRead(out bExistXML);
				// Only Misousin entries are rechecked here; when promoted to Sousinzumi, the entry
				// in the shared list is replaced with this instance.
				if (SyoriStatus == OLShinseiSyoriStatus.Misousin)
				{
					GetShinseiBangoAndShokaiShinseiBango();
					if (!string.IsNullOrEmpty(ShinseiBangou))
					{
						SyoriStatus = OLShinseiSyoriStatus.Sousinzumi;
						OLShinseiIchiranUtility.Instance.Ctx.ShinseiList.SetOLShinseiUnit(this);
					}
				}
				return flg;
			}
			return false;
		}

		/// <summary>
		/// Returns false only when the folder is missing; a load or parse failure is swallowed and
		/// still returns true with existXML false.
		/// </summary>
		private bool SyncRead(out bool existXML)
		{
			existXML = false;
			if (!Directory.Exists(AnkenFolder))
				return false;
			
			try
			{
				XDocument xDoc = XDocument.Load(Path.Combine(AnkenFolder, "OLShinseiUnit.xml"));
				// The file's root must contain an OLShinseiUnit child; if it is absent, rootEle is
				// null, SyncXElement throws, and the catch below swallows it.
				XElement rootEle = xDoc.Root.Element("OLShinseiUnit");
				SyncXElement(rootEle);
				existXML = true;
			}
			catch
			{}
			return true;
		}

		#region public プロパティー

		/// <summary>
		/// Taken from the singleton's context; supplies AnkenDataRoot and the lock registry.
		/// </summary>
		private OLShinseiIchiranCtx Ctx { get; set; }
		public Guid ID { get; private set; }
		public string GetIDString()
		{
			// Format "N" gives 32 hex digits without hyphens; this string is both the folder name
			// and the lock key.
			return ID.ToString("N");
		}
		public OLShinseiType ShinseiType { get; private set; }
		/// <summary>
		/// SyoriStatus and Export are the only publicly settable state properties.
		/// </summary>
		public OLShinseiSyoriStatus SyoriStatus { get; set; }
		public DateTime TourokuBi { get; private set; }
		public DateTime KoushinBi { get; private set; }
		public int SignCount { get; private set; }
		public int TempuCount { get; private set; }
		public string ShinseiBangou { get; private set; }
		public string ShokaiShinseiBangou { get; private set; }
		public bool Export { get; set; }
		public bool SignatureCheck { get; private set; }
		public string Kenmei { get; private set; }
		public string Toukisyo { get; private set; }
		public string ToukisyoCode { get; private set; }
		public string TetsudukiId { get; private set; }
		public string Tetsudukimei { get; private set; }
		public string Youshikimei { get; private set; }
		public string TetsudukiShurui { get; private set; }
		public string Honnin { get; private set; }
		public string Kyoutakusha { get; private set; }
		public string Shinseinin { get; private set; }
		public string Memo { get; private set; }

		#endregion

		#region index.rdfからデータを抽出してフィールドへ保存

		/// <summary>
		/// Set before loading, so the index.rdf load runs once per instance even if it fails, and
		/// later folder changes are not seen.
		/// </summary>
		private bool dofillDataIndexRDF = false;
		private string _Nofusya;
		private string _NofuGaku;
		private string _TempuList;
		private string _ShinseiBi;
		/// <summary>
		/// Each of these getters triggers the one-time load before returning its cached field.
		/// </summary>
		public string Nofusya { get { fillDataIndexRDF(); return _Nofusya; } }
		public string NofuGaku { get { fillDataIndexRDF(); return _NofuGaku; } }
		public string TempuList { get { fillDataIndexRDF(); return _TempuList; } }
		public string ShinseiBi { get { fillDataIndexRDF(); return _ShinseiBi; } }
		private void fillDataIndexRDF()
		{
			if (!dofillDataIndexRDF)
			{
				dofillDataIndexRDF = true;
				try
				{
					SdsIndexRDF idxRdf = SdsAnkenFolder.Open(AnkenFolder).ShinseiFolder.IndexRdf;
					if (idxRdf != null)
					{
						try
						{
							string tempu = string.Empty;
							// Attachment list: About values of annex/offdoc resources,
							// URI-unescaped and '|'-joined; "a%20b.pdf" and "c.pdf" build "|a
							// b.pdf|c.pdf", and Substring(1) gives "a b.pdf|c.pdf".
							foreach (var res in idxRdf.GetAttachmentResources())
							{
								switch (res.DocumentType)
								{
									case "annex":
									case "offdoc":
										if (!string.IsNullOrEmpty(res.About))
											tempu+= string.Format("|{0}", Uri.UnescapeDataString(res.About));
										break;
									default: break;
								}
							}
							if (!string.IsNullOrEmpty(tempu)) tempu = tempu.Substring(1);
							_TempuList = tempu;
						}
						catch { }
						// Kept separate from the attachment block so a failure there does not
						// prevent reading the commission data.
						try
						{ 
							_Nofusya = idxRdf.Commission.ShimeiFurigana;
							// NofuGaku is filled only for these two procedure IDs, formatted with
							// no decimals; for any other ID it stays null.
							switch (TetsudukiId)
							{
								case "HM0700011000001":
								case "HM0700011100001":
									_NofuGaku = idxRdf.Commission.TesuryoGaku.ToString("F0");
									break;
								default: break;
							}
						}
						catch { }
					}
					// The application date comes from the case context, not index.rdf, so it is
					// attempted even when idxRdf is null.
					try
					{
						var ctx = new AnkenCtx();
						if (AnkenCtxManager.Instance.LoadAnkenCtx(ctx, AnkenFolder))
						{
							string shinseiBi = ctx.ShinseiXmlData.ShinseiBi;
							if (!string.IsNullOrEmpty(shinseiBi))
							{
								DateTime result;
								// Full-width characters are converted to half-width before
								// parsing; an unparsable value leaves _ShinseiBi null.
								if (DateTime.TryParse(StringUtility.ZenkakuToHankaku(shinseiBi), out result))
								{
									_ShinseiBi = result.ToString("yyyyMMdd");
								}
							}
						}
					}
					catch
					{ }
				}
				catch { }
			}
		}

		#endregion

		#region 表示用プロパティー

		/// <summary>
		/// 表示用の印付電子文書数を取得します
		/// </summary>
		public string SignCountV
		{
			get
			{
				// A positive count is shown as a number; with no signatures, "未" appears only when
				// a signature check is required, and otherwise the cell is blank.
				if (SignCount > 0)
					return SignCount.ToString();
				else if (SignatureCheck)
					return "未";
				else
					return string.Empty;
			}
		}
		/// <summary>
		/// 表示用の添付電子文書数を取得します
		/// </summary>
		public string TempuCountV
		{
			get
			{
				// Zero attachments show as blank rather than "0".
				return (TempuCount > 0) ? TempuCount.ToString() : string.Empty;
			}
		}
		/// <summary>
		/// 表示用の登録日付を取得します
		/// </summary>
		public string TourokuBiV
		{
			get { return TourokuBi.ToString("yyyy/MM/dd HH:mm:ss"); }
		}
		/// <summary>
		/// 表示用の更新日付を取得します
		/// </summary>
		public string KoushinBiV
		{
			get { return KoushinBi.ToString("yyyy/MM/dd HH:mm:ss"); }
		}
		/// <summary>
		/// 表示用のステータス名称を取得します
		/// </summary>
		public string StatusV
		{
			get
			{
				string retStr = string.Empty;
				// Unknown and any unlisted status show "・・・"; Export appends "(出)", so Misousin
				// with Export shows "未送信(出)".
				switch (SyoriStatus)
				{
					case OLShinseiSyoriStatus.Sakuseichu: retStr = "作成中"; break;
					case OLShinseiSyoriStatus.Sakuseizumi: retStr = "作成済"; break;
					case OLShinseiSyoriStatus.Misousin: retStr = "未送信"; break;
					case OLShinseiSyoriStatus.Sousinzumi: retStr = "送信済"; break;
					default: retStr = "・・・"; break;
				}
				if (Export) retStr += "(出)";
				return retStr;
			}
		}
		/// <summary>
		/// 表示用の関与者を取得します
		/// </summary>
		public string KanyosyaEx
		{
			get
			{
				// For Kyoutaku only the first non-blank line of Kyoutakusha is shown; SKouken
				// shows Shinseinin whole.
				switch (ShinseiType)
				{
					case OLShinseiType.Otsugou: return string.Empty;
					case OLShinseiType.Kyoutaku: return KyoutakushaV;
					case OLShinseiType.SKouken: return Shinseinin;
					default: return string.Empty;
				}
			}
		}
		/// <summary>
		/// 表示用の共託者を取得します
		/// </summary>
		public string KyoutakushaV
		{
			get { return Get1stLine(Kyoutakusha); }
		}

		/// <summary>
		/// Shared by all instances and loaded on first use through SignImg and TempuImg.
		/// </summary>
		private static BitmapImage _SignImg = null;
		private static BitmapImage _TempuImg = null;
		/// <summary>
		/// 表示用の電子署名イメージを取得します
		/// </summary>
		public BitmapImage SignImgV
		{
			get { return (SignCount > 0) ? SignImg : null; }
		}
		/// <summary>
		/// 表示用の添付文書イメージを取得します
		/// </summary>
		public BitmapImage TempuImgV
		{
			get { return (TempuCount > 0) ? TempuImg : null; }
		}
		private static BitmapImage SignImg
		{
			get 
			{
				if (_SignImg == null) _SignImg = GetImageFromIcon("Legal.Tokinet.OnlineShinsei.UI.icon.stamp.ico");
				return _SignImg; 
			}
		}
		private static BitmapImage TempuImg
		{
			get 
			{
				if (_TempuImg == null) _TempuImg = GetImageFromIcon("Legal.Tokinet.OnlineShinsei.UI.icon.clip.ico");
				return _TempuImg; 
			}
		}
		private static BitmapImage GetImageFromIcon(string path)
		{
			BitmapImage msImg = null;
			// Icons are looked up in the entry assembly's manifest resources, not in the assembly
			// holding this class.
			Assembly myAssm = Assembly.GetEntryAssembly();
			using (Stream resStr = myAssm.GetManifestResourceStream(path))
			{
				msImg = new BitmapImage();
				msImg.BeginInit();
				// OnLoad makes EndInit read the whole stream, so the image stays usable after the
				// using block disposes the stream.
				msImg.CacheOption = BitmapCacheOption.OnLoad;
				msImg.StreamSource = resStr;
				msImg.EndInit();
			}
			return msImg;
		}

		private static string Get1stLine(string src)
		{
			if (!string.IsNullOrEmpty(src))
			{
				// Splitting on both CR and LF leaves empty pieces between "\r\n", and those are
				// skipped: "\r\nA\r\nB" yields "A".
				string[] srcsp = src.Split('\n', '\r');
				foreach (string a in srcsp)
				{
					if (!string.IsNullOrEmpty(a))
						return a;
				}
			}
			return string.Empty;
		}

		#endregion

		#region 申請ファイルの保存・削除を保証します

        public string AnkenFolder
		{
			get
			{
				// Path is AnkenDataRoot/ShinseiType/yyyyMM of TourokuBi/ID; once cached it ignores
				// later changes to those values.
				if (string.IsNullOrEmpty(_AnkenFolder))
				{
					string tmpFolder = Ctx.AnkenDataRoot;
					tmpFolder = Path.Combine(tmpFolder, ShinseiType.ToString());
					tmpFolder = Path.Combine(tmpFolder, TourokuBi.ToString("yyyyMM"));
					_AnkenFolder = Path.Combine(tmpFolder, GetIDString());
				}
				return _AnkenFolder;
			}
		}

		private OLShinseiID _OLShinseiID = null;

		public OLShinseiID OLShinseiID
        {
            get
            {
                if (_OLShinseiID == null)
                {
                    // Built from the same ID, month and type as AnkenFolder, and cached the same
                    // way.
                    _OLShinseiID = new OLShinseiID(GetIDString(), TourokuBi.ToString("yyyyMM"), ShinseiType);
                }
                return _OLShinseiID;
            }
        }
        
        private string AnkenFolderDeleted
		{
			get
			{
				// Same parent folder as AnkenFolder, with "_" before the ID; computed on every
				// call rather than cached.
				string tmpFolder = Ctx.AnkenDataRoot;
				tmpFolder = Path.Combine(tmpFolder, ShinseiType.ToString());
				tmpFolder = Path.Combine(tmpFolder, TourokuBi.ToString("yyyyMM"));
                tmpFolder = Path.Combine(tmpFolder, "_" + GetIDString());
				return tmpFolder;
			}
		}
		#endregion

		/// <summary>
		/// 申請アイテムのLockObjectを取得します。
		/// </summary>
		/// <returns>申請アイテムのLockObjectを戻します。</returns>
		public OLShinseiLock GetLockObject()
		{
			// The lock is looked up by the hyphen-less ID string.
			return Ctx.ShinseiLock.GetLockShinsei(GetIDString());
		}

		/// <summary>
		/// AnkenCtxのセット
		/// </summary>
		/// <param name="ankenCtx">AnkenCtx</param>
		private void setAnkenCtx(AnkenCtx ankenCtx)
		{
			Kenmei = ankenCtx.AnkenMei ?? string.Empty;
			// SKouken always gets the fixed office name; since ?: binds looser than ??, the null
			// fallback applies only to the other types.
			Toukisyo = (ShinseiType == OLShinseiType.SKouken) ? "東京法務局" : ankenCtx.ToukishoMei ?? string.Empty;
			ToukisyoCode = ankenCtx.ToukishoCode ?? string.Empty;
			TetsudukiId = ankenCtx.TetsudukiId ?? string.Empty;
			Tetsudukimei = ankenCtx.TetsudukiMei ?? string.Empty;
			Youshikimei = ankenCtx.YoshikiMei ?? string.Empty;
			TetsudukiShurui = ankenCtx.TetsudukiShurui ?? string.Empty;
			Honnin = ankenCtx.ShinseiXmlData.Honnin ?? string.Empty;
			Kyoutakusha = ankenCtx.ShinseiXmlData.Kyoutakusha ?? string.Empty;
			Shinseinin = ankenCtx.ShinseiXmlData.Shinseinin ?? string.Empty;
			// Memo alone may stay null here; ToXElement writes it as empty.
			Memo = ankenCtx.Memo; /// ここだけはnullは許容する。
			// An existing ShokaiShinseiBangou is kept; otherwise it is taken only from a
			// 17-character ShoruiShinseiNo, else set to empty.
			if (string.IsNullOrEmpty(ShokaiShinseiBangou))
			{
				var ShoruiShinseiNo = ankenCtx.ShinseiXmlData.ShoruiShinseiNo;
				ShokaiShinseiBangou = (!string.IsNullOrEmpty(ShoruiShinseiNo) && (ShoruiShinseiNo.Length == 17)) ? ShoruiShinseiNo : string.Empty;
			}
		}

		/// <summary>
		/// AnkenCtxから申請ユニットを更新します。TempuCountはプロパティ更新時点で0にリセットされます
		/// </summary>
		/// <param name="ankenCtx"></param>
		public void UpdateShinseiUnitProp(AnkenCtx ankenCtx)
		{
			// Metadata is set before getPackageRule because the rule file is located by
			// TetsudukiId; the rule loads once, so the ID in effect at the first call decides
			// SignatureCheck.
			KoushinBi = DateTime.Now;
			setAnkenCtx(ankenCtx);
			getPackageRule();
			// Both counts reset to 0 and are recounted only for SakuseiZumi cases; any other
			// status keeps zero.
			TempuCount = 0;
			SignCount = 0;
			if (ankenCtx.Status == AnkenStatus.SakuseiZumi)
			{
				try
				{
					SdsIndexRDF idxRdf = SdsAnkenFolder.Open(AnkenFolder).ShinseiFolder.IndexRdf;
					if (idxRdf != null)
					{
						// The count comes from verifying every signature in index.rdf; a failure
						// leaves it at 0.
						try { SignCount = ((LXDSigDocument)idxRdf).VerifyAll().GetSignatureCount(); }
						catch { }
						try
						{ 
							int att_cnt = 0;
							foreach (var res in idxRdf.GetAttachmentResources())
							{
								switch (res.DocumentType)
								{
									case "annex":
									case "offdoc":
										att_cnt++;
                                        break;
									default: break;
								}
							}
							TempuCount = att_cnt; 
						}
						catch { }
					}
				}
				catch { }
			}
			// Sousinzumi is never downgraded, and statuses other than the two listed leave
			// SyoriStatus unchanged.
			if (SyoriStatus != OLShinseiSyoriStatus.Sousinzumi)
			{
				switch (ankenCtx.Status)
				{
					case AnkenStatus.SakuseiChuu: SyoriStatus = OLShinseiSyoriStatus.Sakuseichu; break;
					case AnkenStatus.SakuseiZumi:
						SyoriStatus = OLShinseiSyoriStatus.Sakuseizumi;
						// A finished case may advance straight to Misousin in the same update.
						chkAndSetMisousinStatus();
						break;
					default: break;
				}
			}
		}

		/// <summary>
		/// Only Sakuseizumi advances: with SignatureCheck on it needs SignCount &gt; 0, otherwise
		/// it advances unconditionally; failures leave the status as it was.
		/// </summary>
		private void chkAndSetMisousinStatus()
		{
			try
			{
				// 署名チェックが必要かを判定して、
				//署名チェック対象ならば、署名枚数を再チェックして、SyoriStatusを作成済→未送信へ
				//チェック対象外ならば、署名枚数を再チェックをせずに、SyoriStatusを作成済→未送信へ
				if (SyoriStatus == OLShinseiSyoriStatus.Sakuseizumi)
				{
					getPackageRule();
					if (SignatureCheck)
					{
						if (SignCount > 0)
						{ SyoriStatus = OLShinseiSyoriStatus.Misousin; }
					}
					else
					{
						SyoriStatus = OLShinseiSyoriStatus.Misousin; 
					}
				}
			}
			catch { }
		}

        /// <summary>
        /// SdsIndexRDFファイルを物理的（論理construct）に1回アクセスすることに注意
        /// </summary>
        public void GetShinseiBangoAndShokaiShinseiBango()
        {
			// If the folder cannot be opened, both numbers keep their current values.
			SdsShinseiFolder shinseiFolder = null;
            try { shinseiFolder = SdsAnkenFolder.Open(AnkenFolder).ShinseiFolder; }
            catch { }
            if (shinseiFolder != null)
            {
                // Each number is overwritten only when index.rdf holds a non-empty value, and each
                // read fails independently.
                try { if (!string.IsNullOrEmpty(shinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango)) ShokaiShinseiBangou = shinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango; }
                catch { }
                try { if (!string.IsNullOrEmpty(shinseiFolder.IndexRdf.KanriJoho.ShinseiBango)) ShinseiBangou = shinseiFolder.IndexRdf.KanriJoho.ShinseiBango; }
                catch { }
            }
        }

		/// <summary>
		/// On any failure all three outputs stay empty and false is returned.
		/// </summary>
		public bool GetSubmitInf(out string serverName, out string userID, out string saishuKoshinNichiji)
		{
			bool ret = false;
			serverName = string.Empty;
			userID = string.Empty;
			saishuKoshinNichiji = string.Empty;
			try
			{
				ShinseiAnkenSubmitInformation subInf = SdsAnkenFolder.Open(AnkenFolder).LoadAnkenTrace().SubmitInformation;
				userID = subInf.UserName;
				serverName = subInf.EndPoint.ServerType;
				saishuKoshinNichiji = DateTimeUtility.GetSimpleDateTimeString(subInf.SaishuKoshinNichiji);
				ret = true;
			}
			catch { } 
			return ret;
		}

		#region PackageRule.xmlファイル関連

		private bool donegetPackageRule = false;
		private bool _Correct;
		private bool _Withdraw;

		/// <summary>
		/// Reads the PackageRule.xml of the latest form folder for TetsudukiId; a "check" attribute
		/// equal to "ON" in any case means true.
		/// </summary>
		private void getPackageRule()
		{
			if (!donegetPackageRule)
			{
				// Set before loading, so a failed or partial load is never retried for this
				// instance.
				donegetPackageRule = true;
				try
				{
					string packageRulePath = System.IO.Path.Combine(ResourceUpdateManager.Instance.GetLastestYoshikiFolder(TetsudukiId), "PackageRule.xml");
					XElement packageRootEle = XDocument.Load(packageRulePath).Root;
					// If an element is missing, the throw stops the remaining reads; with
					// SignatureCheck present and Correct missing, _Correct and _Withdraw stay
					// false.
					SignatureCheck = string.Equals(packageRootEle.Element("SignatureCheck").Attribute("check").Value, "ON", StringComparison.OrdinalIgnoreCase) ? true : false;
					_Correct = string.Equals(packageRootEle.Element("Correct").Attribute("check").Value, "ON", StringComparison.OrdinalIgnoreCase) ? true : false;
					_Withdraw = string.Equals(packageRootEle.Element("Withdraw").Attribute("check").Value, "ON", StringComparison.OrdinalIgnoreCase) ? true : false;
				}
				catch { }
			}
		}
		public bool Correct { get { getPackageRule(); return _Correct; } }
		public bool Withdraw { get { getPackageRule(); return _Withdraw; } }
		public bool NoSign
		{
			get
			{
				// This procedure ID always reports false; for others NoSign reads SignatureCheck
				// directly without triggering getPackageRule, so it reflects the last loaded or
				// XML-restored value.
				if (string.Equals(TetsudukiId,"HM1000000001001",StringComparison.OrdinalIgnoreCase))
					return false;
				else
					return !SignatureCheck;
			}
		}
		#endregion

		/// <summary>
		/// 様式選択ウインドウにて印章への位置情報を保存します
		/// </summary>
		public bool YoshikiSentaku()
		{
			var cndCtx = new YoshikiSelectCtx();
			var dstAnken = new AnkenCtx();
			cndCtx.AnkenID = this.OLShinseiID;
			cndCtx.ShinseiType = resolveShinseiType(this.ShinseiType);
			// If the dialog returns false, the newly prepared folder is renamed aside.
			if (YoshikiSelectUtility.Instance.ShowDialog(cndCtx, out dstAnken))
				return true;
			else
			{
				DeleteAnkenFolder();
				return false;
			}
		}

		/// <summary>
		/// 申請編集ウインドウを呼び出して申請内容を編集して保存します
		/// </summary>
		public bool YoshikiHensyu()
		{
			var editCtx = new ShinseiEditCtx();
			var dstAnken = new AnkenCtx();
			editCtx.AnkenId = this.OLShinseiID;
			dstAnken = new AnkenCtx();
            // The list window is the dialog owner; on success Export is cleared and the properties
            // are refreshed from the edited case.
            bool ret = ShinseiEditorUtility.Instance.ShowEditDiglog((System.Windows.Window)OLShinseiIchiranUtility.Instance.dlg, editCtx, out dstAnken);
			if (ret)
			{
				Export = false;
				UpdateShinseiUnitProp(dstAnken); 
			}
			return ret;
		}

		/// <summary>
		///  申請書のプレビューウインドウを表示します
		/// </summary>
		public AnkenPreviewResult YoshikiPreview(AnkenPreviewMode mode)
		{
			// The preview finds the case through OLShinseiID and is opened with IsDirect false.
			var prevCtx = new PreviewCtx();
			prevCtx.AnkenId = this.OLShinseiID;
			prevCtx.TetsudukiId = TetsudukiId;
			prevCtx.IsDirect = false;
			prevCtx.ViewMode = mode;
			AnkenPreviewResult ret = PreviewManager.Instance.Show(prevCtx);
			return ret;
		}

		#region 様式変換＆ファイル保存

		/// <summary>
		/// 申請書の別華土小Typeを返します
		/// </summary>
		/// <param name="type">OLShinseiType</param>
		/// <returns>様式選択ダイアログを呼び出すための申請書式</returns>
		private ShinseiType resolveShinseiType(OLShinseiType type)
		{
			// Any type other than the three listed maps to NoSelect.
			var ret = Legal.Tokinet.ToukiOnline.ShinseiType.NoSelect;
			switch (type)
			{
				case OLShinseiType.Otsugou: ret = Legal.Tokinet.ToukiOnline.ShinseiType.Otsugou; break;
				case OLShinseiType.Kyoutaku: ret = Legal.Tokinet.ToukiOnline.ShinseiType.Kyoutaku; break;
				case OLShinseiType.SKouken: ret = Legal.Tokinet.ToukiOnline.ShinseiType.SKouken; break;
			}
			return ret;
		}

		public OLShinseiUnit CreateHoseiTorisage(ShinseiYoshikiShubetsu shubetsu)
		{
			// The correction or withdrawal case is a new unit of the same type with its own ID;
			// this unit's ID is passed as the reference.
			OLShinseiUnit newUnit = new OLShinseiUnit(this.ShinseiType);
			var cndCtx = new YoshikiSelectCtx();
			var hoseiTorisageCtx = new HoseiTorisageCtx();
			var dstAnken = new AnkenCtx();
			cndCtx.AnkenID = newUnit.OLShinseiID;
			cndCtx.ShinseiType = resolveShinseiType(newUnit.ShinseiType);
			hoseiTorisageCtx.RefferID = this.OLShinseiID;
			hoseiTorisageCtx.Shubetsu = shubetsu;
			hoseiTorisageCtx.TetsudukiId = TetsudukiId;
			if (YoshikiSelectUtility.Instance.CreateHoseiTorisage(cndCtx, hoseiTorisageCtx, out dstAnken))
			{
				newUnit.UpdateShinseiUnitProp(dstAnken);
				return newUnit;
			}
			else
			{
				// On failure the new unit's folder is renamed aside and null is returned.
				newUnit.DeleteAnkenFolder();
				return null;
			}
		}

		/// <summary>
		/// 外部ファイルから申請ファイルをインポートします。
		/// </summary>
		/// <param name="srcPath">インポート元のファイルパス</param>
		/// <param name="dstUnit">インポート先の申請ユニット</param>

		public static bool ImportShinsei(string srcPath, OLShinseiUnit dstUnit, out AnkenCtx ankenCtx)
        {
            // Copies into dstUnit's case folder by its OLShinseiID; dstUnit's properties are not
            // refreshed here.
            return ShinseiEditorUtility.Instance.CopyImportShinseiUnit(srcPath, dstUnit.OLShinseiID, out ankenCtx);
        }

        /// <summary>
        /// 申請ファイルを複写します。
        /// </summary>
        /// <param name="srcUnit">複写の起因となった申請ユニット</param>
        /// <param name="dstUnit">複写により作成された新規申請ユニット</param>
        /// <param name="ankenCtx">複写先のAnkenCtxのリファレンス</param>
        /// <returns>結果</returns>
        private static bool CopyShinsei(OLShinseiUnit srcUnit, OLShinseiUnit dstUnit, out AnkenCtx ankenCtx)
        {
            // The source is passed as RefferID and the destination as AnkenID.
            var cndCtx = new SanshouAnkenCtx();
            cndCtx.RefferID = srcUnit.OLShinseiID;
            cndCtx.AnkenID = dstUnit.OLShinseiID;
            return ShinseiEditorUtility.Instance.CopyAnkenCollection(cndCtx, out ankenCtx);
        }

        /// <summary>
		/// 申請ファイルを複写します。
		/// </summary>
		/// <returns>複写されたOLShinseiUnit</returns>
		public OLShinseiUnit CopyShinsei()
		{
			// The copy gets a new ID and the current time as TourokuBi, so its folder lands under
			// the current month.
			OLShinseiUnit copiedUnit = new OLShinseiUnit(ShinseiType);
			AnkenCtx ankenCtx = null;
			if (CopyShinsei(this, copiedUnit, out ankenCtx))
			{
				copiedUnit.UpdateShinseiUnitProp(ankenCtx);
				return copiedUnit;
			}
			else
			{
				copiedUnit.DeleteAnkenFolder();
				return null;
			}
		}
		#endregion





		/// <summary>
		/// 印付電子文書へ署名を付与します。
		/// </summary>
		/// <param name="signerToken">署名を付与する証明書トークン</param>
		/// <returns>署名成否</returns>
		public bool AddSign(IPkiKeyPairToken signerToken)
		{
			// A null token returns false without opening the folder; exceptions from opening or
			// signing are not caught here.
			if (signerToken == null) return false;
			SdsShinseiFolder _shinseiFolder = SdsAnkenFolder.Open(AnkenFolder).ShinseiFolder;
            _shinseiFolder.SignAll(signerToken);
			// Signatures are recounted by re-verifying index.rdf, and the status may then advance
			// to Misousin.
			int c = ((LXDSigDocument)_shinseiFolder.IndexRdf).VerifyAll().GetSignatureCount();
			SignCount = c;
			chkAndSetMisousinStatus();
			// Any non-negative count, including 0, returns true.
			return (c >= 0) ? true : false;
		}

		/// <summary>
		/// 申請ファイルフォルダを削除(移動)します。
		/// </summary>
		public bool DeleteAnkenFolder()
		{
			// The folder is renamed to its "_" sibling; a failed move is ignored, and the result
			// only reports whether that sibling exists.
			string delFolder = AnkenFolderDeleted;
            try { Directory.Move(AnkenFolder, delFolder); }
            catch { }
            return Directory.Exists(delFolder);
		}
    }
}
