/*
 * Holds a screen width and height as two settable double properties.
 */
namespace ConquerTheWorld.Helper
{
    public class DeviceHelper
    {
        public DeviceHelper() { }

        public double ScreenWidth { get; set; }
        public double ScreenHeight { get; set; }
    }
}
