/*
 * Shows a message as an Android toast over the current activity; the two methods differ only in
 * the display length they pass.
 */
using Android.Widget;
using ConquerTheWorld.Helper;
using Plugin.CurrentActivity;
using Xamarin.Forms;

[assembly: Dependency(typeof(ConquerTheWorld.Droid.MessageDroid))]
namespace ConquerTheWorld.Droid
{
    /// <summary>
    /// Android's Toast.
    /// </summary>
    public class MessageDroid : IMessageService
    {
        public void ToastLong(string message)
        {
            // Needs CrossCurrentActivity to hold the running activity, which is passed as the
            // toast's context.
            Toast.MakeText(CrossCurrentActivity.Current.Activity, message, ToastLength.Long).Show();
        }

        public void ToastShort(string message)
        {
            Toast.MakeText(CrossCurrentActivity.Current.Activity, message, ToastLength.Short).Show();
        }
    }
}
