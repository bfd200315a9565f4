/*
 * Reports the current activity's screen size in dp by dividing the display's pixel counts by its
 * density, so callers get sizes that do not depend on pixel density.
 */
using ConquerTheWorld.Helper;
using Plugin.CurrentActivity;
using Xamarin.Forms;

[assembly: Dependency(typeof(ConquerTheWorld.Droid.DeviceHelperDroid))]
namespace ConquerTheWorld.Droid
{
    /// <summary>
    /// The screen's size in dp.
    /// </summary>
    public class DeviceHelperDroid : IDeviceHelper
    {
        public DeviceHelper GetDevice()
        {
            var metrics = CrossCurrentActivity.Current.Activity.Resources.DisplayMetrics;
            DeviceHelper device = new DeviceHelper();
            // The int pixel count is divided by a float density, so the fraction is kept: 1080
            // pixels at density 2.625 give about 411.4.
            device.ScreenWidth = metrics.WidthPixels / metrics.Density;
            device.ScreenHeight = metrics.HeightPixels / metrics.Density;
            return device;
        }
    }
}
