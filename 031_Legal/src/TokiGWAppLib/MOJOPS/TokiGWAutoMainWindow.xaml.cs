/*
 * Loads the window's XAML layout and exposes its native Win32 handle, returning zero when the
 * handle cannot be obtained.
 */
using System;
using System.Windows;
using System.Windows.Controls;


using System.Xaml;

namespace Legal.TokiGWAppLib.MOJOPS
{
    /// <summary>
    /// TokiGWAutoMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TokiGWAutoMainWindow : Window
    {
        public TokiGWAutoMainWindow()
        {
            InitializeComponent();
        }

        public IntPtr Handle
        {
            get
            {
                try
                {
                    System.Windows.Interop.WindowInteropHelper wHelper = new System.Windows.Interop.WindowInteropHelper(this);
                    return wHelper.Handle;
                }
                catch { }
                // Exceptions are swallowed, so zero means either a failure or a window not yet
                // shown, and callers must check for it.
                return new IntPtr(0);
            }
        }
    }
}
