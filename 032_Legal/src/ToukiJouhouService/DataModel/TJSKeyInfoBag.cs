/*
 * Exposes typed string properties over a TJSNVBag name–value store, so every read and write goes
 * through GetValue and SetValue under the fixed key strings declared below. One bag carries the
 * key information for a property, company or data-file request, and the other holds application
 * parameters with no typed accessors. Both copy themselves by creating an empty bag and letting
 * CopyTo move the entries across. No property checks or converts its value; dates and numbers are
 * kept as the text the caller supplies.
 */
using Legal.ToukiJouhouService.DataModel.Toukibo;

namespace Legal.ToukiJouhouService.DataModel {
	/// <summary>
	/// Each property maps to one constant key, so two properties never share an entry and a value
	/// set through one property is read back only through the same property.
	/// </summary>
	public class TJSKeyInfoBag : TJSNVBag {
    /// <summary>
    /// These key strings, not the property names, are what the underlying bag stores. Changing a
    /// string means entries already stored under the old key are no longer found by the property.
    /// </summary>
    const string KN_TJDataDir = "TJDataDir";
    const string KN_TJDataFileName = "TJDataFileName";
    const string KN_TkbFormat = "TkbFormat";

    const string KN_BukkenType = "BukkenType";
    const string KN_FudousanBangou = "FudousanBangou";
    const string KN_Syozai = "Syozai";
    const string KN_ChibanOrKaoku = "ChibanOrKaoku";
    const string KN_InformerFPath = "InformerFPath";
    const string KN_SiteCode = "SiteCode";
    const string KN_SiteName = "SiteName";
    const string KN_TatemonoMeisyou = "TatemonoMeisyou";
    const string KN_IttouTatemonoBangou = "IttouTatemonoBangou";
    const string KN_SeqNo = "SeqNo";
    const string KN_Tibancd = "Tibancd";
    const string KN_SyoukaiNo = "SyoukaiNo";
    const string KN_SyoukaiNoIssuedYMD = "SyoukaiNoIssuedYMD";
    const string KN_SyoukaiNoLimit = "SyoukaiNoLimit";
    /// <summary>
    /// The key strings for KaisyaNo, Name and Address differ from the property names ("kaisyano",
    /// "name", "add"), so look up these entries by these strings, not by the property names.
    /// </summary>
    const string KN_kaisyano = "kaisyano";
    const string KN_name = "name";
    const string KN_add = "add";

    /// <summary>
    /// The constant name starts in lower case, but the stored key is "CurrentYMDHMS".
    /// </summary>
    const string KN_currentYMDHMS = "CurrentYMDHMS";

    #region 標準データ取込みのとき必要となる情報
    /// <summary>
    /// 標準データファイルが格納されているディレクトリ
    /// </summary>
    public string TJDataDir {
      get { return GetValue(KN_TJDataDir); }
      set { SetValue(KN_TJDataDir, value); }
    }
    /// <summary>
    /// 標準データファイル名(拡張子を含む)
    /// </summary>
    public string TJDataFileName {
      get { return GetValue(KN_TJDataFileName); }
      set { SetValue(KN_TJDataFileName, value); }
    }
    /// <summary>
    /// 登記簿フォーマット
    /// </summary>
    public string TkbFormat {
      get { return GetValue(KN_TkbFormat); }
      set { SetValue(KN_TkbFormat, value); }
    }
    #endregion

    /// <summary>
    /// 物件種類。
    /// </summary>
    public string BukkenType {
      get { return GetValue(KN_BukkenType); }
      set { SetValue(KN_BukkenType, value); }
    }
    /// <summary>
    /// 不動産番号。
    /// </summary>
    public string FudousanBangou {
      get { return GetValue(KN_FudousanBangou); }
      set { SetValue(KN_FudousanBangou, value); }
    }
    /// <summary>
    /// 所在。
    /// </summary>
    public string Syozai {
      get { return GetValue(KN_Syozai); }
      set { SetValue(KN_Syozai, value); }
    }
    /// <summary>
    /// 地番又は家屋番号。
    /// </summary>
    public string ChibanOrKaoku {
      get { return GetValue(KN_ChibanOrKaoku); }
      set { SetValue(KN_ChibanOrKaoku, value); }
    }
    /// <summary>
    /// インフォーマライセンスファイルのパス。
    /// </summary>
    public string InformerFPath {
      get { return GetValue(KN_InformerFPath); }
      set { SetValue(KN_InformerFPath, value); }
    }
    /// <summary>
    /// 登記情報ワークステーションのSITE CODE。
    /// </summary>
    public string SiteCode {
      get { return GetValue(KN_SiteCode); }
      set { SetValue(KN_SiteCode, value); }
    }
    /// <summary>
    /// 登記情報ワークステーションのSITE NAME。
    /// </summary>
    public string SiteName {
      get { return GetValue(KN_SiteName); }
      set { SetValue(KN_SiteName, value); }
    }
    /// <summary>
    /// 建物の名称。
    /// </summary>
    public string TatemonoMeisyou {
      get { return GetValue(KN_TatemonoMeisyou); }
      set { SetValue(KN_TatemonoMeisyou, value); }
    }
    /// <summary>
    /// Reads and writes the entry under the "IttouTatemonoBangou" key, in the same way as the
    /// documented properties around it.
    /// </summary>
    public string IttouTatemonoBangou {
      get { return GetValue(KN_IttouTatemonoBangou); }
      set { SetValue(KN_IttouTatemonoBangou, value); }
    }
    /// <summary>
    /// 作業中案件管理番号。
    /// </summary>
    public string SeqNo {
      get { return GetValue(KN_SeqNo); }
      set { SetValue(KN_SeqNo, value); }
    }
    /// <summary>
    /// Reads and writes the entry under the "Tibancd" key.
    /// </summary>
    public string Tibancd {
      get { return GetValue(KN_Tibancd); }
      set { SetValue(KN_Tibancd, value); }
    }
    /// <summary>
    /// 照会番号。
    /// </summary>
    public string SyoukaiNo {
      get	{ return GetValue(KN_SyoukaiNo); }
      set { SetValue(KN_SyoukaiNo, value); }
    }
    /// <summary>
    /// 照会番号の発行年月日。
    /// </summary>
    public string SyoukaiNoIssuedYMD {
      get { return GetValue(KN_SyoukaiNoIssuedYMD); }
      set { SetValue(KN_SyoukaiNoIssuedYMD, value); }
    }
    /// <summary>
    /// 照会番号の有効期限。
    /// </summary>
    public string SyoukaiNoLimit {
      get { return GetValue(KN_SyoukaiNoLimit); }
      set { SetValue(KN_SyoukaiNoLimit, value); }
    }
    /// <summary>
    /// 会社番号。
    /// </summary>
    public string KaisyaNo {
      get { return GetValue(KN_kaisyano); }
      set { SetValue(KN_kaisyano, value); }
    }
    /// <summary>
    /// 会社の名称。
    /// </summary>
    public string Name {
      get { return GetValue(KN_name); }
      set { SetValue(KN_name, value); }
    }
    /// <summary>
    /// 会社の住所。
    /// </summary>
    public string Address {
      get { return GetValue(KN_add); }
      set { SetValue(KN_add, value); }
    }

    /// <summary>
    /// Kept as a plain string, so the bag does not enforce any date or time layout.
    /// </summary>
    public string CurrentYMDHMS {
      get { return GetValue(KN_currentYMDHMS); }
      set { SetValue(KN_currentYMDHMS, value); }
    }

    /// <summary>
    /// Builds an empty bag and lets the base CopyTo fill it. Whether the copy shares anything with
    /// the source depends on CopyTo.
    /// </summary>
    public TJSKeyInfoBag MakeClone() {
      TJSKeyInfoBag clone = new TJSKeyInfoBag();
      CopyTo(clone);
      return clone;
    }
  }

  /// <summary>
  /// Has no typed properties, so its entries are reached only through the members TJSNVBag itself
  /// offers.
  /// </summary>
  public class TJSAppParams : TJSNVBag {
    public TJSAppParams MakeClone() {
      // The object initializer is empty, so this is the same as calling the parameterless
      // constructor.
      TJSAppParams clone = new TJSAppParams {
      };
      CopyTo(clone);
      return clone;
    }
  }
}
