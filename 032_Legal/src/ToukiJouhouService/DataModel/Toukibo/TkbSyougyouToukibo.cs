/*
 * Holds the parsed items of one commercial registry record and answers queries on them by item
 * heading. The constants are the headings looked up in _toukiboItems. Most getters choose a
 * heading by Format.FormatID (Houjin, Kumiai, or any other format treated as a company) and read
 * the item's valid line through the private helpers at the end. Those helpers give empty strings,
 * null or a three-state bool when an item or its valid line is missing. The Get…Values methods
 * build manager, branch, member and other value objects from the items, and OnSetKyeInfo copies
 * number, name and address into a key-info bag.
 */
using System;


namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
	/// <summary>商業登記簿</summary>
	public class TkbSyougyouToukibo : TkbToukibo
	{
		#region Privete定数

// 法人用
		/// <summary>商号</summary>
		public const string ITN_Syougou = "商号";

		/// <summary>法人名称</summary>
		public const string ITN_Meisyou = "名称";

		/// <summary>組合（LLP）名称</summary>
		public const string ITN_KumiaiMeisyou = "組合の名称";
		


		/// <summary>株式会社法人番号</summary>
		public const string ITN_KaisyaHoujinNo = "会社法人等番号";



		/// <summary>株式会社本店</summary>
		public const string ITN_Honten = "本店";

		/// <summary>法人主たる事務所</summary>
		public const string ITN_SyutaruJimusyo = "主たる事務所";

		/// <summary>組合の主たる事務所</summary>
		public const string ITN_KumiaiSyutaruJimusyo = "組合の主たる事務所";



		/// <summary>株式会社設立年月日</summary>
		public const string ITN_KaisyaSeiritsuNengappi = "会社成立の年月日";

		/// <summary>法人成立年月日</summary>
		public const string ITN_HoujinSeiritsuNengappi = "法人成立の年月日";

		/// <summary>組合（LLP）設立年月日</summary>
		public const string ITN_KumiaiSeiritsuNengappi = "組合契約の効力が発生する年月日";



		/// <summary>株式会社公告</summary>
		public const string ITN_Koukoku = "公告をする方法";

		/// <summary>法人公告</summary>
		public const string ITN_HoujinKoukoku = "法人の公告方法";



		/// <summary>株式会社役員に関する事項</summary>
		public const string ITN_Yakuin = "役員に関する事項";



		/// <summary>株式会社目的</summary>
		public const string ITN_Mokuteki = "目的";

		/// <summary>法人目的等</summary>
		public const string ITN_MokutekiTou = "目的等";

		/// <summary>組合の事業</summary>
		public const string ITN_KumiaiJigyou = "組合の事業";



		/// <summary>株式会社BS_URL</summary>
		public const string ITN_TaisyakuURL = "貸借対照表に係る情報の提供を受けるために必要な事項";



		/// <summary>株式会社支店</summary>
		public const string ITN_Shiten = "支店";

		/// <summary>組合（LLP）従たる事務所</summary>
		public const string ITN_JutaruJimusyo = "従たる事務所";



		/// <summary>株式会社株式単元数</summary>
		public const string ITN_TangenKabushiki = "単元株式数";

		/// <summary>株式会社発行可能株式総数</summary>
		public const string ITN_HakkouKanouKabushiki = "発行可能株式総数";

		/// <summary>株式会社発行済株式総数</summary>
		public const string ITN_HakkouzumiKabushiki = "発行済株式の総数並びに種類及び数";



		/// <summary>株券発行の定め</summary>
		public const string ITN_KabukenHakkou = "株券を発行する旨の定め";



		/// <summary>株式会社資本金値</summary>
		public const string ITN_ShihonkinGaku = "資本金の額";



		/// <summary>株式会社株式譲渡制限</summary>
		public const string ITN_KabuJoutoSeigen = "株式の譲渡制限に関する規定";



		/// <summary>株式会社取締役等の会社に対する責任の免除に関する規定</summary>
		public const string ITN_TorishimariyakuSekininMenjo = "取締役等の会社に対する責任の免除に関する規定";



		/// <summary>法人役員等の法人に対する責任の免除に関する規定</summary>
		public const string ITN_YakuinSekininMenjo = "役員等の法人に対する責任の免除に関する規定";



		/// <summary>株式会社社外取締役等の会社に対する責任の制限に関する規定（令和2年7月29日 法務省 民商第141号にて、ITN_SyagaiTorishimariyakuSekininSeigenに変更)</summary>
		[Obsolete]
		public const string ITN_SyagaiTorishimariyakuSekininSeigen_old = "社外取締役等の会社に対する責任の制限に関する規定";
		/// <summary>株式会社非業務執行取締役等の会社に対する責任の制限に関する規定（令和2年7月29日 法務省 民商第141号）</summary>
		public const string ITN_SyagaiTorishimariyakuSekininSeigen= "非業務執行取締役等の会社に対する責任の制限に関する規定";

		
		/// <summary>法人外部役員等の法人に対する責任の限度に関する規定（令和2年7月29日 法務省 民商第141号にて、ITN_GaibuYakuinSekininSeigenに変更)</summary>
		[Obsolete]
		public const string ITN_GaibuYakuinSekininSeigen_old = "外部役員等の法人に対する責任の限度に関する規定";
		/// <summary>法人非業務執行理事等の法人に対する責任の限度に関する規定（令和2年7月29日 法務省 民商第141号）</summary>
		public const string ITN_GaibuYakuinSekininSeigen = "非業務執行理事等の法人に対する責任の限度に関する規定";
		
		
		/// <summary>株式会社社員</summary>
		public const string ITN_Syain = "社員に関する事項";



		/// <summary>
		/// Heading read by GetShihaininValues.
		/// </summary>
		public const string ITN_Shihainin = "支配人に関する事項";



		/// <summary>組合無限責任組合員・清算人</summary>
		public const string ITN_MugenSekininKumiainin = "無限責任組合員・清算人に関する事項";

		/// <summary>組合組合員・清算人</summary>
		public const string ITN_Kumiainin = "組合員・清算人に関する事項";



		/// <summary>株式会社株主名簿管理人</summary>
		public const string ITN_KabunushiMeiboKanrinin = "株主名簿管理人の氏名又は名称及び住所並びに営業所";



		/// <summary>株式会社取締役会設置</summary>
		public const string ITN_TorishimariyakuKaiSecchi = "取締役会設置会社に関する事項";

		/// <summary>株式会社会計参与設置</summary>
		public const string ITN_KaikeiSanyoSecchi = "会計参与設置会社に関する事項";
		
		/// <summary>株式会社監査役設置</summary>
		public const string ITN_KansayakuSecchi = "監査役設置会社に関する事項";

		/// <summary>株式会社監査役会設置</summary>
		public const string ITN_KansayakuKaiSecchi = "監査役会設置会社に関する事項";

		/// <summary>株式会社委員会設置</summary>
		[Obsolete]
		public const string ITN_IinkaiSecchi_old = "委員会設置会社に関する事項";
		/// <summary>株式会社指名委員会等設置（令和2年7月29日 法務省 民商第141号）</summary>
		public const string ITN_IinkaiSecchi = "指名委員会等設置会社に関する事項";

		/// <summary>株式会社会計監査人設置</summary>
		public const string ITN_KaikeiKansaninSecchi = "会計監査人設置会社に関する事項";

		/// <summary>清算人設置会社に関する事項（令和2年7月29日 法務省 民商第141号）</summary>
		public const string ITN_SeisanninSecchi = "清算人設置会社に関する事項";
		
		/// <summary>監査等委員会設置会社に関する事項（令和2年7月29日 法務省 民商第141号）</summary>
		public const string ITN_KansatouIinkaiSecchi = "監査等委員会設置会社に関する事項";



		#endregion


		#region Pirvate 変数

		/// <summary>登記事項リスト</summary>
		TkbSyougyouToukiboItemCollection _toukiboItems = new TkbSyougyouToukiboItemCollection();

		#endregion


		#region internal メソッド
		
		/// <summary>コンストレクタ</summary>
		/// <param name="fmt">フォーマット</param>
		internal TkbSyougyouToukibo(TkbFormat fmt)
			: base(fmt)
		{
			// 法人番号値の初期化
			KaisyaHoujinBangou = new TkbSingleLineToukiItemCell();
		}

		/// <summary>TJSKeyInfoBagまたはその派生型に現在のインスタンス情報を設定する。（オーバーライド用）</summary>
		/// <param name="keyInfo">設定先のキー情報</param>
		protected override void OnSetKyeInfo(TJSKeyInfoBag keyInfo)
		{
			// The base fills its part of keyInfo first; company number, name and address are then
			// set here.
			base.OnSetKyeInfo(keyInfo);

			// The cell set in the constructor is preferred, and an empty value falls back to the
			// active "会社法人等番号" item.
			string s = this.KaisyaHoujinBangou.GetPlainVarString();
			if (string.IsNullOrEmpty(s))
				s = GetKaisyaHoujinNoPlainString();
			keyInfo.KaisyaNo = s;
			keyInfo.Name = GetNamePlainString();
			keyInfo.Address = GetAddressPlainString();
		}

		#endregion

		#region Privete プロパティ

		/// <summary>会社法人登記番号</summary>
		internal TkbSingleLineToukiItemCell KaisyaHoujinBangou
		{
			// Starts as an empty cell from the constructor, so OnSetKyeInfo can read it without a
			// null check unless it is replaced with null.
			get;
			set;
		}

		#endregion

		#region  public プロパティ


		/// <summary>登記簿の登記事項値</summary>
		public TkbSyougyouToukiboItemCollection ToukiboItems
		{
			// The same collection instance is returned each time, and every query and Get…Values
			// method reads from it.
			get { return _toukiboItems; }
		}

		#endregion


		#region Public メソッド

		#region 基本情報の問い合わせ（株式会社用）

		/// <summary>会社法人等番号を見つけ有効な値を返す。</summary>
		/// <returns>見つかった場合はその値、見つからない場合はstring.empty</returns>
		public string GetKaisyaHoujinNoPlainString()
		{
			// Also used by OnSetKyeInfo as the fallback when the number cell is empty.
			return GetActiveItemSingleLinePlainValue(TkbSyougyouToukibo.ITN_KaisyaHoujinNo);
		}
		#endregion


		#region 基本情報の問い合わせ（共通）

		public string GetNamePlainString()
		{
			// Houjin reads "名称", Kumiai reads "組合の名称", and every other format reads "商号".
			if (this.Format.FormatID == TkbFormatID.Houjin)
				return GetActiveItemSingleLinePlainValue(TkbSyougyouToukibo.ITN_Meisyou);

			if (this.Format.FormatID == TkbFormatID.Kumiai)
				return GetActiveItemSingleLinePlainValue(TkbSyougyouToukibo.ITN_KumiaiMeisyou);

			return GetActiveItemSingleLinePlainValue(TkbSyougyouToukibo.ITN_Syougou);
		}

		/// <summary>本店または事務所アドレスを取得する。</summary>
		/// <returns>住所値。見つからない場合はstring.empty</returns>
		public string GetAddressPlainString()
		{
			// Same three-way choice: "主たる事務所", "組合の主たる事務所", otherwise "本店".
			if (this.Format.FormatID == TkbFormatID.Houjin)
				return GetActiveItemSingleLinePlainValue(TkbSyougyouToukibo.ITN_SyutaruJimusyo);

			if (this.Format.FormatID == TkbFormatID.Kumiai)
				return GetActiveItemSingleLinePlainValue(TkbSyougyouToukibo.ITN_KumiaiSyutaruJimusyo);

			return GetActiveItemSingleLinePlainValue(TkbSyougyouToukibo.ITN_Honten);
		}

		/// <summary>会社成立年月日値を取得する。</summary>
		/// <returns>成立年月日値。見つからない場合はstring.empty</returns>
		public string GetSeiritsuNengappi()
		{
			if (this.Format.FormatID == TkbFormatID.Houjin)
				return GetActiveItemSingleLinePlainValue(TkbSyougyouToukibo.ITN_HoujinSeiritsuNengappi);

			if (this.Format.FormatID == TkbFormatID.Kumiai)
				return GetActiveItemSingleLinePlainValue(TkbSyougyouToukibo.ITN_KumiaiSeiritsuNengappi);
			
			return GetActiveItemSingleLinePlainValue(TkbSyougyouToukibo.ITN_KaisyaSeiritsuNengappi);
		}

		/// <summary>備考記録用の株式単元数値　値を取得する。</summary>
		/// <returns>株式単元数。見つからない場合はstring.empty</returns>
		public string GetTangenKabushikiSousuu()
		{
			return GetActiveItemSingleLinePlainValue(TkbSyougyouToukibo.ITN_TangenKabushiki);
		}

		/// <summary>備考記録用の株式発行可能株式総数値　値を取得する。</summary>
		/// <returns>発行可能株式総数。見つからない場合はstring.empty</returns>
		public string GetHakkouKanouKabushikiSousuu()
		{
			return GetActiveItemSingleLinePlainValue(TkbSyougyouToukibo.ITN_HakkouKanouKabushiki);
		}

		/// <summary>備考記録用の株式発行済株式総数値　値を取得する。</summary>
		/// <returns>発行済株式の種類／数。見つからない場合はstring.empty</returns>
		public string GetHakkouzumiKabushiki()
		{
			// Read as multi-line text, while the other share and capital getters take only the
			// single-line content.
			return GetActiveItemMultiLinePlainValue(TkbSyougyouToukibo.ITN_HakkouzumiKabushiki);
		}

		/// <summary>備考記録用の資本金額値　値を取得する。</summary>
		/// <returns>資本金額。見つからない場合は空文字</returns>
		public string GetShihonkinGaku()
		{
			return GetActiveItemSingleLinePlainValue(TkbSyougyouToukibo.ITN_ShihonkinGaku);
		}

		/// <summary>備考記録用の賃借対照表URL値　値を取得する。</summary>
		/// <returns>賃借対象表URL。見つからない場合は空文字</returns>
		public string GetTaisyakuUrl()
		{
			return GetActiveItemSingleLinePlainValue(TkbSyougyouToukibo.ITN_TaisyakuURL);
		}

		/// <summary>目的値　値を取得する。</summary>
		/// <returns>目的値　値</returns>
		public string GetMokutekiPlainString()
		{
			// Purpose text is multi-line; Houjin reads "目的等", Kumiai reads "組合の事業", and others
			// read "目的".
			if (this.Format.FormatID == TkbFormatID.Houjin)
				return GetActiveItemMultiLinePlainValue(TkbSyougyouToukibo.ITN_MokutekiTou);

			if (this.Format.FormatID == TkbFormatID.Kumiai)
				return GetActiveItemMultiLinePlainValue(TkbSyougyouToukibo.ITN_KumiaiJigyou);
			
			return GetActiveItemMultiLinePlainValue(TkbSyougyouToukibo.ITN_Mokuteki);
		}

		#endregion



		#region 役員情報取得



        /// <summary>役員に関する事項から役員値コレクションを取得する。</summary>
		/// <remarks>値のパースは商業登記簿基本情報ファイルのパスに依存するので、１つの登記事項テキストで１回のみ呼び出し可能。</remarks>
        /// <returns>見つからない場合はnull</returns>
        public TkbYakuinValueCollection GetYakuinValues()
		{
			// Null, not an empty collection, when the record has no "役員に関する事項" item.
			TkbYakuinValueCollection ret = null;

			// 役員に関する事項の有効な値を取得する。
			TkbSyougyouCollectionToukiboItem itm = _toukiboItems.GetItemObject<TkbSyougyouCollectionToukiboItem>(TkbSyougyouToukibo.ITN_Yakuin);
			if (itm != null)
				ret = new TkbYakuinValueCollection(itm);

			return ret;
		}

		#endregion

		#region 支店・営業所情報取得

        /// <summary>支店情報値コレクションを取得する。</summary>
		/// <remarks>値のパースは商業登記簿基本情報ファイルのパスに依存するので、１つの登記事項テキストで１回のみ呼び出し可能。</remarks>
		/// <returns>見つからない場合はnullを返す。</returns>
		public TkbShitenValueCollection GetShitenValues()
		{
			TkbShitenValueCollection ret = null;

			// 支店に関する事項の有効な値を取得して…
			TkbSyougyouCollectionToukiboItem itm = _toukiboItems.GetItemObject<TkbSyougyouCollectionToukiboItem>(TkbSyougyouToukibo.ITN_Shiten);
			// "従たる事務所" is tried only when no "支店" item exists at all; a "支店" item without valid
			// lines still yields a collection, possibly with zero entries.
			if (itm != null)
				ret = new TkbShitenValueCollection(itm);
			else
			{
				// 存在しなければ従たる事務所
				itm = _toukiboItems.GetItemObject<TkbSyougyouCollectionToukiboItem>(TkbSyougyouToukibo.ITN_JutaruJimusyo);
				if (itm != null)
					ret = new TkbShitenValueCollection(itm);
			}

			return ret;
		}

		#endregion

		#region 支配人情報取得


        /// <summary>支配人情報値コレクションを取得する。</summary>
		/// <remarks>値のパースは商業登記簿基本情報ファイルのパスに依存するので、１つの登記事項テキストで１回のみ呼び出し可能。</remarks>
		/// <returns>見つからない場合はnullを返す。</returns>
		public TkbShihaininValueCollection GetShihaininValues()
		{
			TkbShihaininValueCollection ret = null;

			// 支配人に関する事項の有効な値を取得して…
			TkbSyougyouCollectionToukiboItem itm = _toukiboItems.GetItemObject<TkbSyougyouCollectionToukiboItem>(TkbSyougyouToukibo.ITN_Shihainin);
			if (itm != null)
				ret = new TkbShihaininValueCollection(itm);

			return ret;
		}

		#endregion

		#region 社員情報取得


        /// <summary>社員情報（株式会社においては”社員に関する事項”)値コレクションを取得する。</summary>
		/// <remarks>値のパースは商業登記簿基本情報ファイルのパスに依存するので、１つの登記事項テキストで１回のみ呼び出し可能。</remarks>
		/// <returns>見つからない場合はnullを返す。</returns>
		public TkbSyainValueCollection GetSyainValues()
		{
			TkbSyainValueCollection ret = null;
			
			// Kumiai records prefer the unlimited-liability members item and fall back to the
			// general members item; every other format, Houjin included, reads "社員に関する事項".
			if (this.Format.FormatID == TkbFormatID.Kumiai)
			{
				// 無限責任組合員・清算人に関する事項の有効な値を取得して…
				TkbSyougyouCollectionToukiboItem itm = _toukiboItems.GetItemObject<TkbSyougyouCollectionToukiboItem>(TkbSyougyouToukibo.ITN_MugenSekininKumiainin);
				if (itm != null)
					ret = new TkbSyainValueCollection(itm);
				else
				{
					// それが見つからなければ、組合員・清算人に関する事項の有効な値を取得して…
					itm = _toukiboItems.GetItemObject<TkbSyougyouCollectionToukiboItem>(TkbSyougyouToukibo.ITN_Kumiainin);
					if (itm != null)
						ret = new TkbSyainValueCollection(itm);
				}
			}
			else
			{
				// 株式会社 社員情報値コレクションを取得する。（"社員に関する事項"の有効な値を取得して…）
				TkbSyougyouCollectionToukiboItem itm = _toukiboItems.GetItemObject<TkbSyougyouCollectionToukiboItem>(TkbSyougyouToukibo.ITN_Syain);
				if (itm != null)
					ret = new TkbSyainValueCollection(itm);
			}

			return ret;
		}
		#endregion

		#region 株主名簿管理人情報取得

		/// <summary>株主名簿管理人情報値を取得する。</summary>
		/// <remarks>値のパースは商業登記簿基本情報ファイルのパスに依存するので、１つの登記事項テキストで１回のみ呼び出し可能。</remarks>
		/// <returns>見つからない場合はnullを返す。</returns>
		public TkbKabunushiMeiboKanrininValue GetKabunushiMeiboKanrininValue()
		{
			// Unlike the collections, this value is built from the whole item rather than from one
			// chosen line.
			TkbSyougyouBasicToukiboItem itm = _toukiboItems.GetItemObject<TkbSyougyouBasicToukiboItem>(TkbSyougyouToukibo.ITN_KabunushiMeiboKanrinin);
			if (itm != null)
				return new TkbKabunushiMeiboKanrininValue(itm);

			return null;
		}

		#endregion

		#region 公告の方法取得

        /// <summary>公告の方法情報値を取得する。</summary>
		/// <remarks>値のパースは商業登記簿基本情報ファイルのパスに依存するので、１つの登記事項テキストで１回のみ呼び出し可能。</remarks>
		/// <returns>見つからない場合はnullを返す。</returns>
		public TkbKoukokuHouhouValue GetKoukokuHouhouValue()
		{
            TkbKoukokuHouhouValue ret = null;
			
			// 公告に関する事項の有効な値を取得して…
			TkbSyougyouBasicToukiboItem itm;
			// Only Houjin uses the corporation heading; Kumiai and all other formats share
			// "公告をする方法".
			if (this.Format.FormatID == TkbFormatID.Houjin)
				itm = _toukiboItems.GetItemObject<TkbSyougyouBasicToukiboItem>(TkbSyougyouToukibo.ITN_HoujinKoukoku);
			else
				itm = _toukiboItems.GetItemObject<TkbSyougyouBasicToukiboItem>(TkbSyougyouToukibo.ITN_Koukoku);

            if (itm != null)
            {
                // Null is returned both when the item is missing and when it has no valid line.
                TkbSyougyouToukiLine tl = itm.ToukiLines.GetYuukouToukiLinie();
                if (tl != null)
                    ret = new TkbKoukokuHouhouValue(tl);
            }

            return ret;
		}

        #endregion


		#region 株券発行するか判定

		/// <summary>株券発行するかブール値を取得する。</summary>
		/// <returns>True:株券を発行する、False:株券を発行しない、null:株券発行の定めの項目がない</returns>
		public bool? IsKabukenHakkou()
		{
			// True when the share-certificate item has a valid line, false when it exists without
			// one, and null when it is absent.
			return HasActiveBasicToukiItemValue(TkbSyougyouToukibo.ITN_KabukenHakkou);
		}

        #endregion

        #region 株式譲渡可否情報取得

		/// <summary>株式の譲渡に関する制限の規定値を取得する。</summary>
		/// <returns>値　値</returns>
		public string GetKabuJoutoSeigenPlainString()
		{
			return GetActiveItemMultiLinePlainValue(TkbSyougyouToukibo.ITN_KabuJoutoSeigen);
		}

		/// <summary>株式譲渡可否値を取得する。</summary>
		/// <returns>True:譲渡可能である, False:譲渡承認要である, null:判定できない</returns>
		public bool? IsKabuKoukai()
		{
			TkbSyougyouBasicToukiboItem itm;

			// 「株式の譲渡制限に関する規定」値が設定されていれば
			itm = _toukiboItems.GetItemObject<TkbSyougyouBasicToukiboItem>(TkbSyougyouToukibo.ITN_KabuJoutoSeigen);
			// A valid restriction line means transfer needs approval, so the result is false; a
			// restriction item with no valid line counts as freely transferable.
			if (itm != null)
			{
				TkbSyougyouToukiLine tl = itm.ToukiLines.GetYuukouToukiLinie();
				if (tl != null)
					return false;
				return true;
			}

			// 資本金の額の項目があれば…
			itm = _toukiboItems.GetItemObject<TkbSyougyouBasicToukiboItem>(TkbSyougyouToukibo.ITN_ShihonkinGaku);
			// Only the presence of the capital item is checked here, not whether it has a valid
			// line.
			if (itm != null)
			{
				return true;
			}

			// どちらも無い場合は判定できない
			return null;
		}

        #endregion

		#region 取締役等の会社に対する責任の免除規定情報取得


		/// <summary>取締役等の会社に対する責任の免除規定値を取得する。</summary>
		/// <returns>値　値</returns>
		public string GetTorishimariyakuSekininMenjo()
		{
			//【Info】 2020/07/16 法務省 民商第141号 に記載の、株式会社の登記記録取扱いの例 の反映
			if (this.Format.FormatID == TkbFormatID.Houjin)
				return GetActiveItemMultiLinePlainValue(TkbSyougyouToukibo.ITN_YakuinSekininMenjo);
			else
				return GetActiveItemMultiLinePlainValue(TkbSyougyouToukibo.ITN_TorishimariyakuSekininMenjo);
		}


		/// <summary>社外取締役等の会社に対する責任の制限規定値を取得する。</summary>
		/// <returns>値　値</returns>
		public string GetSyagaiTorishimariyakuSekininSeigen()
		{
			//【Info】 2020/07/16 法務省 民商第141号 に記載の、株式会社の登記記録取扱いの例 の反映
			// ※非業務執行
			if (this.Format.FormatID == TkbFormatID.Houjin)
			{
                // 互換のために対応している。法改正前法人用
				string nai = GetActiveItemMultiLinePlainValue(TkbSyougyouToukibo.ITN_GaibuYakuinSekininSeigen);
				// An empty value under the current heading falls back to the older heading, so
				// records using either wording are read.
				if (string.IsNullOrEmpty(nai))
					nai = GetActiveItemMultiLinePlainValue(TkbSyougyouToukibo.ITN_GaibuYakuinSekininSeigen_old);
				return nai;
			}
			else
			{
                // 互換用。
                string nai = GetActiveItemMultiLinePlainValue(TkbSyougyouToukibo.ITN_SyagaiTorishimariyakuSekininSeigen);
				// Same fallback to the older heading for every non-Houjin format.
				if (string.IsNullOrEmpty(nai))
					nai = GetActiveItemMultiLinePlainValue(TkbSyougyouToukibo.ITN_SyagaiTorishimariyakuSekininSeigen_old);
				return nai;
			}
		}
		
		#endregion

		#region 機関設計取得

		/// <summary>会計参与設置登記事項が存在するか問い合わせる</summary>
		public bool? HasKaikeiSanyo()
		{
			// Three-state, as in IsKabukenHakkou: null means the item is absent.
			return HasActiveBasicToukiItemValue(TkbSyougyouToukibo.ITN_KaikeiSanyoSecchi);
		}

		/// <summary>登記簿の登記情報に基づいて、機関設計文字列を作成する</summary>
		/// <returns>機関設計文字列</returns>
		public string GetKikanSekkei()
		{
			// Each flag is set only on a true result, so an absent item (null) and an item with no
			// valid line (false) both count as absent.
			bool hasTorishimari = false;
			bool hasSanyo = false;
			bool hasKansayaku = false;
			bool hasKansayakuKai = false;
			bool hasKabusiki = false;
			bool hasKaikeiKansainin = false;
			bool hasKansatouIinkai = false;

			// 機関設計取締役会
			if (this.HasActiveBasicToukiItemValue(ITN_TorishimariyakuKaiSecchi) == true)
				hasTorishimari = true;

			// 機関設計会計参与
			if (this.HasActiveBasicToukiItemValue(ITN_KaikeiSanyoSecchi) == true)
				hasSanyo = true;

			// 機関設計監査役設置
			if (this.HasActiveBasicToukiItemValue(ITN_KansayakuSecchi) == true)
				hasKansayaku = true;

			// 機関設計監査役会設置
			if (this.HasActiveBasicToukiItemValue(ITN_KansayakuKaiSecchi) == true)
				hasKansayakuKai = true;
			
			// 機関設計指名委員会等設置
			if (this.HasActiveBasicToukiItemValue(ITN_IinkaiSecchi_old) == true)
				hasKabusiki = true;
			// The older and current committee headings both set the same flag.
			if (this.HasActiveBasicToukiItemValue(ITN_IinkaiSecchi) == true)
				hasKabusiki = true;

			// 機関設計会計監査人設置
			if (this.HasActiveBasicToukiItemValue(ITN_KaikeiKansaninSecchi) == true)
				hasKaikeiKansainin = true;

			// 機関設計監査等委員会設置
			if (this.HasActiveBasicToukiItemValue(ITN_KansatouIinkaiSecchi) == true)
				hasKansatouIinkai = true;
			
			// 取締役会＋監査等委員会＋会計監査人
			if (hasTorishimari && hasKansatouIinkai && hasKaikeiKansainin)
				return "取締役会＋監査等委員会＋会計監査人";

			// 取締役会＋指名委員会等＋会計監査人
			if (hasTorishimari && hasKabusiki && hasKaikeiKansainin)
				return "取締役会＋指名委員会等＋会計監査人";

			// 取締役会＋監査役会＋会計監査人
			if (hasTorishimari && hasKansayaku && hasKansayakuKai && hasKaikeiKansainin)
				return "取締役会＋監査役会＋会計監査人";

			// 取締役会＋監査役会
			if (hasTorishimari && hasKansayaku && hasKansayakuKai)
				return "取締役会＋監査役会";

			// 取締役会＋監査役＋会計監査人
			if (hasTorishimari && hasKansayaku && hasKaikeiKansainin)
				return "取締役会＋監査役＋会計監査人";

			// 取締役＋監査役＋会計監査人
			if (hasKansayaku && hasKaikeiKansainin)
				return "取締役＋監査役＋会計監査人";

			// 取締役会＋監査役
			if (hasTorishimari && hasKansayaku)
				return "取締役会＋監査役";

			// 取締役会＋会計参与
			if (hasTorishimari && hasSanyo)
				return "取締役会＋会計参与";

			// 取締役＋監査役
			if (hasKansayaku)
				return "取締役＋監査役";

			// Reached when none of the checks above matched. They run from most to least specific,
			// and the first hit wins. Example: board, auditors, audit board and accounting auditor
			// all present gives the audit-board-plus-accounting-auditor string, because the
			// committee checks fail without their flags. An accounting advisor counts only
			// together with a board, and committee flags only with a board and an accounting
			// auditor; otherwise the checks fall through to the auditor cases or to this default.
			return "取締役";
		}
		#endregion

		#region 登記情報の値の取得

		/// <summary>商記簿の登記事項情報の有効な値を取得する（見つからなかった場合はstring.empty）</summary>
		/// <param name="itemNae">商記簿の登記事項項目名（TkbSyougyouToukiboItemクラスに記載有）</param>
		/// <returns>登記事項の値（見つからなかった場合はstring.empty）</returns>
		private string GetActiveItemSingleLinePlainValue(string itemNae)
		{
			// A missing item or valid line becomes an empty string, so callers cannot tell an
			// absent item from an empty value.
			TJSCharString s = GetActiveItemSingleLineValue(itemNae);
			if (s != null)
				return s.ToPlainVarLenString();
			else
				return string.Empty;
		}

		/// <summary>商記簿の登記事項情報の有効な値を取得する</summary>
		/// <param name="itemName">商記簿の登記事項項目名（TkbSyougyouToukiboItemクラスに記載有）</param>
		/// <returns>登記事項の値（見つからなかった場合はnull）</returns>
		private TJSCharString GetActiveItemSingleLineValue(string itemName)
		{
			// A null from the lookup is treated as not found.
			TkbSyougyouBasicToukiboItem itm = _toukiboItems.GetItemObject<TkbSyougyouBasicToukiboItem>(itemName);
			if (itm != null)
			{
				// Only the line picked by GetYuukouToukiLinie is read, and other lines of the item
				// are ignored.
				TkbSyougyouToukiLine tl = itm.ToukiLines.GetYuukouToukiLinie();
				if (tl != null)
					return tl.GetSingleLineContentValue();
			}
			return null;
		}

		/// <summary>商記簿の登記事項情報の有効な値を取得する（見つからなかった場合はstring.empty）</summary>
		/// <param name="itemNae">商記簿の登記事項項目名（TkbSyougyouToukiboItemクラスに記載有）</param>
		/// <returns>登記事項の値（見つからなかった場合はstring.empty）</returns>
		private string GetActiveItemMultiLinePlainValue(string itemNae)
		{
			// Same empty-string fallback as the single-line form, but over every line of the valid
			// entry.
			TJSCharText s = GetActiveItemMultiLineValue(itemNae);
			if (s != null)
				return s.GetMultiLinePlainString();
			else
				return string.Empty;
		}

		/// <summary>商記簿の登記事項情報の有効な値を取得する</summary>
		/// <param name="itemName">商記簿の登記事項項目名（TkbSyougyouToukiboItemクラスに記載有）</param>
		/// <returns>登記事項の値（見つからなかった場合はnull）</returns>
		private TJSCharText GetActiveItemMultiLineValue(string itemName)
		{
			TkbSyougyouBasicToukiboItem itm = _toukiboItems.GetItemObject<TkbSyougyouBasicToukiboItem>(itemName);
			if (itm != null)
			{
				TkbSyougyouToukiLine tl = itm.ToukiLines.GetYuukouToukiLinie();
				if (tl != null)
					return tl.GetMultiLineValue();
			}
			return null;
		}

		/// <summary>商記簿の登記事項情報に有効な値があるかどうかを返す。</summary>
		/// <param name="itemName">商記簿の登記事項項目名（TkbSyougyouToukiboItemクラスに記載有）</param>
		/// <returns>True:有効な値が見つかった場合, False:有効な値が無い場合, null:項目が見つからなかった場合</returns>
		private bool? HasActiveBasicToukiItemValue(string itemName)
		{
			// Three-state result used by the flag queries: null when the item is absent, otherwise
			// whether it has a valid line.
			TkbSyougyouBasicToukiboItem itm = _toukiboItems.GetItemObject<TkbSyougyouBasicToukiboItem>(itemName);
			if (itm != null)
			{
				TkbSyougyouToukiLine tl = itm.ToukiLines.GetYuukouToukiLinie();
				if (tl != null)
					return true;
				else
					return false;
			}
			return null;
		}

		#endregion

		#endregion


		#region Private メソッド

		#endregion
	}
}
