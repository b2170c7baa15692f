using LGLTKHuiLib.LTK.LGL;
using System;
using System.Windows;
using System.Windows.Controls;

using LGLTKHuiLib.LTK.LGL;
using LGLTKHuiLib.LTK.LGL.IE;
using LGLTKHuiLib.LTK.LGL.SMJJAHT;
using LGLTKHuiLib.LTK.LGL.JinRi;
using LGLTKHuiLib.LTK.LGL.JinRi.DongTuUC;
using LGLTKHuiLib.LTK.LGL.ChongZhi;

using LGLTKHuiLib.LTK.YuanShi;
using LGLTKHuiLib.LTK.YuanShi.LTKZhengFRM;
using LGLTKHuiLib.LTK.Common;
using LGLTKLib.LTK.Common;
using LGLTKHuiLib.LTK.Common.DongTuWF;
using LGLTKHuiLib.LTK.LGL.LGLDown;
using LGLTKHuiLib.LTK.LGL.MDShenQingForms;
using LGLTKHuiLib.LTK.BaoZun.LGLLeft;
using LGLTKHuiLib.LTK.LGL.JinRi.DongTuUC;
using System.Xaml;
using LGLTKHuiLib.LTK.LGL.ZhiSongZhuShouForms;
using LGLTKHuiLib.LTK.LGL.Settings;

namespace Legal.TokiGWAppLib.MOJOPS
{
    /// <summary>
    /// TokiGWAutoMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TokiGWAutoMainWindow : Window
    {
        public TokiGWAutoMainWindow()
        {
            // Loads the XAML that creates the InNavigation and FinishConfirm grids.
            InitializeComponent();
        }

        public IntPtr Handle
        {
            get
            {
                try
                {
                    // WindowInteropHelper reads the HWND of this WPF window; it is built on each
                    // get, so the value reflects the current native window state.
                    System.Windows.Interop.WindowInteropHelper wHelper = new System.Windows.Interop.WindowInteropHelper(this);
                    return wHelper.Handle;
                }
                catch { }
                // Zero handle is returned both when lookup throws and, via WindowInteropHelper,
                // before the native window exists; callers must treat zero as "no window yet".
                return new IntPtr(0);
            }
        }
    }
}
