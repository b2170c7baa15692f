/*
 * Exception that carries a TJSNavigationFinishReason, set at construction beside its message and
 * optional inner exception and exposed read-only through Reason, so handlers can branch on the
 * cause.
 */
using System;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
  class TJSNavigationException : Exception
  {
    public TJSNavigationException(string message, TJSNavigationFinishReason reason):base(message)
    {
      _reason = reason;
    }

    public TJSNavigationException(string message, TJSNavigationFinishReason reason, Exception innerException):base(message, innerException)
    {
      _reason = reason;
    }

    public TJSNavigationFinishReason Reason
    {
      get
      {
        return _reason;
      }
    }

    private TJSNavigationFinishReason _reason;

  }
}
