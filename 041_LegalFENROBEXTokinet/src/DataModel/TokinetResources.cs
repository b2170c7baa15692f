/*
 * Holds one process-wide ITokinetResources that can be assigned once: reading Resources before
 * assignment throws, assigning again after a non-null value throws, and HasResources lets callers
 * test first.
 */
using System;

namespace Legal.FENROBEX.Tokinet.DataModel {
  public static class TokinetResources {
    // シングルトンインスタンス
    static ITokinetResources _instance=null;
    /// <summary>
    /// リソースが設定済みかどうかの判定
    /// </summary>
    public static bool HasResources {
      get {
        if (_instance!=null) {
          return true;
      }
        return false;
      }
    }

    public static ITokinetResources Resources {
      get {
        if (_instance==null) {
          throw new Exception("ITokinetResourcesのインスタンスが初期化されていません");
        }
        return _instance;
      }
      set {
        // A null assignment passes and leaves the slot empty, so it can still be set later.
        if (_instance!=null) {
          throw new Exception("TokinetResourcesのインスタンスは既に設定されています");
        }
        _instance=value;
      }
    }
  }
}
