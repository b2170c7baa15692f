/*
 * Runs the editing and viewing of an application's form data in a browser-hosted editor. It first
 * copies the stored HM*.xml data, its XSL stylesheets, images and scripts into a fresh GUID-named
 * temp work folder. The data is then transformed with the input XSL into HTML, and every form
 * control is rewired to call window.external.setNodeValue, whose values setNodeValue here writes
 * back into the working XML by XPath. When a newer template version exists, old values are merged
 * into the latest template by walking elements through positional paths. The class also copies
 * case folders, resets a case by deleting its output folder, and collects registry-information
 * items either from an external program or from a command-service session file. CreateWorkFolder
 * must run before CreateInputHtml, setNodeValue or getNodeValue, since those read ctx.WorkFolder
 * and ctx.DataFile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.Util.Logging;
using JalsaLia.Util.IO;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using Legal.Tokinet.ToukiOnline.ShinseiEditor;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
  public class ShinseiEditorUtility
  {
    /// <summary>
    /// Shared logger for the catch blocks that record a failure and let the method fall through to
    /// its failure return.
    /// </summary>
    static ILog Log = Logger.GetLog(typeof(ShinseiEditorUtility));
    /// <summary>
    /// Created on the first read of Instance. The class has no instance fields, so every caller
    /// shares one stateless object.
    /// </summary>
    static ShinseiEditorUtility _instance = null;
    public static ShinseiEditorUtility Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new ShinseiEditorUtility();
        }
        return _instance;
      }
    }
    /// <summary>
    /// Each call yields a distinct folder because of the new GUID, so an edit or preview session
    /// never reuses files left by an earlier one. The folder is created before it is returned.
    /// </summary>
    private string GetTempFolder()
    {
      var path = Path.Combine(Legal.Tokinet.OnlineShinsei.Shinsei.OLShinseiIchiranUtility.GetOLShinseiTempFolder(), Guid.NewGuid().ToString());
      if (!Directory.Exists(path))
      {
        Directory.CreateDirectory(path);
      }
      return path;
    }
    /// <summary>
    /// Fills ctx.WorkFolder from ctx.LglShinseiFolder and derives the context's file names. It
    /// returns false only when the source folder is missing. Copy errors are swallowed by the empty
    /// catch, so a partial copy still returns true.
    /// </summary>
    private bool CreateWorkFolder(ShinseiEditCtx ctx)
    {
      string stLglShinseiFolder = ctx.LglShinseiFolder;
      if (!Directory.Exists(stLglShinseiFolder))
      {
        return false;
      }

      string[] xmlFiles = Directory.GetFiles(stLglShinseiFolder, "HM*.xml");
      // Only the first HM*.xml in the order Directory.GetFiles returns is used, because of the
      // break. It sets ctx.DataFile and fills TetsudukiId from the file's base name only when
      // TetsudukiId is still empty.
      foreach (string fileName in xmlFiles)
      {
        ctx.DataFile = Path.GetFileName(fileName);
        if (string.IsNullOrEmpty(ctx.TetsudukiId))
        {
          ctx.TetsudukiId = Path.GetFileNameWithoutExtension(fileName);
        }
        break;
      }

      // With no HM*.xml match, ctx.DataFile keeps whatever value it had before. This line sits
      // outside the try, so any exception from a null file name goes straight to the caller.
      var stLShinseiPath = Path.Combine(stLglShinseiFolder, ctx.DataFile);

      // Both stylesheet names come from the data file's base name. For example, data file
      // HM0900.xml gives preview HM0900.xsl and input HM0900Input.xsl.
      ctx.PreviewFile = Path.GetFileNameWithoutExtension(ctx.DataFile) + ".xsl";
      ctx.InputFile = Path.GetFileNameWithoutExtension(ctx.DataFile) + "Input.xsl";

      var stLShinseiInputFile = Path.Combine(stLglShinseiFolder, ctx.InputFile);

      try
      {

        if (File.Exists(stLShinseiPath))
        {
          // File.Copy runs without overwrite. The target folder was just created with a new GUID,
          // so no earlier file is there to collide with.
          File.Copy(stLShinseiPath, Path.Combine(ctx.WorkFolder, Path.GetFileName(stLShinseiPath)));
        }

        if (File.Exists(stLShinseiInputFile ))
        {
          File.Copy(stLShinseiInputFile, Path.Combine(ctx.WorkFolder, Path.GetFileName(stLShinseiInputFile)));
        }

        // The images and scripts are copied next to the data so that relative references in the
        // generated HTML resolve inside the work folder.
        foreach (var picFile in Directory.GetFiles(stLglShinseiFolder, "*.bmp"))
        {
          File.Copy(picFile, Path.Combine(ctx.WorkFolder, Path.GetFileName(picFile)));
        }

        foreach (var picFile in Directory.GetFiles(stLglShinseiFolder, "*.png"))
        {
          File.Copy(picFile, Path.Combine(ctx.WorkFolder, Path.GetFileName(picFile)));
        }

        foreach (var picFile in Directory.GetFiles(stLglShinseiFolder, "*.js"))
        {
          File.Copy(picFile, Path.Combine(ctx.WorkFolder, Path.GetFileName(picFile)));
        }
      }
#pragma warning disable 0168
      catch (Exception ex)
      {
      }
#pragma warning restore 0168

      return true;
    }
    /// <summary>
    /// Overload without an owner window; ownership then falls back to the main window or to
    /// centring on screen.
    /// </summary>
    public bool ShowEditDiglog(ShinseiEditCtx ctx, out AnkenCtx resultCtx)
    {
      return ShowEditDiglog(null, ctx, out resultCtx);
    }

    /// <summary>
    /// Loads the case info, runs the optional recreate prompt and the template upgrade, builds the
    /// work folder, and shows the editor modally. Edited fields are written back only for the Once
    /// or DataSetCreated results. It returns true after the editor closes normally whatever the
    /// result. False comes from a missing application folder, an exception, or declining the
    /// recreate prompt when nothing changed.
    /// </summary>
    public bool ShowEditDiglog(System.Windows.Window ownerWindow, ShinseiEditCtx ctx, out AnkenCtx resultCtx)
    {
      // This first value is replaced by the load below. The null check after it supplies an empty
      // context when no case info exists.
      resultCtx = new AnkenCtx();

      //AnkenCtx
      resultCtx = AnkenCtxManager.Instance.LoadAnkenInfoXml(ctx.AnkenId.GetShinseiDataRootPath());
      if( resultCtx == null )
      {
        resultCtx = new AnkenCtx();
      }

      // Only a case already in status SakuseiZumi goes through the confirmation dialog before
      // editing.
      if (resultCtx.Status == AnkenStatus.SakuseiZumi )
      {
       
        OpenConfirmDialog confirmDialog = new OpenConfirmDialog();

        // Owner order: the explicit owner first, then the main window unless the main window is
        // itself this dialog type, otherwise the dialog is centred on screen.
        if (ownerWindow != null)
        {
          confirmDialog.Owner = ownerWindow;
        }
        else if (System.Windows.Application.Current.MainWindow != null &&
          System.Windows.Application.Current.MainWindow.GetType() != confirmDialog.GetType())
        {
          confirmDialog.Owner = System.Windows.Application.Current.MainWindow;
        }
        else
        {
          confirmDialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
        }

        confirmDialog.DataContext = ctx;

        var dialogResult = confirmDialog.ShowDialog();

        // ShowDialog returns a nullable bool, so closing without a result is treated the same as
        // declining.
        if (dialogResult.HasValue && dialogResult.Value)
        {
          //再作成
          ResetMisakusei(ctx, out resultCtx);
          //AnkenCtx
          resultCtx = AnkenCtxManager.Instance.LoadAnkenInfoXml(ctx.AnkenId.GetShinseiDataRootPath());
          if (resultCtx == null)
          {
            resultCtx = new AnkenCtx();
          }
        }
        else
        {
          // Declining skips the editor. The info is reloaded and compared by ToPropString with the
          // copy loaded at the start, and true plus the reloaded copy is returned only when they
          // differ.
          AnkenCtx updatedContext = AnkenCtxManager.Instance.LoadAnkenInfoXml(ctx.AnkenId.GetShinseiDataRootPath());
          if (updatedContext.ToPropString() != resultCtx.ToPropString())
          {
            resultCtx = updatedContext;
            if (resultCtx == null)
            {
              resultCtx = new AnkenCtx();
            }
            return true;
          }
          return false;
        }
      }

      //様式の更新があるかチェック
      try
      {
        // Compares the template version in the current folder's index RDF with the latest template
        // folder for the same TetsudukiId, both parsed as int. For example, "3" against "5"
        // triggers a rebuild. A missing folder or a non-numeric version lands in the catch, and
        // editing goes on with the existing data.
        var sds = SdsShinseiFolder.Open(ctx.LglShinseiFolder);
        string templateVersion = sds.IndexRdf.KanriJoho.TemplateVersion;

        var dir = ResourceUpdateManager.Instance.GetLastestYoshikiFolder(resultCtx.TetsudukiId);
        var latestSds = SdsShinseiFolder.Open(dir);

        string latestTemplateVersion = latestSds.IndexRdf.KanriJoho.TemplateVersion;
        if (!string.IsNullOrEmpty(templateVersion) &&
           !string.IsNullOrEmpty(latestTemplateVersion))
        {
          int ver1 = int.Parse(templateVersion);
          int ver2 = int.Parse(latestTemplateVersion);

          if (ver1 < ver2)
          {
            System.Windows.MessageBox.Show("新しい様式が存在します。\nデータの再作成を行います。", "再作成");
            //再作成
            string tempLShinseiPath = GetTempFolder();
            if (ReMakeNewLShinseiFolder(resultCtx.TetsudukiId, ctx.LglShinseiFolder, tempLShinseiPath))
            {
              IOUtils.CopyDirectory(tempLShinseiPath, ctx.LglShinseiFolder);
              System.Windows.MessageBox.Show("再作成が完了しました。");
            }
          }
        }
      }
      catch (Exception ex)
      {
        Log.Write(ex, "データ様式の更新に失敗しました。");
      }


      try
      {
        // A new work folder is made on every call, so edits in the editor touch only this copy
        // until the case info is saved at the end.
        ctx.WorkFolder = GetTempFolder();
        if (!Directory.Exists(ctx.WorkFolder))
        {
          Directory.CreateDirectory(ctx.WorkFolder);
        }

        // Stops here only when ctx.LglShinseiFolder does not exist.
        if (!CreateWorkFolder(ctx))
        {
          return false;
        }

        if (string.IsNullOrEmpty(ctx.KosekiFolder))
        {
          ctx.KosekiFolder = G2ConnectionPath.LegalKosekiCharPath;
        }
        // Infers the type from the ID prefix: HM09 becomes Kyoutaku and HM07 becomes SKouken. Any
        // other prefix stays NoSelect and falls to OtsugouVM in the switch below.
        if (ctx.Type == ShinseiType.NoSelect)
        {
          var tetsudId = ctx.TetsudukiId;
          if (tetsudId.StartsWith("HM09", StringComparison.OrdinalIgnoreCase))
          {
            ctx.Type = ShinseiType.Kyoutaku;
          }
          else if (tetsudId.StartsWith("HM07", StringComparison.OrdinalIgnoreCase))
          {
            ctx.Type = ShinseiType.SKouken;
          }
        }

        //ローカルイント申請
        var localBaseFolder = AnkenUtility.Instance.GetLShinseiInitFolder();

        var files = Directory.GetFiles(localBaseFolder);
        foreach (var file in files)
        {
          File.Copy(file, Path.Combine(ctx.WorkFolder, Path.GetFileName(file)), true);
        }

        var localShinseiFolder = Path.Combine(localBaseFolder, "LegalEx");
        localShinseiFolder = Path.Combine(localShinseiFolder, ctx.TetsudukiId);
        if (Directory.Exists(localShinseiFolder))
        {
          files = Directory.GetFiles(localShinseiFolder);
          foreach (var file in files)
          {
            string fileName = Path.GetFileName(file);
            string sourceFile = Path.Combine(localShinseiFolder, fileName);
            string dstFile = Path.Combine(ctx.WorkFolder, fileName);
            File.Copy(sourceFile, dstFile, true);
          }
        }

        //編集画面
        ShinseiEditorDialog dialog = new ShinseiEditorDialog();

        var vm = new ShinseiEditorVM(ctx);

        // The editor VM is chosen by type and is given the dialog's browser. SKouken also opens
        // the window maximized.
        switch (ctx.Type)
        { 
          case ShinseiType.Kyoutaku:
            vm.ShinseiVM = new KyoutakuVM(dialog.browser, ctx);
            break;
          case ShinseiType.SKouken:
            vm.ShinseiVM = new SKoukenVM(dialog.browser, ctx);
            dialog.WindowState = System.Windows.WindowState.Maximized;
            break;
          default:
            vm.ShinseiVM = new OtsugouVM(dialog.browser, ctx);
            break;
        }
        if (vm == null)
          return false;

        // Copies the stored case fields into the VM so the editor opens showing them.
        if (resultCtx != null)
        {
          vm.AnkenMei = resultCtx.AnkenMei;
          vm.Kanyosha = resultCtx.Kanyosha;
          vm.NofuJoho = resultCtx.NofuFurigana;
          vm.AnkenMemo = resultCtx.Memo;
          vm.ToukishoMei = resultCtx.ToukishoMei;
          vm.ToukishoCode = resultCtx.ToukishoCode;
          vm.AnkenState = resultCtx.Status;
          vm.TetsudukiMei = resultCtx.YoshikiMei;
        }

        if (ownerWindow != null)
        {
          dialog.Owner = ownerWindow;
        }
        else if (System.Windows.Application.Current.MainWindow != null &&
          System.Windows.Application.Current.MainWindow.GetType() != dialog.GetType())
        {
          dialog.Owner = System.Windows.Application.Current.MainWindow;
        }
        else
        {
          dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
        }

       dialog.DataContext = vm;
       dialog.ShowDialog();
       
        // After the modal dialog closes, resultCtx is refreshed from ctx.AnkenFolder before the
        // edited VM fields are applied over it.
        resultCtx.Load(ctx.AnkenFolder);
        // Only these two results persist edits, and DataSetCreated additionally marks the case
        // SakuseiZumi. Any other result skips saving but still returns true below.
        if (
          dialog.EditDialogResult == EditDialogResult.Once ||
          dialog.EditDialogResult == EditDialogResult.DataSetCreated )
        {
          resultCtx.AnkenMei = vm.AnkenMei;
          resultCtx.NofuFurigana = vm.NofuJoho;
          resultCtx.Kanyosha = vm.Kanyosha;
          resultCtx.Memo = vm.AnkenMemo;
          resultCtx.TetsudukiId = vm.ShinseiCtx.TetsudukiId;
          resultCtx.ToukishoMei = vm.ToukishoMei;
          resultCtx.ToukishoCode = vm.ToukishoCode;
          if (dialog.EditDialogResult == EditDialogResult.DataSetCreated)
          {
            resultCtx.Status = AnkenStatus.SakuseiZumi;
          }
          try
          {
            // Reads the edited <TetsudukiId>.xml from the work folder to update the case info
            // further. Errors here are ignored, so the CreateAnkenInfoXml save below still
            // happens.
            string xmlfile = Path.Combine(ctx.WorkFolder, ctx.TetsudukiId + ".xml");
            if (File.Exists(xmlfile))
            {
              var doc = XDocument.Load(xmlfile);
              if (doc != null)
              {
                AnkenCtxManager.Instance.UpdateFromXml(doc, resultCtx);
              }
            }
          }
          catch { }

          string rootFolder = ctx.AnkenId.GetShinseiDataRootPath();
          AnkenCtxManager.Instance.CreateAnkenInfoXml(rootFolder, resultCtx);

          return true;
        }

        return true; 
      }// try
      catch (Exception ex)
      {
        Log.Write(ex, "編集画面の表示に失敗しました");
      }
      return false;
    }

    /// <summary>
    /// Returns the first match's text, or an empty string when there is no match or the XPath
    /// fails. It looks the element up twice through getXpathElement.
    /// </summary>
    private string getXpathValue(XDocument doc, string xpath)
    {
      try
      {
        if (getXpathElement(doc, xpath) != null)
        {
          return getXpathElement(doc, xpath).Value;
        }
      }
      catch { }
      return string.Empty;
    }

    /// <summary>
    /// An invalid XPath expression gives null here instead of throwing.
    /// </summary>
    private XElement getXpathElement(XDocument doc, string xpath)
    { 
      try
      {
        return doc.XPathSelectElement(xpath);
      }
      catch { }
      return null;
    }

    /// <summary>
    /// Replaces each &amp;...; reference with ■ and keeps other characters. A depth counter rises
    /// on '&amp;' and falls on ';'; the marker is emitted when it returns to zero, and characters
    /// are kept only at depth zero. Example: "A&amp;abc;B" gives "A■B". A stray ';' drops the depth
    /// to -1, so in "a;b" the "b" is dropped and the result is "a".
    /// </summary>
    private string ToLGaijiStr(string value)
    {
      string strResult = string.Empty;
      int nest = 0;
      foreach (char c in value)
      {
        if (c == ';')
        {
          nest--;
          if (nest == 0)
          {
            strResult += "■";
          }
        }
        else if (c == '&')
        {
          nest++;
        }
        else
        {
          if (nest == 0)
          {
            strResult += c;
          }
        }
      }
      return strResult;
    }

    /// <summary>
    /// Transforms the work-folder data with the input stylesheet and then rewires the HTML.
    /// XsltSettings(false, true) disables the document() function and enables embedded script
    /// blocks. The result is never null. If the transform or the rewiring throws, the raw transform
    /// output, if any, is loaded unmodified; otherwise an empty document is returned.
    /// </summary>
    public HtmlAgilityPack.HtmlDocument CreateInputHtml(ShinseiEditCtx ctx)
    {
      string xmlFile = Path.Combine(ctx.WorkFolder, ctx.DataFile);
      string xslFile = Path.Combine(ctx.WorkFolder, ctx.InputFile);
      HtmlAgilityPack.HtmlDocument document = null;

      using (var writer = new System.IO.StringWriter())
      {



        try
        {

          System.Xml.XPath.XPathDocument docC2NVMode = new System.Xml.XPath.XPathDocument(xmlFile);

          System.Xml.Xsl.XsltSettings xslSettings = new System.Xml.Xsl.XsltSettings(false, true);
          var xslTrans = new System.Xml.Xsl.XslCompiledTransform();

          // XmlUrlResolver lets imports and includes in the stylesheet resolve relative to the
          // stylesheet's own location in the work folder.
          xslTrans.Load(xslFile, xslSettings, new System.Xml.XmlUrlResolver());
          xslTrans.Transform(docC2NVMode, null, writer);
          document = new HtmlAgilityPack.HtmlDocument();
          document.LoadHtml(ConvertToLglHtml(ctx, writer.ToString()));
        }
        catch
        {
          document = new HtmlAgilityPack.HtmlDocument();
          if (writer != null)
          {
            if (!string.IsNullOrEmpty(writer.ToString()))
              document.LoadHtml(writer.ToString());
          }
        }
      }



      return document;
    }

    /// <summary>
    /// Sets the stored case status to SakuseiChuu and deletes ctx.ShinseiFolder. With no stored
    /// case info it does nothing and the out value is null. A failed delete is ignored and the
    /// status is still saved.
    /// </summary>
    public void ResetMisakusei(ShinseiEditCtx ctx, out AnkenCtx resultCtx)
    {
      resultCtx = new AnkenCtx();

      //AnkenCtx
      resultCtx = AnkenCtxManager.Instance.LoadAnkenInfoXml(ctx.AnkenId.GetShinseiDataRootPath());
      if (resultCtx != null)
      {
        resultCtx.Status = AnkenStatus.SakuseiChuu;

        //フォルダの削除
        if (!string.IsNullOrEmpty(ctx.ShinseiFolder) && Directory.Exists(ctx.ShinseiFolder))
        {
          try
          {
            Directory.Delete(ctx.ShinseiFolder, true);
          }
          catch { }
        }
        //AnkenCtxを更新する
        AnkenCtxManager.Instance.CreateAnkenInfoXml(ctx.AnkenId.GetShinseiDataRootPath(), resultCtx);
      }
    }

    /// <summary>
    /// Copies a referenced case into ctx.AnkenID, records the reference on the copy, and resets the
    /// copy.
    /// </summary>
    public bool CopyAnkenCollection(SanshouAnkenCtx ctx, out AnkenCtx resultCtx)
    {
      string refFolder = ctx.RefferID.GetShinseiDataRootPath();
      return MakeCopyShinseiUnit(refFolder, ctx.RefferID, ctx.AnkenID, true, out resultCtx);
    }

    /// <summary>
    /// Import path: no reference ID is recorded and nothing is reset, so the output folder is
    /// copied as well.
    /// </summary>
    public bool CopyImportShinseiUnit(string refFolder, OLShinseiID AnkenID, out AnkenCtx resultCtx)
    {
      return MakeCopyShinseiUnit(refFolder, null, AnkenID, false, out resultCtx);
    }
    
    /// <summary>
    /// Copies a case folder by folder under the AnkenID's paths. It returns false when refFolder is
    /// empty or missing, or when any step throws; that error is logged, and files already copied
    /// are not removed.
    /// </summary>
    private bool MakeCopyShinseiUnit(string refFolder, OLShinseiID RefferID, OLShinseiID AnkenID, bool IsReset, out AnkenCtx resultCtx)
    {
      resultCtx = new AnkenCtx();
      if (!string.IsNullOrEmpty(refFolder) && Directory.Exists(refFolder))
      {
        try
        {
          ShinseiEditCtx refCtx = new ShinseiEditCtx();
          refCtx.SetAnkenFolderPath(refFolder);

          //コピー先
          var newCopyCtx = new ShinseiEditCtx();
          newCopyCtx.AnkenId = AnkenID;

          //申請書をコピー
          IOUtils.CopyDirectory(refCtx.LglShinseiFolder, newCopyCtx.LglShinseiFolder);

          //Misakuseiであることをのぞいて、AnkenCtxが参照意外ならコピーする
          AnkenCtx oldAnkenCtx = AnkenCtxManager.Instance.LoadAnkenInfoXml(refFolder);
          if (oldAnkenCtx != null)
          {
            string yoshikiId = oldAnkenCtx.TetsudukiId;
            if (!string.IsNullOrEmpty(yoshikiId))
            {
              ReMakeNewLShinseiFolder(yoshikiId, refCtx.LglShinseiFolder, newCopyCtx.LglShinseiFolder);
              //関連書類Copy
              IOUtils.CopyDirectory(refCtx.KanrenShoruiFolder, newCopyCtx.KanrenShoruiFolder);
              //添付書類Copy
              IOUtils.CopyDirectory(refCtx.TenpuShoruiFolder, newCopyCtx.TenpuShoruiFolder);
              //外字Copy
              IOUtils.CopyDirectory(refCtx.ExtFontsFolder, newCopyCtx.ExtFontsFolder);
            }
          }

          //案件情報をコピー
          File.Copy(refCtx.AnkenInfoXml, newCopyCtx.AnkenInfoXml, true);

          if (RefferID != null)
          {
            //コピー先の参照元をセットする
            string dstWorkFolder = newCopyCtx.AnkenId.GetShinseiDataRootPath();
            if (Directory.Exists(dstWorkFolder))
            {
              AnkenCtx dstCtx = AnkenCtxManager.Instance.LoadAnkenInfoXml(dstWorkFolder);
              dstCtx.RefferId = RefferID.ID;
              dstCtx.RefferHash = RefferID.Hash;
              dstCtx.RefferType = RefferID.ShinseiType;
              AnkenCtxManager.Instance.CreateAnkenInfoXml(dstWorkFolder, dstCtx);
            }
          }


          // With a reset, the output folder is not copied and the copy's status is saved as
          // SakuseiChuu. Otherwise the output folder is copied and the copied info is loaded as it
          // is.
          if (IsReset)
          {
            ResetMisakusei(newCopyCtx, out resultCtx);
          }
          else
          {

            //領収書内容をコピー
            IOUtils.CopyDirectory(refCtx.ShinseiFolder, newCopyCtx.ShinseiFolder);
            resultCtx = AnkenCtxManager.Instance.LoadAnkenInfoXml(newCopyCtx.AnkenId.GetShinseiDataRootPath());
          }

          return true;
        }
        catch (Exception ex)
        {
          Log.Write(ex, "コピーに失敗しました");
        }
      }

      return false;
    }


    /// <summary>
    /// 最新様式で申請フォルダを作成
    /// </summary>
    /// <param name="tetsudukiId"></param>
    /// <param name="stLShinseiOld"></param>
    /// <param name="stLShinseiNew"></param>
    /// <returns></returns>
    private bool ReMakeNewLShinseiFolder(string tetsudukiId, string stLShinseiOld, string stLShinseiNew)
    {
      //最新の様式を取得
      var dir = ResourceUpdateManager.Instance.GetLastestYoshikiFolder(tetsudukiId);
      //最新様式のフォルダを作成
      IOUtils.CopyDirectory(dir, stLShinseiNew);


      //古い申請データを解析
      string newXml = Path.Combine(stLShinseiNew, tetsudukiId + ".xml");
      // The latest template is copied first, so the new folder already holds the template's
      // <tetsudukiId>.xml. A missing old file makes Load throw to the caller.
      XDocument oldXmlDoc = XDocument.Load(Path.Combine(stLShinseiOld, tetsudukiId + ".xml"));

      //新しい申請データを解析
      XDocument newXmlDoc = XDocument.Load(newXml);
      if (oldXmlDoc != null && newXmlDoc != null)
      {
        List<string> disabledList = new List<string>();
        // For HM09 and HM07 IDs, leaves whose path contains these section names keep the
        // template's values. For every other ID, all leaves take old values.
        if (tetsudukiId.StartsWith("HM09", StringComparison.OrdinalIgnoreCase))
        {
          //供託の場合は申請書情報と制御情報は移さない
          disabledList.Add("申請書情報");
          disabledList.Add("制御情報");
        }
        else if (tetsudukiId.StartsWith("HM07", StringComparison.OrdinalIgnoreCase))
        {
          //HM07の場合も申請書情報と制御情報は移さない
          disabledList.Add("申請書情報");
          disabledList.Add("制御情報");
        }
        // When the merge succeeds, only the data XML is saved over the template copy. Otherwise
        // the old folder is copied over the new one.
        if (ReMakeNewShinseiXml(oldXmlDoc.Root, newXmlDoc.Root, disabledList.ToArray() ))
        {
          //移し終わったら、新しいファイルにSAVE
          newXmlDoc.Save(newXml);
        }
        else
        {
          IOUtils.CopyDirectory(stLShinseiOld, stLShinseiNew);
        }
      }
      else
      {
        IOUtils.CopyDirectory(stLShinseiOld, stLShinseiNew);
      }
      return true;
    }
    /// <summary>
    /// Recursive merge that walks the new template tree. Each child is found in both documents by
    /// the positional path from GetPath, so old values line up with the template by element name
    /// and sibling position. Exceptions are rethrown to ReMakeNewLShinseiFolder's caller.
    /// </summary>
    private bool ReMakeNewShinseiXml(XElement elOld, XElement elNew, string[] disabledList)
    {
      //Pathを取得
      string path = GetPath( elNew );

      try
      {

        if(  elNew.HasElements )
        {
          if (elOld != null)
          {
            // For repeated elements whose counts differ between old and new, one copy of the new
            // element is added per old element beyond the first. For example, 3 old and 1 new
            // gives 3. The count added does not depend on how many the new document already has.
            if (elOld.Parent != null && elOld.Parent.Elements(elOld.Name).Count() > 1)
            {
              XName name = elOld.Name;

              if (elOld.Parent.Elements(name).Count() != elNew.Parent.Elements(name).Count() )
              {
                for (int i = 1; i < elOld.Parent.Elements(elOld.Name).Count(); i++)
                {
                  elNew.AddAfterSelf(elNew);
                }
              }
            }
            foreach (var el in elNew.Elements())
            { 
              string elPath = GetPath( el );

              if (!ReMakeNewShinseiXml(getXpathElement(elOld.Document, elPath), getXpathElement(elNew.Document, elPath), disabledList))
                return false;
            }
          }
          // When elOld is null, the section is absent from the old data and the template defaults
          // stay as they are.
          return true;
        }
        else
        {
          //値コピー除外
          foreach (var disabled in disabledList)
          {
            // Plain substring test on the whole path, so a disabled name anywhere in the ancestry
            // excludes the leaf.
            if (path.Contains(disabled))
            {
              return true;
            }
          }

          string oldvalue = string.Empty;
          XElement oldelement =null;
          if (elOld != null)
          {
            oldvalue = getXpathValue(elOld.Document, path);
            oldelement = getXpathElement(elOld.Document, path);
          }

          // If the old leaf's text differs, the template's text nodes are blanked and the old
          // element's child nodes are appended. Adding nodes that already have a parent makes
          // copies, so the old document is not changed.
          if (oldelement != null)
          {
            if (oldelement.Value != elNew.Value)
            {
              foreach (var node in elNew.Nodes())
              {
                if (node.NodeType == System.Xml.XmlNodeType.Text)
                {
                  var textNode = node as XText;
                  if (textNode != null)
                  {
                    textNode.Value = string.Empty;
                  }
                }
              }
              foreach (var node in oldelement.Nodes())
              {
                elNew.Add(node);          
              }
            }
          }
          else if (!string.IsNullOrEmpty(oldvalue))
          {
            if (oldvalue != elNew.Value)
            {
              elNew.Value = oldvalue;
            }
          }
          return true;
        }

      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Builds a root-first path of local names joined by "/", adding [n] only for positions above
    /// 1. Example: the third B under the first A under root R gives "R/A/B[3]". Leaving out [1]
    /// still works with XPathSelectElement, because "R/A/B" returns the first B. Namespaces are not
    /// included.
    /// </summary>
    public string GetPath(XElement element)
    {
      return string.Join( "/",
        element.AncestorsAndSelf()
        .Reverse()
        .Select(e =>
        {
          int index = GetIndex(e);

          if (index == 1)
          {
            return e.Name.LocalName;
          }
          return string.Format("{0}[{1}]",
            e.Name.LocalName,
            GetIndex(e));
        }).ToArray());
    }

    /// <summary>
    /// Returns the 1-based XPath position of the element among its same-named siblings. A root
    /// element returns 1.
    /// </summary>
    private int GetIndex(XElement element)
    {
      // note: XPath counts from 1
      int index = 1;
      if (element.Parent == null) return 1;

      // loop over sibling elements with the same name
      foreach (var sibling in element.Parent.Elements(element.Name.LocalName))
      {
        if (sibling == element) break; // stop if we find our current element
        index++; // otherwise counter how many elements we've seen
      }
      return index;
    }

    /// <summary>
    /// Gets the IME-disabled field names from ViewConfig.xml, using the StyleList whose Id equals
    /// the first four characters of TetsudukiId; for example, an ID starting "HM09" matches Id
    /// "HM09". It then adds callbacks to every form control. Substring throws for IDs shorter than
    /// four characters, and CreateInputHtml then falls back to the raw output.
    /// </summary>
    private string ConvertToLglHtml(ShinseiEditCtx ctx, string htmldata)
    {
      List<string> lstControlImeDisabled = new List<string>();
      XDocument docInit = null;
      string filePath = Path.Combine(AnkenUtility.Instance.AppResourcePath, @"Yoshiki\ViewConfig.xml");
      if (File.Exists(filePath))
      {
        docInit = XDocument.Load(filePath);
        string id = ctx.TetsudukiId.Substring(0, 4);

        var elements = docInit.Descendants("StyleList");
        foreach (var element in elements)
        {
          if (element.Attribute("Id").Value == id)
          {
            foreach (var node in element.Elements("Ime-disabled"))
            {
              lstControlImeDisabled.Add(node.Attribute("name").Value);
            }
            break;
          }
        }
      }

      var inputDocument = new HtmlAgilityPack.HtmlDocument();
      inputDocument.LoadHtml(htmldata);

      if (inputDocument.DocumentNode!=null)
      {
        //head IME-OFF 設定を記載するスクリプトに変更
        var head = inputDocument.DocumentNode.SelectSingleNode("//head");
        // Adds the LglScript.js reference only if that file reached the work folder. It then moves
        // each script whose direct parent is not head into head, appending its markup.
        if (head != null)
        {
          var stri = Path.Combine(ctx.WorkFolder, "LglScript.js");
          if (File.Exists(stri))
          {
            head.InnerHtml = head.InnerHtml + "<script type=\"text/JavaScript\" src=\"LglScript.js\"></script>";
          }
          HtmlAgilityPack.HtmlNodeCollection nodeColS = inputDocument.DocumentNode.SelectNodes("//script");
          if (nodeColS != null)
          {
            foreach (var node in nodeColS)
            {
              if (node.ParentNode != null && !node.ParentNode.Name.StartsWith("head", StringComparison.OrdinalIgnoreCase))
              {
                head.InnerHtml = head.InnerHtml + node.OuterHtml;
                node.Remove();
              }
            }
          }
        }

        //body
        var body = inputDocument.DocumentNode.SelectSingleNode("//body");

        if (body != null)
        {
          string ime = string.Empty;

          //input
          HtmlAgilityPack.HtmlNodeCollection nodeCol = body.SelectNodes("//input");
          if (nodeCol != null)
          {
            foreach (var node in nodeCol)
            {
              //IME-ON OFF
              string name = (node.Attributes["name"] != null) ? node.Attributes["name"].Value : string.Empty;
              name = DecodeEscapeStr(name);

              ime = string.Empty;

              if (node.Attributes["type"] != null)
              {
                if (node.Attributes["type"].Value.ToLower().Equals("text"))
                {
                  controlImeStatus(lstControlImeDisabled.ToArray(), node, name);

                  // The "h," flag is read after controlImeStatus runs. A name listed in ViewConfig
                  // therefore gets ime-mode:inactive first and then also counts as hankaku.
                  if (IsHankakuNode(node))
                  {
                    ime += "h,";
                  }
                  // An existing onblur handler is kept and the callback is appended after it. The
                  // callback passes the control's name, its value and the ime flag string.
                  if (node.Attributes["onblur"] == null)
                    node.Attributes.Append("onblur", "window.external.setNodeValue(this.getAttribute('name'), this.value, '" + ime + "');");
                  else
                    node.Attributes["onblur"].Value = node.Attributes["onblur"].Value + "; window.external.setNodeValue(this.getAttribute('name'), this.value, '" + ime + "');";

                  // Disabled text inputs also get an onchange callback. controlImeStatus left
                  // their style unchanged.
                  if (node.Attributes["disabled"] != null)
                    node.Attributes.Append("onchange", "window.external.setNodeValue(this.getAttribute('name'), this.value, '" + ime + "');");
                }
                else if (node.Attributes["type"].Value.ToLower().Equals("checkbox"))
                {
                  if (node.Attributes["onclick"] == null)
                    node.Attributes.Append("onclick", "window.external.setNodeValue(this.getAttribute('name'), this.value, '" + ime + "');");
                  else
                  {

                    // Checkboxes with these two ids that already have an onclick get a call to
                    // LglOtsugou_ShihaininDairininKu instead of the setNodeValue callback.
                    bool isRemark = false;
                    string remarkName = node.Id; 

                    if (!string.IsNullOrEmpty(remarkName))
                    {
                      if (remarkName == "ShihaininDairininku" ||
                        remarkName == "ItibuShomei")
                      { 
                        isRemark = true;
                      } 
                    }

                    if (isRemark)
                    {
                      node.Attributes["onclick"].Value += "; LglOtsugou_ShihaininDairininKu(this);";
                    }
                    else
                    {
                      node.Attributes["onclick"].Value = node.Attributes["onclick"].Value + "; window.external.setNodeValue(this.getAttribute('name'), this.value, '" + ime + "');";
                    }
                  }
                }
                else if (node.Attributes["type"].Value.ToLower().Equals("radio"))
                {
                  if (node.Attributes["onclick"] == null)
                    node.Attributes.Append("onclick", "window.external.setNodeValue(this.getAttribute('name'), this.value, '" + ime + "');");
                  else
                    node.Attributes["onclick"].Value = node.Attributes["onclick"].Value + "; window.external.setNodeValue(this.getAttribute('name'), this.value, '" + ime + "');";
                }
              }
              else
              {
                // An input without a type attribute is treated like a text input.
                controlImeStatus(lstControlImeDisabled.ToArray(), node, name);
                if (IsHankakuNode(node))
                {
                  ime +="h,";
                }
                if (node.Attributes["onblur"] == null)
                  node.Attributes.Append("onblur", "window.external.setNodeValue(this.getAttribute('name'), this.value, '" + ime + "');");
                else
                  node.Attributes["onblur"].Value = node.Attributes["onblur"].Value + "; window.external.setNodeValue(this.getAttribute('name'), this.value, '" + ime + "');";

                if (node.Attributes["disabled"] != null)
                  node.Attributes.Append("onchange", "window.external.setNodeValue(this.getAttribute('name'), this.value, '" + ime + "');");
              }

              // Writes the decoded name back, so this.getAttribute('name') hands the callback the
              // readable XPath.
              if (node.Attributes["name"] != null)
              {
                node.Attributes["name"].Value = DecodeEscapeStr(node.Attributes["name"].Value);
              }
            }
          }

          //textarea
          nodeCol = body.SelectNodes("//textarea");
          if (nodeCol != null)
          {
            foreach (var node in nodeCol)
            {
              //IME-ON OFF
              string name = (node.Attributes["name"] != null) ? node.Attributes["name"].Value : string.Empty;
              name = DecodeEscapeStr(name);

              ime = string.Empty;

              // Textareas get IME styling but never the "h," flag, because ime stays empty for
              // them.
              controlImeStatus(lstControlImeDisabled.ToArray(), node, name);

              if (node.Attributes["onblur"] == null)
                node.Attributes.Append("onblur", "window.external.setNodeValue(this.getAttribute('name'), this.value, '" + ime + "');");
              else
                node.Attributes["onblur"].Value = node.Attributes["onblur"].Value + "; window.external.setNodeValue(this.getAttribute('name'), this.value, '" + ime + "');";

              if (node.Attributes["name"] != null)
              {
                node.Attributes["name"].Value = DecodeEscapeStr(node.Attributes["name"].Value);
              }
            }
          }

          //select
          nodeCol = body.SelectNodes("//select");
          if (nodeCol != null)
          {
            foreach (var node in nodeCol)
            {
              ime = string.Empty;

              // Selects report their value on change instead of on blur.
              if (node.Attributes["onchange"] == null)
                node.Attributes.Append("onchange", "window.external.setNodeValue(this.getAttribute('name'), this.value, '" + ime + "');");
              else
                node.Attributes["onchange"].Value = node.Attributes["onchange"].Value + "; window.external.setNodeValue(this.getAttribute('name'), this.value, '" + ime + "');";

              if (node.Attributes["name"] != null)
              {
                node.Attributes["name"].Value = DecodeEscapeStr(node.Attributes["name"].Value);
              }
            }
          }

          //xmp Mallical
          foreach (HtmlAgilityPack.HtmlNode node in body.Descendants())
          {
            // Any leaf node whose inner HTML contains this fixed text is emptied.
            if (!node.HasChildNodes && node.InnerHtml.Contains("総合ソフト"))
            {
              node.InnerHtml = "";
            }
          }
        }
      }
      return inputDocument.DocumentNode.OuterHtml;
    }

    /// <summary>
    /// Exact substring tests, so a style written with a space, such as "ime-mode: inactive", does
    /// not count.
    /// </summary>
    private bool IsHankakuNode(HtmlAgilityPack.HtmlNode node)
    {
      if (node.Attributes["style"] != null)
      {
        if (node.Attributes["style"].Value.Contains("ime-mode:inactive"))
        {
          return true;
        }
        if (node.Attributes["style"].Value.Contains("ime-mode:disable"))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Disabled controls are left alone. The last path segment of the name is matched against the
    /// list; for example, "R/A/Kana" is compared as "Kana". An existing ime-mode in the style is
    /// kept. Otherwise a rule is appended after a leading ';', which gives e.g.
    /// "width:10px;;ime-mode:active;".
    /// </summary>
    private void controlImeStatus(string[] list, HtmlAgilityPack.HtmlNode node, string name)
    {
      if (node.Attributes["disabled"] != null)
      {
        return;
      }

      bool isInactive = false;
      if (!string.IsNullOrEmpty(name))
      {
        string tmpName = name.Substring(name.LastIndexOf('/') + 1);

        foreach (var s in list)
        {
          if (tmpName == s)
          {
            isInactive = true;
            break;
          }
        }
      }

      if (node.Attributes["style"] == null)
      {
        if (isInactive)
        {
          node.Attributes.Append("style", "ime-mode:inactive;");
        }
        else
        {
          node.Attributes.Append("style", "ime-mode:active;");
        }
      }
      else
      {
        if (!node.Attributes["style"].Value.Contains("ime-mode"))
        {
          if (isInactive)
          {
            node.Attributes["style"].Value += ";ime-mode:inactive;";
          }
          else
          {
            node.Attributes["style"].Value += ";ime-mode:active;";
          }
        }
      }
    }

    private string DecodeEscapeStr(string str)
    {
      //エスケープ文字が含まれているかチェック
      for (int i = 0; i < str.Length; i++)
      {
        // Uri.IsHexEncoding checks for a %XX sequence starting at i. At the first one found, the
        // whole string is unescaped, so "a%2Fb" becomes "a/b"; a string with none is returned
        // unchanged.
        if (Uri.IsHexEncoding(str, i))
        {
          return System.Uri.UnescapeDataString(str);
        }
      }
      return str;
    }
    /// <summary>
    /// Writes one value into the work-folder data at the decoded XPath, evaluated from the
    /// document's first node, and saves the file every time a node is found. A null value is stored
    /// as empty. All errors are swallowed, so a bad XPath or an unreadable file just leaves the
    /// data unchanged.
    /// </summary>
    public void setNodeValue(ShinseiEditCtx ctx, string xpath, string value)
    {
      xpath = DecodeEscapeStr(xpath);

      string newValue = string.IsNullOrEmpty(value) ? string.Empty : value;

      try
      {
        string xmlfile = Path.Combine(ctx.WorkFolder, ctx.DataFile);
        XDocument doc = XDocument.Load(xmlfile);
        if (doc != null)
        {
          XElement node = doc.FirstNode.XPathSelectElement(xpath);
          if (node != null)
          {
            // A value containing both '<' and '>' is parsed as mixed content inside a wrapper
            // element. For example, "a<b>c</b>" becomes text "a" followed by element b. If parsing
            // fails, it is stored as literal text.
            if (newValue.Contains("<") && newValue.Contains(">"))
            {

              string stDocValue = "<parse>" + newValue + "</parse>";

              try
              {
                XElement element = XElement.Parse(stDocValue);
                if (element != null)
                {
                  node.RemoveNodes();

                  foreach (XNode node2 in element.Nodes())
                  {
                    node.Add(node2);
                  }
                }
                else
                {
                  node.Value = newValue;
                }
              }
              catch
              {
                node.Value = newValue;
              }

            }
            else
            {
              if (!node.Value.Equals(newValue))
              {
                node.Value = newValue;
              }
            }
            doc.Save(xmlfile);
          }
        }
      }
#pragma warning disable 0168
      catch (Exception ex)
      {
      }
#pragma warning restore 0168

    }
    /// <summary>
    /// Returns the element's inner markup by removing the exact strings of its start and end tags
    /// from ToString. For example, &lt;Name&gt;ab&lt;x/&gt;&lt;/Name&gt; gives "ab&lt;x/&gt;". A
    /// start tag with attributes does not match the removed string and stays in the result. An
    /// empty string comes back on no match or any error.
    /// </summary>
    public string getNodeValue(ShinseiEditCtx ctx, string xpath)
    {
      xpath = DecodeEscapeStr(xpath);
      try
      {
        string xmlfile = Path.Combine(ctx.WorkFolder, ctx.DataFile);
        XDocument doc = XDocument.Load(xmlfile);
        if (doc != null)
        {
          XElement value = doc.FirstNode.XPathSelectElement(xpath);
          if (value != null)
          {
            string strvalue = value.ToString();
            strvalue = strvalue.Replace( "<" + value.Name.ToString() + ">", string.Empty);
            strvalue = strvalue.Replace("</" + value.Name.ToString() + ">", string.Empty);
            return strvalue;
          }
        }
      }
#pragma warning disable 0168
      catch (Exception ex)
      {
      }
#pragma warning restore 0168
      return string.Empty;
    }

    /// <summary>
    /// Reads the live browser DOM and saves every hidden input, plus text or untyped inputs only
    /// when they are disabled. Each saved field goes through setNodeValue, which reloads and saves
    /// the XML once per field. A page without inputs ends in the swallowed exception.
    /// </summary>
    public void SaveHiddenNodeValue(Legal.UI.Controls.WebControl browser, ShinseiEditCtx ctx)
    {
      try
      {
        var pageContents = browser.GetCurrentHtmlDocument();

        //HTML展開
        HtmlAgilityPack.HtmlDocument inputDocument = new HtmlAgilityPack.HtmlDocument();
        inputDocument.LoadHtml(pageContents);


        var body = inputDocument.DocumentNode.SelectSingleNode("//body");
        if (body != null)
        {

          foreach (var node in body.SelectNodes("//input"))
          {

            string type = (node.Attributes["type"] != null) ? node.Attributes["type"].Value : string.Empty;
            string name = (node.Attributes["name"] != null) ? node.Attributes["name"].Value : string.Empty;
            string value = (node.Attributes["value"] != null) ? node.Attributes["value"].Value : string.Empty;
            if (type == "hidden")
            {
              // Hidden values come back HTML-escaped, so "&amp;" is turned back into '&' before
              // saving.
              value = value.Replace("&amp;", "&");
              setNodeValue(ctx, name, value);
            }
            else if (type == "text" || type == "")
            {
              //Disabledのものはダメ
              string flag = (node.Attributes["disabled"] != null) ? "disabled" : string.Empty;
              if (!string.IsNullOrEmpty(flag))
              {
                setNodeValue(ctx, name, value);
              }
            }
          }
        }
      }
#pragma warning disable 0168
      catch (Exception ex)
      {
      }
#pragma warning restore 0168
      return;
    }

    /// <summary>
    /// Saves only text or untyped inputs whose raw name attribute equals the given name exactly;
    /// the name is not decoded before comparison.
    /// </summary>
    public void SaveTokubetsuValue(Legal.UI.Controls.WebControl browser, ShinseiEditCtx ctx, string name)
    {

      try
      {
        var pageContents = browser.GetCurrentHtmlDocument();

        //HTML展開
        HtmlAgilityPack.HtmlDocument inputDocument = new HtmlAgilityPack.HtmlDocument();
        inputDocument.LoadHtml(pageContents);

        var body = inputDocument.DocumentNode.SelectSingleNode("//body");
        if (body != null)
        {

          foreach (var node in body.SelectNodes("//input"))
          {
            string type = (node.Attributes["type"] != null) ? node.Attributes["type"].Value : string.Empty;
            string name2 = (node.Attributes["name"] != null) ? node.Attributes["name"].Value : string.Empty;
            string value = (node.Attributes["value"] != null) ? node.Attributes["value"].Value : string.Empty;

            if (type == "text" || type == "")
            {
              if (name == name2)
              {
                setNodeValue(ctx, name2, value);
              }
            }
          }
        }
      }
#pragma warning disable 0168
      catch (Exception ex)
      {
      }
#pragma warning restore 0168
      return;
    }

    /// <summary>
    /// Checks run in order and return the first failure's message. The furigana checks apply only
    /// when the VM marks that field editable.
    /// </summary>
    public bool CheckIndex(IShinseiEditorVM vm, out string error)
    {
      error = string.Empty;

      //案件名の入力がない、ま納付者フリガナの入力がない場面は、エラー
      //See TK-0003
      if (string.IsNullOrEmpty(vm.AnkenMei))
      {
        error = "案件名が未入力です。";
        return false;
      }


      if( vm.IsEditableNofuFurigana )
      {
        if (string.IsNullOrEmpty(vm.NofuJoho))
        {
          error = "納付者フリガナが未入力です。";
          return false;
        }
        //納付者フリガナの制限 全角カタカナ以外は入力しないようにする
        if (! CheckNofuKatakana(vm.NofuJoho) )
        {
          error = "納付者フリガナは全角カタカナで入力してください\n（小文字は使用不可　例：「ショシ」→「シヨシ｣）";
          return false;
        }
      }

      return true;
    }


    /// <summary>
    /// Each character must appear in the fixed whitelist, which holds full-width digits, capital
    /// letters, katakana without small forms, a few full-width symbols and the full-width space. So
    /// the half-width and small forms are rejected. An empty value passes here, but CheckIndex
    /// rejects it first.
    /// </summary>
    private bool CheckNofuKatakana(string value)
    {
      string katakanaStr
        = "０１２３４５６７８９ＡＢＣＤＥＦＧＨＩＪＫＬＭＮＯＰＱＲＳＴＵＶＷＸＹＺアイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワヲンガギグゲゴザジズゼゾダヂヅデドバビブベボヴパピプペポ「」￥，．（）－ー／　";
      foreach (var ch in value)
      {
        if (!katakanaStr.Contains(ch))
        {
          return false;
        }
      }
      return true;
    }

    public bool ShowShinseiUnitDialog(ShinseiEditCtx ctx, out AnkenCtx resultCtx)
    {
      return ShowShinseiUnitPreview(ctx, new ShinseiUnitPreviewDialog(), out resultCtx);
    }

    /// <summary>
    /// Read-only variant of the editor: a new work folder, a view-mode VM, and type VMs created
    /// without a browser. The only edit persisted is the memo. It returns true only when the dialog
    /// left a DialogResult and the memo differs from the loaded one.
    /// </summary>
    private bool ShowShinseiUnitPreview(ShinseiEditCtx ctx, System.Windows.Window dlg, out AnkenCtx resultCtx)
    {
      resultCtx = new AnkenCtx();

      try
      {
        ctx.WorkFolder = GetTempFolder();

        //ワークフォルダを作る
        if (!Directory.Exists(ctx.WorkFolder))
        {
          Directory.CreateDirectory(ctx.WorkFolder);
        }

        if (!CreateWorkFolder(ctx))
        {
          return false;
        }

        if (ctx.Type == ShinseiType.NoSelect)
        {
          var tetsudId = ctx.TetsudukiId;
          if (tetsudId.StartsWith("HM09", StringComparison.OrdinalIgnoreCase))
          {
            ctx.Type = ShinseiType.Kyoutaku;
          }
          else if (tetsudId.StartsWith("HM07", StringComparison.OrdinalIgnoreCase))
          {
            ctx.Type = ShinseiType.SKouken;
          }
        }

        var vm = new ShinseiEditorVM(ctx);
        vm.IsViewMode = true;

        //申請書情報の作成
        switch (ctx.Type)
        {
          case ShinseiType.Kyoutaku:
            vm.ShinseiVM = new KyoutakuVM(null, ctx);
            break;
          case ShinseiType.SKouken:
            vm.ShinseiVM = new SKoukenVM(null, ctx);
            break;
          default:
            vm.ShinseiVM = new OtsugouVM(null, ctx);
            break;
        }
        // The case info is loaded fresh from ctx.AnkenFolder. The same object is later saved back
        // if the memo changes.
        AnkenCtx oldctx = new AnkenCtx();
        oldctx.Load(ctx.AnkenFolder);
        vm.AnkenMei = oldctx.AnkenMei;
        vm.AnkenMemo = oldctx.Memo;
        vm.TetsudukiMei = oldctx.YoshikiMei;
        vm.NofuJoho = oldctx.NofuFurigana;
    
        if (vm == null)
          return false;

        dlg.WindowState = System.Windows.WindowState.Normal;

        if (System.Windows.Application.Current.MainWindow != null &&
          System.Windows.Application.Current.MainWindow.GetType() != dlg.GetType())
        {
          dlg.Owner = System.Windows.Application.Current.MainWindow;
        }
        else
        {
          dlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
        }

        dlg.DataContext = vm;
        dlg.ShowDialog();

        if (dlg.DialogResult.HasValue)
        {
          if (vm.AnkenMemo != oldctx.Memo)
          {
            oldctx.Memo = vm.AnkenMemo;
            oldctx.Save(ctx.AnkenFolder);
            resultCtx = oldctx;
            return true;
          }
        }
      }
      catch (Exception ex)
      {
        Log.Write(ex, "書類画面の表示に失敗しました");
      }

      return false;
    }
    
    /// <summary>
    /// スマート登記情報か確認
    /// </summary>
    /// <returns></returns>
    private bool checkSmartToukiJouhouAvalable()
    {
      //スマート登記情報の利用かを確認
      var dict = G2ProfileService.LoadProfile(@"TopicBrowser\TopicBrowser.ini", "TokiJohoSwitch");
      // True only when the TokiJoho key in section TokiJohoSwitch equals "call" in any letter
      // case.
      if (dict != null)
      {
        string val = ((IDictionary<string, string>)dict)["TokiJoho"];
        if (!string.IsNullOrEmpty(val))
        {
          if (val.Equals("call", StringComparison.OrdinalIgnoreCase))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// TJSプログラム名取得
    /// </summary>
    /// <returns></returns>
    public string getTjsProgramPath()
    {
      //取得先を区別
      string fileName = @"LTAppCmd\CmdDef.ini";
      // Joins the system drive with the profile's path and program entries. For example, "C:"
      // becomes "C:\", then "C:\Tool\run.exe" for the values "Tool" and "run.exe".
      string sectionName = "CmdBaseTjs";
      var dict = G2ProfileService.LoadProfile(fileName, sectionName);

      string root = string.Empty;
      root = System.Environment.GetEnvironmentVariable("SystemDrive");
      if (root.Substring(root.Length - 1) != @"\")
      {
        root += @"\";
      }
      root = Path.Combine(root, ((IDictionary<string, string>)dict)["path"]);
      root = Path.Combine(root, ((IDictionary<string, string>)dict)["program"]);
      return root;
    }

    /// <summary>
    /// TJSプログラム起動（登記情報）
    /// </summary>
    /// <param name="isBukkenBox"></param>
    /// <param name="cacheDir"></param>
    /// <returns></returns>
    private List<string> callTjsServiceApp(bool isBukkenBox, string cacheDir)
    {
      // Starts the external program, waits for it to exit, and returns the text of every KeyValue
      // element in its result file. The list is empty when the program is missing, no result file
      // was written, or any step throws.
      var result = new List<string>();

      try
      {
        string path = getTjsProgramPath();
        if (!File.Exists(path))
        {
          return result;
        }

        string args = " /DialogMode";

        args += " /BoxType=" + (isBukkenBox ? "BukkenBox" : "SyougyouBox");

        string writeInFilePath = Path.Combine(cacheDir, Guid.NewGuid().ToString("N") + ".xml");

        args += " /DialogResultFile=\"" + writeInFilePath + "\"";
        // The inner switches are wrapped in one quoted /Cmd argument, with /Wait outside it. The
        // result file path carries its own inner quotes.
        args = "/Cmd=\"" + args + "\" /Wait";

        var procInfo = System.Diagnostics.Process.Start(path, args);
        procInfo.WaitForExit();

        if (File.Exists(writeInFilePath))
        {
          //結果はWriteInFile
          XDocument doc = XDocument.Load(writeInFilePath);
          foreach (var element in doc.Descendants("KeyValue"))
          {
            string val = element.Value;
            result.Add(val);
          }
        }
      }
#pragma warning disable 0168
      catch (Exception ex)
      {
      }
#pragma warning restore 0168
      return result;
    }

    /// <summary>
    /// 登記案件ツールを開く
    /// </summary>
    public IList ShowLglBukkenTool()
    {
      // The temp work folder is deleted in finally on every path, including the fallback path,
      // where it was never created. Null is returned when the program gave no results. Otherwise
      // each result value is read as a folder holding BukkenWriteIn.xml, and its first informer*
      // file is used.
      var path = Path.Combine(
        Path.GetTempPath(),
        @"Legal\ToukiJoho\Work");
      path = Path.Combine(path, Guid.NewGuid().ToString("N"));

      try
      {
        if (!checkSmartToukiJouhouAvalable())
        {
          return ShowLglBukkenTool_old2();
        }

        var result = new List<string>();

        if (!Directory.Exists(path))
        {
          Directory.CreateDirectory(path);
        }

        result = callTjsServiceApp(true, path);

        if (result.Count > 0)
        {
          var items = new List<Tokinet.ToukiOnline.ShinseiEditor.Tool.BukkenVM>();
          foreach (string s in result)
          {
            //string s の中にファイルがある
            string dir = s;

            string oldWriteInFilePath = Path.Combine(dir, "BukkenWriteIn.xml");
            if (File.Exists(oldWriteInFilePath))
            {
              XDocument doc = XDocument.Load(oldWriteInFilePath);
              if (doc != null)
              {
                //info rdf からとる
                Tokinet.ToukiOnline.ShinseiEditor.Tool.BukkenVM vm = 
                  new Tokinet.ToukiOnline.ShinseiEditor.Tool.BukkenVM();

                vm.Type = getXPathValue(doc, "//key/type");
                vm.Syozai = getXPathValue(doc, "//key/syozai");
                vm.Chiban = getXPathValue(doc, "//key/bango");
                vm.HdoBango = getXPathValue(doc, "//表題情報/不動産番号");
                vm.ToukishoMei = getXPathValue(doc, "//key/houmu");

                string[] files = Directory.GetFiles(dir, "informer*");
                foreach (string file in files)
                {
                  vm.Informer = file;
                  break;
                }

                items.Add(vm);
              }
            }
          }
          return items; 
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
      finally
      {
        if (Directory.Exists(path))
        {
          try
          {
            Directory.Delete(path, true);
          }
          catch (Exception ex2)
          {
          }
        }
      }

      return null;
    }

    /// <summary>
    /// 登記案件ツールを開く
    /// </summary>
    public IList ShowLglMeiboTool()
    {
      // Same flow as the property tool, but it reads MeiboWriteIn.xml from each result folder and
      // maps name, address and company number.
      var path = Path.Combine(
        Path.GetTempPath(),
        @"Legal\ToukiJoho\Work");
      path = Path.Combine(path, Guid.NewGuid().ToString("N"));

      try
      {
        if (!checkSmartToukiJouhouAvalable())
        {
          return ShowLglMeiboTool_old2();
        }

        var result = new List<string>();

        if (!Directory.Exists(path))
        {
          Directory.CreateDirectory(path);
        }

        result = callTjsServiceApp(false, path);

        if (result.Count > 0)
        {
          var items = new List<Tokinet.ToukiOnline.ShinseiEditor.Tool.MeiboVM>();
          foreach (string s in result)
          {
            //string s の中にファイルがある
            string dir = s;

            string oldWriteInFilePath = Path.Combine(dir, "MeiboWriteIn.xml");
            if (File.Exists(oldWriteInFilePath))
            {
              XDocument doc = XDocument.Load(oldWriteInFilePath);
              if (doc != null)
              {
                //info rdf からとる
                Tokinet.ToukiOnline.ShinseiEditor.Tool.MeiboVM vm = 
                  new Tokinet.ToukiOnline.ShinseiEditor.Tool.MeiboVM();
                vm.KaishaKubun = "";
                // Name and address are wrapped in elements named name and add here. The
                // session-file path below uses name and juusho.
                vm.Name = new XElement( "name", getXPathValue(doc, "//name"));
                vm.Juusho = new XElement( "add",getXPathValue(doc, "//add")); 
                vm.KaishaBango = getXPathValue(doc, "//kaisyano");
                items.Add(vm);
              }
            }
          }
          return items; 
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
      finally
      {
        if (Directory.Exists(path))
        {
          try
          {
            Directory.Delete(path, true);
          }
          catch (Exception ex2)
          {
          }
        }
      }

      return null;
    }

    /// <summary>
    /// A missing element makes the dereference throw, which is caught and turned into an empty
    /// string.
    /// </summary>
    private string getXPathValue(XDocument doc, string xpath)
    {
      try
      {
        return doc.XPathSelectElement(xpath).Value;
      }
      catch { }
      return "";
    }

    /// <summary>
    /// Shows the selection dialog over a fresh collection VM and returns its selected items only on
    /// an OK result; otherwise it returns null.
    /// </summary>
    private IList ShowLglBukkenTool_old()
    {
      var dialog = new Tool.TkjBukkenDialog();
      dialog.DataContext = new Tool.BukkenCollectionVM();
      if (System.Windows.Application.Current.MainWindow != null &&
        System.Windows.Application.Current.MainWindow.GetType() != dialog.GetType())
      {
        dialog.Owner = System.Windows.Application.Current.MainWindow;
      }
      else
      {
        dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
      }

      var dialogResult = dialog.ShowDialog();

      if (dialogResult.HasValue && dialogResult.Value)
      {
        return ((Tool.BukkenCollectionVM)dialog.DataContext).SelectedItems;
      }

      return null;
    }
    public IList ShowLglMeiboTool_old()
    {
      var dialog = new Tool.TkjMeiboDialog();
      dialog.DataContext = new Tool.MeiboCollectionVM();
      if (System.Windows.Application.Current.MainWindow != null &&
        System.Windows.Application.Current.MainWindow.GetType() != dialog.GetType())
      {
        dialog.Owner = System.Windows.Application.Current.MainWindow;
      }
      else
      {
        dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
      }

      var dialogResult = dialog.ShowDialog();

      if (dialogResult.HasValue && dialogResult.Value)
      {
        return ((Tool.MeiboCollectionVM)dialog.DataContext).SelectedItems;
      }

      return null;
    }

    /// <summary>
    /// Asks the command service, through a session file, for property records created since today
    /// minus one month (date formatted yyyy/MM/dd). Only ResultStatus 0 counts as success. Any
    /// exception, including a result without a List element, ends in a null return.
    /// </summary>
    public IList ShowLglBukkenTool_old2()
    {
      string sessionFile = string.Empty;
      List<string> args = new List<string>();
      try
      {
        string stDoCmd = @"TkJouhou\GetTKJFudousanList";
        sessionFile = CreateSessionFile(stDoCmd);

        if (string.IsNullOrEmpty(sessionFile))
        {
          return null;
        }
        args.Add("/Session=\"" + sessionFile + "\"");
        args.Add("/Cond=\"(【Credate】>='" + DateTime.Now.AddMonths(-1).ToString("yyyy/MM/dd") + "')\""); 

        LShinseiUtility.Instance.LglTopicsDoCmdService(stDoCmd, args.ToArray());

        DoCmdXDocument doCmdResult = new DoCmdXDocument();
        doCmdResult.Load(sessionFile);

        if (doCmdResult.ResultStatus == 0)
        {
          //正常
          XElement resElement = doCmdResult.Result;


          //履歴結果
          Tokinet.ToukiOnline.ShinseiEditor.Tool.BukkenCollectionVM vm =
            new Tokinet.ToukiOnline.ShinseiEditor.Tool.BukkenCollectionVM();

          XElement el = resElement.Element("List");
          if( el.HasElements)
          {
            foreach (XElement element in el.Elements())
            {
              Tokinet.ToukiOnline.ShinseiEditor.Tool.BukkenVM b = 
                new Tokinet.ToukiOnline.ShinseiEditor.Tool.BukkenVM();
              b.Type = GetAttributeValue(element, "type");
              b.Syozai = GetAttributeValue(element, "syozai");
              b.Chiban = GetAttributeValue(element, "chiban");
              b.HdoBango = GetAttributeValue(element, "hdobango");
              b.Informer = GetAttributeValue(element, "informer");
              b.CreateDate = GetAttributeValue(element, "createdate");
              b.ToukishoMei = GetAttributeValue(element, "houmu");

              // An informer whose collection is not JIS2004 is cleared so it cannot be selected.
              // An error while checking leaves the informer as it is.
              if (!string.IsNullOrEmpty(b.Informer))
              {
                try
                {
                  var infCollection = new FudousanInformerCollection(b.Informer);
                  if (!infCollection.IsJis2004Informer)
                  {
                    //JIS2004対応でないInformerは参照させない
                    b.Informer = string.Empty;
                  }
                }
                catch { }
              }

              vm.Add(b);
            }


            var dialog = new Tool.TkjBukkenDialog();
            dialog.DataContext = vm;
            if (System.Windows.Application.Current.MainWindow != null &&
              System.Windows.Application.Current.MainWindow.GetType() != dialog.GetType())
            {
              dialog.Owner = System.Windows.Application.Current.MainWindow;
            }
            else
            {
              dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }

            var dialogResult = dialog.ShowDialog();

            if (dialogResult.HasValue && dialogResult.Value)
            {
              return vm.SelectedItems;
            }
          }
          else
          {
            // An empty list shows a message and returns null instead of opening the dialog.
            System.Windows.MessageBox.Show("1か月以内に取得した登記情報（物件情報）はありません", "登記情報参照");
            return null;
          }
        }

      }
#pragma warning disable 0168
      catch (Exception ex)
      {
      }
#pragma warning restore 0168
      return null;
    }

    /// <summary>
    /// Company-record counterpart of the property session flow, using the same one-month
    /// creation-date condition and the same success rule.
    /// </summary>
    public IList ShowLglMeiboTool_old2()
    {
      string sessionFile = string.Empty;
      List<string> args = new List<string>();
      try
      {
        string stDoCmd = @"TkJouhou\GetTKJShougyouList";
        sessionFile = CreateSessionFile(stDoCmd);

        if (string.IsNullOrEmpty(sessionFile))
        {
          return null;
        }
        args.Add("/Session=\"" + sessionFile + "\"");
        args.Add("/Cond=\"(【Credate】>='" + DateTime.Now.AddMonths(-1).ToString("yyyy/MM/dd") + "')\"");
        LShinseiUtility.Instance.LglTopicsDoCmdService(stDoCmd, args.ToArray());

        DoCmdXDocument doCmdResult = new DoCmdXDocument();
        doCmdResult.Load(sessionFile);

        if (doCmdResult.ResultStatus == 0)
        {
          //正常
          XElement resElement = doCmdResult.Result;

          //履歴結果
          Tokinet.ToukiOnline.ShinseiEditor.Tool.MeiboCollectionVM vm =
            new Tokinet.ToukiOnline.ShinseiEditor.Tool.MeiboCollectionVM();

          XElement el = resElement.Element("List");
          if (el.HasElements)
          {
            foreach (XElement element in el.Elements())
            {
              Tokinet.ToukiOnline.ShinseiEditor.Tool.MeiboVM m =
                new Tokinet.ToukiOnline.ShinseiEditor.Tool.MeiboVM();
              m.Name = new XElement("name", GetAttributeValue(element, "name"));
              m.Juusho = new XElement("juusho", GetAttributeValue(element, "juusho"));
              m.KaishaBango = GetAttributeValue(element, "kaishabango");
              m.Informer = GetAttributeValue(element, "informer");
              m.CreateDate = GetAttributeValue(element, "createdate");
              vm.Add(m);
            }

            var dialog = new Tool.TkjMeiboDialog();
            dialog.DataContext = vm;
            if (System.Windows.Application.Current.MainWindow != null &&
              System.Windows.Application.Current.MainWindow.GetType() != dialog.GetType())
            {
              dialog.Owner = System.Windows.Application.Current.MainWindow;
            }
            else
            {
              dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }

            var dialogResult = dialog.ShowDialog();

            if (dialogResult.HasValue && dialogResult.Value)
            {
              return vm.SelectedItems;
            }
          }
          else
          {
            //「１か月以内に取得した登記情報（会社・法人情報）はありません」
            System.Windows.MessageBox.Show("１か月以内に取得した登記情報（会社・法人情報）はありません", "登記情報参照");
            return null;
          }
        }

        
      }
#pragma warning disable 0168
      catch (Exception ex)
      {
      }
#pragma warning restore 0168
      return null;
    }

    /// <summary>
    /// A missing attribute gives an empty string instead of throwing.
    /// </summary>
    private string GetAttributeValue(XElement element, string name)
    {
      try
      {
        return element.Attribute(name).Value;
      }
#pragma warning disable 0168
      catch (Exception ex)
      {
      }
#pragma warning restore 0168
      return string.Empty;
    }

    /// <summary>
    /// Writes
    /// &lt;CmdSession&gt;&lt;Request&gt;&lt;Command&gt;name&lt;/Command&gt;&lt;/Request&gt;&lt;/CmdSession&gt;
    /// to DoCmdSession.xml in a new GUID folder and returns that file's path. On failure it returns
    /// an empty string, which both callers treat as a reason to return null.
    /// </summary>
    private string CreateSessionFile(string doCmdName)
    {
      try
      {
        XDocument doc = new XDocument();
        XElement root = new XElement("CmdSession");
        doc.Add(root);

        XElement reqElement = new XElement("Request", new XElement("Command", doCmdName));
        root.Add(reqElement);

        string rootFolder = OLShinseiIchiranUtility.GetOLShinseiTempFolder();
        rootFolder = Path.Combine(rootFolder, Guid.NewGuid().ToString("N"));

        if (!Directory.Exists(rootFolder))
        {
          Directory.CreateDirectory(rootFolder);
        }

        var fName = Path.Combine(rootFolder, "DoCmdSession.xml");
        doc.Save(fName);
        return fName;
      }
      catch { }
      return string.Empty;
    }
  }
}
