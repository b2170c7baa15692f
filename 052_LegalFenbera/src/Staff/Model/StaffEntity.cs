/*
 * Typed view of one Staff row: each property reads or writes one key of the bag held by
 * EntityBase, so an entity built from a provider row exposes that row's StaffID, 氏名, よみ, 資格 and
 * パスワード.
 */
using JalsaLia.Util;

namespace Legal.Fenbera.Staff.Model
{
  public class StaffEntity : EntityBase
  {
    #region コンストラクタ
    public StaffEntity()
    {
    }

    public StaffEntity(IKVBag kvb)
      : base(kvb)
    {
    }
    #endregion

    #region プロパティ
    public int ID
    {
      get
      {
        return getValueInt("StaffID");
      }
      set
      {
        setValueInt("StaffID", value);
      }
    }
    public string Name
    {
      get
      {
        return getValueString("氏名");
      }
      set
      {
        setValueString("氏名", value);
      }
    }
    public string Reading
    {
      get
      {
        return getValueString("よみ");
      }
      set
      {
        setValueString("よみ", value);
      }
    }
    public string Qualification
    {
      get
      {
        return getValueString("資格");
      }
      set
      {
        setValueString("資格", value);
      }
    }
    /// <summary>
    /// Holds the stored password text that PasswordVM compares with what the user types.
    /// </summary>
    public string Password
    {
      get
      {
        return getValueString("パスワード");
      }
      set
      {
        setValueString("パスワード", value);
      }
    }
    #endregion
  }
}
