using System;

namespace Legal.MS.IE.WinForms
{
    /// <summary>
    /// A new-window request: a handler hands the browser that shows it in IDispatchObject, or cancels it.
    /// </summary>
    public class NewWindow2xEventArgs : EventArgs
    {
        public object IDispatchObject { get; set; }

        public bool Cancel { get; set; }
    }
}
