// Stand-in for Camera_NET's CameraControl, the WinForms control that shows a camera's picture.
// No camera device is reached here, so no camera is ever opened.
using System;
using System.Drawing;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace Camera_NET
{
    public class CameraControl : UserControl
    {
        public string DirectShowLogFilepath { get; set; }

        public bool CameraCreated { get; private set; }

        public void SetCamera(IMoniker moniker, Resolution resolution)
        {
            CloseCamera();
            throw new NotSupportedException("No camera device can be opened.");
        }

        public void CloseCamera()
        {
            CameraCreated = false;
        }

        public Bitmap SnapshotOutputImage()
        {
            throw new InvalidOperationException("No camera is open.");
        }
    }
}
