/*
 * Keeps an entity's fields as strings in its own key-value bag and gives subclasses typed
 * accessors over it. Ints and bools are written as text ("1"/"0" for bools), and dates as
 * eight-digit yyyyMMdd text. Setters swallow any exception, and getters fall back to a default (an
 * empty string, or DateTime.MinValue) instead of throwing. Other bags come in through the
 * constructor or FromKVBag and go out through ToKVBag.
 */
using System;
using JalsaLia.Util;

namespace Legal.Fenbera
{
  public abstract class EntityBase : IKVBagConvert
  {
    /// <summary>
    /// Each instance starts with its own new bag; the constructor and FromKVBag pass other bags to
    /// its CopyFrom rather than replacing this field.
    /// </summary>
    protected IKVBag _kvb = new KVBag();
    
    protected EntityBase()
    {
    }

    protected EntityBase(IKVBag kvb)
    {
      if (kvb != null)
      {
        _kvb.CopyFrom(kvb);
      }
    }

    protected void setValueString(string key, string value)
    {
      try
      {
        _kvb[key] = value;
      }
      catch
      {
      }
    }
    
    protected string getValueString(string key)
    {
      var ret = string.Empty;
      
      try
      {
        ret = _kvb[key];
      }
      catch
      {
      }
      // A lookup that throws and one that yields null both end as an empty string, so callers
      // never get null.
      if (ret != null)
      {
        return ret;
      }
      
      return string.Empty;
    }
    
    protected void setValueInt(string key, int value)
    {
      setValueString(key, value.ToString());
    }
    
    protected int getValueInt(string key)
    {
      var val = getValueString(key);

      return CastUtility.ToInt(val);
    }
    
    // 日付はyyyyMMdd
    protected void setValueDate(string key, DateTime date)
    {
      var dateString = date.ToString("yyyyMMdd");
      setValueString(key, dateString);
    }
    
    protected DateTime getValueDate(string key)
    {
      DateTime ret = DateTime.MinValue;
      
      try
      {
        var value = CastUtility.ToInt(getValueString(key));
        // Padding to eight digits lets the fixed-position substrings work for short values; 1231
        // becomes 00001231, whose year 0 makes the DateTime constructor throw, so MinValue is
        // returned.
        string valueString = value.ToString("00000000");
        
        var y = CastUtility.ToInt(valueString.Substring(0, 4));
        var m = CastUtility.ToInt(valueString.Substring(4, 2));
        var d = CastUtility.ToInt(valueString.Substring(6, 2));

        ret = new DateTime(y, m, d);
      }
      catch
      {
      }
      
      return ret;
    }
    
    protected void SetValueBool(string key, bool value)
    {
      string strValue = value ? "1" : "0";
      setValueString(key, strValue);
    }
    
    protected bool GetValueBool(string key)
    {
      var strValue = getValueString(key);
      return CastUtility.ToBool(strValue);
    }
    #region IKVBagConvert 実装

    public void FromKVBag(IKVBag kvb)
    {
      if (kvb == null) { return; }

      _kvb.CopyFrom(kvb);
    }

    public IKVBag ToKVBag()
    {
      var ret = _kvb.CloneKVBag();

      return ret;
    }

    #endregion
  }
}
