/*
 * Hosts the Xamarin.Forms app on Android and drives one rewarded video ad shared through static
 * members. OnCreate creates the ad instance, registers this activity as its listener and starts
 * the first load before the Forms app is loaded. Shared code then calls ShowRewardedVideo and
 * reads result. The listener callbacks write a status code into result as the ad loads, opens,
 * plays, rewards and closes, and each close starts the next load. Billing results are passed on to
 * the in-app billing plugin.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Plugin.InAppBilling;
using Google.Ads.Mediation.Admob;
using Android.Gms.Ads;
using Android.Gms.Ads.Reward;

namespace ConquerTheWorld.Droid
{
    [Activity(Label = "@string/app_name", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Unspecified)]
    public class MainActivity : FormsAppCompatActivity, IRewardedVideoAdListener
    {
        /// <summary>
        /// Set in OnCreate; the static load and show methods dereference it, so they must not run
        /// before then.
        /// </summary>
        public static IRewardedVideoAd RewardedVideoAd { get; set; }

        static string AD_UNIT_ID = "ca-app-pub-0000000000000000/0000000000";
        static bool _isRewardedVideoLoading = false;
        static object _lock = new object();
        protected IRewardedVideoAd _rewardedVideoAd;

        /// <summary>
        /// Latest ad status: -1 before any event, 0 loaded, 3 opened, 4 playing, 1 rewarded, 5
        /// closed after a reward, 2 closed without one, -2 left the app, 10 load failed.
        /// </summary>
        public static int result = -1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);

            RewardedVideoAd = MobileAds.GetRewardedVideoAdInstance(this);
            RewardedVideoAd.RewardedVideoAdListener = this;
            LoadRewardedVideoAd();
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = this;
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
        /// <summary>
        /// Passes activity results to the billing plugin so purchase flows that return through this
        /// activity can complete.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            InAppBillingImplementation.HandleActivityResult(requestCode, resultCode, data);
        }

        public static void LoadRewardedVideoAd()
        {
            lock (_lock)
            {
                // The flag is read and set under the lock, so a second request cannot start while
                // one is pending. Only the loaded or failed callbacks clear it.
                if (!_isRewardedVideoLoading && !RewardedVideoAd.IsLoaded)
                {
                    _isRewardedVideoLoading = true;
                    Bundle bundle = new Bundle();
                    bundle.PutBoolean("_noRefresh", true);

                    AdMobAdapter adMobAdapter = new AdMobAdapter();

                    var adRequest = new AdRequest.Builder().AddNetworkExtrasBundle(adMobAdapter.Class, bundle).Build();

                    RewardedVideoAd.UserId = "pub-0000000000000000";
                    RewardedVideoAd.LoadAd(AD_UNIT_ID, adRequest);
                }
            }
        }

        public static void ShowRewardedVideo()
        {
            // When no ad is loaded, the call does nothing and result keeps its previous value.
            if (RewardedVideoAd.IsLoaded)
            {
                RewardedVideoAd.Show();
            }
        }


        public void OnRewarded(IRewardItem reward)
        {
            //This function is called once video finished and rewarded
            result = 1;
        }
        public void OnRewardedVideoAdClosed()
        {
            // Gives 5 only when OnRewarded was the last status change. For example, opened 3,
            // playing 4, rewarded 1, then close gives 5, while a close at 4 gives 2.
            if (result == 1)
            {
                result = 5;// Rewarded then closed
            }
            else
            {
                result = 2; //interrupted and closed
            }
            // Reloads at once so the next show has an ad ready.
            LoadRewardedVideoAd();
        }
        public void OnRewardedVideoAdFailedToLoad(int errorCode)
        {
            lock (_lock)
            {
                // Clearing the flag lets a later LoadRewardedVideoAd call retry.
                _isRewardedVideoLoading = false;
            }

            result = 10; //failed to load, need refresh
        }
        public void OnRewardedVideoAdLeftApplication()
        {
            result = -2;
        }
        public void OnRewardedVideoAdLoaded()
        {
            lock (_lock)
            {
                _isRewardedVideoLoading = false;
            }
            result = 0; // video ad is loaded
        }
        public void OnRewardedVideoAdOpened()
        {
            result = 3; //started
        }
        public void OnRewardedVideoStarted()
        {
            result = 4;// playing
        }
    }
}
