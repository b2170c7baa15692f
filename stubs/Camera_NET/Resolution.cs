// Stand-in for Camera_NET's Resolution, the frame size asked of CameraControl.SetCamera (null
// takes the device's own).
namespace Camera_NET
{
    public class Resolution
    {
    }
}
