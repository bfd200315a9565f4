using ConquerTheWorld.Helper;
using Plugin.CurrentActivity;
using Xamarin.Forms;

[assembly: Dependency(typeof(ConquerTheWorld.Droid.CloseApplicationDroid))]
namespace ConquerTheWorld.Droid
{
    /// <summary>
    /// Finishes the activity and the task under it, which closes the game on Android.
    /// </summary>
    public class CloseApplicationDroid : ICloseApplication
    {
        public void CloseApplication()
        {
            CrossCurrentActivity.Current.Activity.FinishAffinity();
        }
    }
}
