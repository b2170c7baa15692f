/*
 * Presents a PDF file on disk, given by path, as contents. GetToukiJouhouStream opens it for
 * reading, IsErrorContents reports a null or empty path or a missing file, and Close deletes the
 * file while ignoring errors.
 */
using System.IO;
using System.Windows.Forms;
using JalsaLia.Util.IO;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
  class TJSPDFContentsAccesor : ITJSContentsAccesor
  {
    public TJSPDFContentsAccesor(string pdf)
    {
      _pdf = pdf;
    }
    /// <summary>
    /// The finalizer calls Close, so the file is deleted on collection even if no caller closed the
    /// accessor.
    /// </summary>
    ~TJSPDFContentsAccesor()
    {
      Close();
    }

    #region ITJSContentsAccesor メンバ

    public void Close()
    {
      try
      {
        if (!string.IsNullOrEmpty(_pdf))
        {
          File.Delete(_pdf);
        }
      }
      catch 
      {
      }
    }

    public Stream GetToukiJouhouStream()
    {
      if (string.IsNullOrEmpty(_pdf))
      {
        return null;
      }
      return IOUtils.GetInputStream(_pdf);
    }


    public bool IsErrorContents
    {
      get
      {
        if (string.IsNullOrEmpty(_pdf) || !File.Exists(_pdf))
        {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// There is no HTML document behind PDF contents, so this is always null.
    /// </summary>
    public object GetWindowsFormsHtmlDocumentImplementation()
    {
      return null;
    }

    #endregion

    private string _pdf;
  }
}
