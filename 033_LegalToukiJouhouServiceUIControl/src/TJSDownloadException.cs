/*
 * Exception that carries a TJSDownloadExceptionReason, set at construction beside its message and
 * optional inner exception and exposed read-only through Reason, so handlers can branch on the
 * cause.
 */
using System;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
  class TJSDownloadException : Exception
  {
    public TJSDownloadException(string message, TJSDownloadExceptionReason reason):base(message)
    {
      _reason = reason;
    }

    public TJSDownloadException(string message, TJSDownloadExceptionReason reason, Exception innerException):base(message, innerException)
    {
      _reason = reason;
    }

    public TJSDownloadExceptionReason Reason
    {
      get
      {
        return _reason;
      }
    }

    private TJSDownloadExceptionReason _reason;


  }
}
