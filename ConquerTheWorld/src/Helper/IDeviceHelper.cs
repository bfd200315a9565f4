/*
 * Contract with one method, GetDevice, that returns a DeviceHelper instance.
 */
namespace ConquerTheWorld.Helper
{
    public interface IDeviceHelper
    {
        DeviceHelper GetDevice();
    }
}
