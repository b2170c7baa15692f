/*
 * Holds a request item for one real-estate record and round-trips it through the externalization
 * stream. ExternalizeTo writes each field as a named element, and InternalizeFrom dispatches on
 * those names to fill the fields back in. The defaults are a fresh location context, an empty lot
 * string and a copy count of 1. MakeClone copies the whole object but gives the clone its own
 * location context.
 */
using Legal.Util.Externalization;

namespace Legal.ToukiJouhouService.DataModel {
  /// <summary>
  /// 不動産事項の請求内容（所在、種類、地番・家屋番号、請求種類、閉鎖、共担、信託、通数）。
  /// </summary>
  public class TJSFudousanSeikyuuJikou : IXStreamable {
    private const string TN_SyozaiCtx = "SyozaiCtx";
    private const string TN_FudousanKind = "FudousanKind";
    private const string TN_ChibanOrKaoku = "ChibanOrKaoku";
    private const string TN_Syurui = "Syurui";
    private const string TN_Heisa = "Heisa";
    private const string TN_Kyoutan = "Kyoutan";
    private const string TN_Shintaku = "Shintaku";
    private const string TN_Tuusuu = "Tuusuu";

    private TJSSyozaiCtx _syozaiCtx = new TJSSyozaiCtx();
    public TJSSyozaiCtx SyozaiCtx {
      get { return _syozaiCtx; }
      set { _syozaiCtx = value; }
    }

    public TJSFudousanKind FudousanKind { get; set; }

    private string _chibanOrKaoku = string.Empty;
    /// <summary>
    /// 地番または家屋番号
    /// </summary>
    public string ChibanOrKaoku {
      get { return _chibanOrKaoku; }
      set { _chibanOrKaoku = value; }
    }

    public TJSFudousanSeikyuuSyurui Syurui { get; set; }

    /// <summary>
    /// 閉鎖登記簿の請求か
    /// </summary>
    public bool Heisa { get; set; }

    public TJSKyoutanSeikyuu Kyoutan { get; set; }

    public TJSShintakuSeikyuu Shintaku { get; set; }

    private int _tuusuu = 1;
    /// <summary>
    /// 通数
    /// </summary>
    public int Tuusuu {
      get { return _tuusuu; }
      set { _tuusuu = value; }
    }

    public TJSFudousanSeikyuuJikou MakeClone() {
      // Only _syozaiCtx is replaced with its own copy; every other field keeps the value
      // MemberwiseClone copied.
      TJSFudousanSeikyuuJikou c = (TJSFudousanSeikyuuJikou)this.MemberwiseClone();
      c._syozaiCtx = (_syozaiCtx == null) ? null : _syozaiCtx.MakeClone();
      return c;
    }

    public void ExternalizeTo(IXExternalizeStreamElement target) {
      target.ExternalizeElement(TN_SyozaiCtx, _syozaiCtx);
      target.ExternalizeElement(TN_FudousanKind, FudousanKind);
      target.ExternalizeElement(TN_ChibanOrKaoku, _chibanOrKaoku);
      target.ExternalizeElement(TN_Syurui, Syurui);
      target.ExternalizeElement(TN_Heisa, Heisa);
      target.ExternalizeElement(TN_Kyoutan, Kyoutan);
      target.ExternalizeElement(TN_Shintaku, Shintaku);
      // The count is written as text and read back with int.TryParse in ParseFrom.
      target.ExternalizeElement(TN_Tuusuu, _tuusuu.ToString());
    }

    private void ParseFrom(IXInternalizeStreamElement es) {
      switch (es.ElementName) {
        case TN_SyozaiCtx:
          // A new context replaces the existing one before reading, so stored values never merge
          // into the context the constructor made.
          _syozaiCtx = new TJSSyozaiCtx();
          _syozaiCtx.InternalizeFrom(es);
          break;
        case TN_FudousanKind:
          FudousanKind = es.ReadFromEnumString(TJSFudousanKind.Tochi);
          break;
        case TN_ChibanOrKaoku:
          _chibanOrKaoku = es.ReadString();
          break;
        case TN_Syurui:
          Syurui = es.ReadFromEnumString(TJSFudousanSeikyuuSyurui.ZenbuJikou);
          break;
        case TN_Heisa:
          Heisa = es.ReadBool();
          break;
        case TN_Kyoutan:
          Kyoutan = es.ReadFromEnumString(TJSKyoutanSeikyuu.No);
          break;
        case TN_Shintaku:
          Shintaku = es.ReadFromEnumString(TJSShintakuSeikyuu.No);
          break;
        case TN_Tuusuu:
          // TryParse writes its out argument even on failure, so text such as "abc" sets _tuusuu
          // to 0, not to the default of 1.
          int.TryParse(es.ReadString(), out _tuusuu);
          break;
      }
    }

    public void InternalizeFrom(IXInternalizeStreamElement source) {
      source.ParseFrom(ParseFrom);
    }
  }
}
