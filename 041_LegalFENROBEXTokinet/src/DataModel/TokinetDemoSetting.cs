using System;
using System.Xml;

namespace Legal.FENROBEX.Tokinet.DataModel {
  /// <summary>
  /// Reads the demo client settings file. Each getter reads and parses the file again on every
  /// call; nothing is cached.
  /// </summary>
  public static class TokinetDemoSetting {
    /// <summary>
    /// 不動産登記電子申請デモクライアント設定ファイルのパスを返す
    /// </summary>
    /// <returns></returns>
    public static string GetTokinetDemoSettingPath() {
      // c:\Legal\LTokinetDemoSetting.xml
      string sysFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
      // No system folder outside Windows: the root of the temp folder's drive. The folder and
      // file are combined apart so that the path holds this system's separator.
      if (sysFolder.Length == 0) sysFolder = System.IO.Path.GetTempPath();
      // The file sits under the root of the drive that holds the system folder, so with Windows on
      // D: the path becomes D:\Legal\LTokinetDemoSetting.xml.
      return System.IO.Path.Combine(System.IO.Path.GetPathRoot(sysFolder), "Legal", "LTokinetDemoSetting.xml");

    }
    /// <summary>
    /// 不動産登記電子申請デモクライアント設定ファイルがあるかチェックする
    /// </summary>
    /// <returns></returns>
    public static bool ExistTokinetDemoSetting() {
      //c:\Legal\LTokinetDemoSetting.xml
      if (System.IO.File.Exists(GetTokinetDemoSettingPath())) {
        return true;
      }

      return false;
    }
    /// <summary>
    /// Patch用HTML資源を提供するWebサイトのURL
    /// </summary>
    /// <returns></returns>
    public static Uri GetPatchResourceURL() {
      //c:\Legal\LTokinetDemoSetting.xml
      string path = GetTokinetDemoSettingPath();
      if (System.IO.File.Exists(path)) {
        // A missing element makes node null, and both broken XML and a value that is not an
        // absolute URI throw. All of these end in null, the same as a missing file.
        try {
          XmlDocument doc = new XmlDocument();
          doc.Load(path);
          XmlNode node = doc.SelectSingleNode("/LTokinetDemoSetting/WebPatchURL");
          return new Uri(node.InnerText);
        } catch {
        }
      }
      // null means no URL is configured, so callers must check for it before use.
      return null;
    }
    /// <summary>
    /// News用HTML資源を提供するWebサイトのURLを返す
    /// </summary>
    /// <returns></returns>
    public static Uri GetNewsResourceURL() {
      //c:\Legal\LTokinetDemoSetting.xml
      string path = GetTokinetDemoSettingPath();
      if (System.IO.File.Exists(path)) {
        try {
          XmlDocument doc = new XmlDocument();
          doc.Load(path);
          XmlNode node = doc.SelectSingleNode("/LTokinetDemoSetting/WebNewsURL");
          return new Uri(node.InnerText);
        } catch {
        }
      }
      return null;

    }
    /// <summary>
    /// 法務省全体へのURLを返す
    /// </summary>
    /// <returns></returns>
    public static Uri GetLegalFenrobexURL() {
      //c:\Legal\LTokinetDemoSetting.xml
      string path = GetTokinetDemoSettingPath();
      if (System.IO.File.Exists(path)) {
        try {
          XmlDocument doc = new XmlDocument();
          doc.Load(path);
          XmlNode node = doc.SelectSingleNode("/LTokinetDemoSetting/LegalFenrobexURL");
          return new Uri(node.InnerText);
        } catch {
        }
      }
      return null;
    }
  }

}
