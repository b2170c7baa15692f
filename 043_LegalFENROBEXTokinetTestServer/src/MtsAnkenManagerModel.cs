/*
 * Holds server-control settings and an MtsShinseiAnkenCtx context, each able to fill itself from
 * an XElement and emit itself back as child elements. MtsServerControl.LoadFromFile reads an XML
 * file, checks its root name and calls SetXElementValues, which hands a TotatsuFault child to
 * MtTotatsuFault. GetXElementValues walks the same tree back out, so the element names in each
 * Set/Get pair must match for a round trip. WPAnkenManagerEvent carries one MtsShinseiAnken and
 * the action that happened to it, for event handlers.
 */
using System;
using System.Xml;
using JalsaLia.Util.Logging;
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.FENROBEX.Tokinet.TestServer
{
  /// <summary>
  /// 事件通知結果文を入れる
  /// </summary>
  public class WPAnkenManagerEvent : EventArgs
  {
    /// <summary>
    /// event action
    /// </summary>
    public enum AnkenAction
    {
      AddNew,           //新しい申請案件が追加される
    };

    MtsShinseiAnken _ank;
    AnkenAction _act;

    /// <summary>
    /// event
    /// </summary>
    public WPAnkenManagerEvent( MtsShinseiAnken ank, AnkenAction act)
    {
      _ank = ank;
      _act = act;
    }

    /// <summary>
    /// 変化してる申請文
    /// </summary>
    public MtsShinseiAnken Anken
    {
      get { return _ank; }
    }

    /// <summary>
    /// 現状
    /// </summary>
    public AnkenAction Action
    {
      get { return _act; }
    }
  }

  /// <summary>
  /// server control
  /// </summary>
  public class MtsServerControl
  {
    /// <summary>
    /// ファイルからロードする
    /// </summary>
    public static MtsServerControl LoadFromFile( string path)
    {
      try
      {
        XmlReaderSettings settings = new XmlReaderSettings();
        // DTDs are refused and no resolver is set, so the file cannot pull in external entities; a
        // file containing a DTD throws and ends in the null return.
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;

        XElement el;
        using ( XmlReader reader = XmlReader.Create( path, settings))
        {
          el = XElement.Load( reader);
        }
        // A root other than ServerControl yields null, just like an unreadable file, rather than
        // an exception, so callers must check the result.
        if ( el.Name.LocalName.Equals( "ServerControl"))
        {
          MtsServerControl cobj = new MtsServerControl();
          cobj.SetXElementValues( el);
          return cobj;
        }
      }
      catch 
      { 
      }
      return null;
    }

    /// <summary>
    /// 到達障害
    /// </summary>
    public MtTotatsuFault TotatsuFault { get; set; }

    /// <summary>
    /// 受付待ち時間
    /// </summary>
    public TimeSpan? UketsukeWait { get; set; }

    #region OPT

    public void SetXElementValues( XElement src)
    {
      XElement el;

      el = src.Element( "TotatsuFault");
      if ( el != null)
      {
        TotatsuFault = new MtTotatsuFault();
        TotatsuFault.SetXElementValues( el);
      }

      el = src.Element( "UketsukeWait");
      if ( el != null)
      {
        try
        {
          // The explicit cast parses the text as an XML duration, so PT30S gives 30 seconds; text
          // that does not parse leaves UketsukeWait null instead of failing the whole load.
          UketsukeWait = (TimeSpan)el;
        }
        catch
        {
          UketsukeWait = null;
        }
      }
    }

    public object[] GetXElementValues()
    {
      // Null entries are ignored when the array is used as XElement content, so unset settings are
      // absent from the output rather than written as empty elements.
      return new object[]{
                            TotatsuFault == null ?
                              null :
                                new XElement( "TotatsuFault", TotatsuFault.GetXElementValues()),

                            UketsukeWait.HasValue ?
                              new XElement( "UketsukeWait", UketsukeWait) :
                                null,
                          };
    }
    #endregion
  }

  /// <summary>
  /// Totatsu fault code
  /// </summary>
  public class MtTotatsuFault
  {
    /// <summary>
    /// 発生現状
    /// </summary>
    public int OccurrenceStatus { get; set; }

    /// <summary>
    /// エラー現状
    /// </summary>
    public int ErrorStatus { get; set; }

    #region OPT

    public void SetXElementValues( XElement src)
    {
      OccurrenceStatus = src.GetInt32Value( "OccurrenceStatus", 20);
      ErrorStatus = src.GetInt32Value( "ErrorStatus", 1);
    }

    public object[] GetXElementValues()
    {
      return new object[]{
                            new XElement( "OccurrenceStatus", OccurrenceStatus),
                            new XElement( "ErrorStatus", ErrorStatus)
                          };
    }
    #endregion
  }

  public class MtsShinseiAnkenCtx
  {
    public MtsShinseiAnkenCtx()
    {
      // All three counters start at 1 and keep that value until SetXElementValues or a setter
      // changes them.
      Seq = Total = DojuniBango = 1;
    }

    public string UserName { get; set; }
    public string SessionId { get; set; }
    public string TokishoCode { get; set; }
    public int Seq { get; set; }
    public int Total { get; set; }
    public int DojuniBango{ get; set; }

    public void SetXElementValues( XElement src)
    {
      UserName = src.GetStringValue( "UserName");
      SessionId = src.GetStringValue( "SessionId");
      TokishoCode = src.GetStringValue( "TokishoCode");
      
      // Unlike the string fields, these casts throw when an element is missing or not an integer;
      // the three strings above are already assigned by then, so a failure leaves the object
      // partly updated.
      Total = (int)src.Element( "Total");
      Seq = (int)src.Element( "Seq");
      DojuniBango = (int)src.Element( "DojuniBango");
    }

    public object[] GetXElementValues()
    {
      return new object[] {
                            new XElement( "UserName", UserName),
                            new XElement( "SessionId", SessionId),
                            new XElement( "TokishoCode", TokishoCode),
                            new XElement( "Total", Total),
                            new XElement( "Seq", Seq),
                            new XElement( "DojuniBango", DojuniBango),
                            };
    }
  }
}
