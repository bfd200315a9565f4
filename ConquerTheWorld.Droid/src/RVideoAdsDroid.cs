/*
 * Passes the loading and showing of a rewarded video to MainActivity's static methods and returns
 * MainActivity's static result field unchanged, keeping no state of its own.
 */
using ConquerTheWorld.Helper;
using Xamarin.Forms;

[assembly: Dependency(typeof(ConquerTheWorld.Droid.RVideoAdsDroid))]
namespace ConquerTheWorld.Droid
{
    /// <summary>
    /// MainActivity's rewarded video; GetResult gives its status code.
    /// </summary>
    public class RVideoAdsDroid : IRVideoAds
    {
        public void LoadVideo()
        {
            MainActivity.LoadRewardedVideoAd();
        }

        public void ShowVideo()
        {
            MainActivity.ShowRewardedVideo();
        }

        public int GetResult()
        {
            return MainActivity.result;
        }
    }
}
