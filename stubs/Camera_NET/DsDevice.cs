// Stand-in for DirectShowLib's DsDevice, the device entry that Camera_NET's CameraChoice lists:
// the device's moniker and its name.
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    public class DsDevice
    {
        public DsDevice(IMoniker mon, string name)
        {
            Mon = mon;
            Name = name;
        }

        public IMoniker Mon { get; private set; }

        public string Name { get; private set; }
    }
}
