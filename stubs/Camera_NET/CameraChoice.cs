// Stand-in for Camera_NET's CameraChoice: the list of the machine's video capture devices. A
// camera is a device that this stand-in does not reach, so the list is always empty.
using System.Collections.Generic;
using DirectShowLib;

namespace Camera_NET
{
    public class CameraChoice
    {
        private readonly List<DsDevice> _devices = new List<DsDevice>();

        public List<DsDevice> Devices
        {
            get { return _devices; }
        }

        public void UpdateDeviceList()
        {
            _devices.Clear();
        }
    }
}
